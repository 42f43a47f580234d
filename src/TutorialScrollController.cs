/*
 * Turns a ScrollRect into a paged tutorial viewer. Start builds one Image page per tutorial screen
 * inside the scroll content. Every page change goes through showScreen, which updates
 * currentPageNumber, the label and the buttons and sets a target that Update eases toward. A drag
 * is timed from the first OnDrag to OnEndDrag: a short, quick swipe steps one page, and any other
 * release snaps to the nearest page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Mask))]
[RequireComponent(typeof(ScrollRect))]
public class TutorialScrollController : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{

	/// <summary>
	/// Spacing added after every page; it enters the content size, the page offsets and both
	/// position formulas.
	/// </summary>
	public int gapBetweenImages = 5;

	public Button previousButton;
	public Button nextButton;
	public Text pageNumberLabel;

	private Vector2 lerpToPosition = Vector2.zero;
	private int currentPageNumber = 1;

	private bool isHorizontalScroll = true;
	private float pageWidth = 1;
	private float pageHeight = 1;

	private static float LERP_SPEED = 10;
	/// <summary>
	/// Compared against the squared distance, so snapping happens within 0.5 units of the target.
	/// </summary>
	private static float MIN_LERP_DISTANCE = 0.25f;
	private bool isLerping;

	private bool isDragging;
	private float dragStartedTime;
	private Vector2 dragStartPosition;
	private static int FAST_SWIPE_TRESHOLD_DISTANCE = 100;
	private static float FAST_SWIPE_TRESHOLD_TIME = 0.3f;
	/// <summary>
	/// Set in Start to the page width or height, so a swipe longer than one page never counts as
	/// fast.
	/// </summary>
	private float fastSwipeMaxTresholdDistance;
	private ScrollRect scrollRect;

	// Use this for initialization
	void Start()
	{
		//store width and/or height, whether scrollRect is horizontal or vertical
		RectTransform rt = this.gameObject.GetComponent<RectTransform>();

		pageWidth = rt.rect.width;
		pageHeight = rt.rect.height;

		scrollRect = this.gameObject.GetComponent<ScrollRect>();

		// Only a vertical-only ScrollRect pages vertically; with both axes or neither enabled it
		// pages horizontally.
		if (scrollRect.vertical && !scrollRect.horizontal)
		{
			isHorizontalScroll = false;
			fastSwipeMaxTresholdDistance = pageHeight;
		}
		else
		{
			fastSwipeMaxTresholdDistance = pageWidth;
		}

		initContent();

		if (nextButton != null)
		{
			nextButton.GetComponent<Button>().onClick.AddListener(
				() => { showNextScreen(); });
		}

		if (previousButton != null)
		{
			previousButton.GetComponent<Button>().onClick.AddListener(
				() => { showPreviousScreen(); });
		}

		updatePageNumberText ();
		updateNavigationButtonsState ();
	}

	void Update()
	{
		if (isLerping)
		{
			//Slowly lerp to position
			float lerpFactor = Mathf.Min(LERP_SPEED * Time.deltaTime, 1.0f);
			scrollRect.content.anchoredPosition = Vector2.Lerp(scrollRect.content.anchoredPosition, lerpToPosition, lerpFactor);
			//Close enough? Stop lerping!
			if (Vector2.SqrMagnitude(scrollRect.content.anchoredPosition - lerpToPosition) < MIN_LERP_DISTANCE)
			{
				scrollRect.content.anchoredPosition = lerpToPosition;
				isLerping = false;
				// Zeroing velocity keeps ScrollRect inertia from pulling the content off the
				// snapped page.
				scrollRect.velocity = Vector2.zero;
			}
		}
	}

	void initContent()
	{
		RectTransform content = scrollRect.content;

		if (isHorizontalScroll)
		{
			// Example: width 300, gap 5 and three screens give a content width of 915.
			content.sizeDelta = new Vector2((pageWidth + gapBetweenImages) * GameConfigConstants.TutorialScreensNumber, pageHeight);
		}
		else
		{
			content.sizeDelta = new Vector2(pageWidth, (pageHeight + gapBetweenImages) * GameConfigConstants.TutorialScreensNumber);
		}

		for (int i = 1; i <= GameConfigConstants.TutorialScreensNumber; i++)
		{
			GameObject page = new GameObject();
			page.name = CoreConstants.TUTORIAL_IMAGES_NAME + i;
			RectTransform pageRect = page.AddComponent<RectTransform>();
			pageRect.SetParent(content.transform);

			pageRect.anchorMin = Vector2.zero;
			pageRect.anchorMax = Vector2.one;
			pageRect.localScale = Vector3.one;

			if (isHorizontalScroll)
			{
				float pos = (i - 1) * (pageWidth + gapBetweenImages);
				pageRect.offsetMin = new Vector2((pageWidth / 2) + pos, pageHeight / 2);
				pageRect.offsetMax = new Vector2((pageWidth / 2) + pos - content.sizeDelta.x  + 2, -pageHeight / 2);
			}
			else
			{
				float pos = (i - 1) * (pageHeight + gapBetweenImages);
				pageRect.offsetMin = new Vector2((pageWidth / 2), pageHeight / 2 + pos);
				pageRect.offsetMax = new Vector2((pageWidth / 2), pos - content.sizeDelta.y + 2 - (pageHeight / 2) );
			}

			Image img = page.AddComponent<Image>();
			// Sprites are looked up by page name, numbered from 1; Resources.Load returns null for
			// a missing one.
			img.sprite = Resources.Load<Sprite>(CoreConstants.GAME_CONFIG_IMAGES_PATH + page.name);

			page.SetActive(true);
		}

		Vector3 currentPagePosition = getPagePosition(currentPageNumber);
		content.localPosition = new Vector3(-currentPagePosition.x, -currentPagePosition.y, currentPagePosition.z);
	}

	private void updatePageNumberText()
	{
		if (pageNumberLabel != null)
		{
			pageNumberLabel.text = String.Format (CoreConstants.TutorialDialogText,
				currentPageNumber,
				GameConfigConstants.TutorialScreensNumber);
		}
	}

	private void updateNavigationButtonsState()
	{
		if (previousButton != null)
		{
			previousButton.interactable = (currentPageNumber != 1);
		}

		if (nextButton != null)
		{
			nextButton.interactable = (currentPageNumber != GameConfigConstants.TutorialScreensNumber);
		}
	}

	Vector3 getPagePosition(int pageNumber)
	{
		int i = pageNumber - 1;
		if (isHorizontalScroll)
		{
			// Centres the indices on the middle of the content: with three screens and a step of
			// 305, pages 1, 2 and 3 sit at -305, 0 and 305, and the content is moved to the
			// opposite sign.
			return new Vector3((pageWidth + gapBetweenImages) * ((i + 0.5f) - (GameConfigConstants.TutorialScreensNumber / 2f)), 0, 0);
		}

		return new Vector3(0, (pageHeight + gapBetweenImages) * ((i + 0.5f) - (GameConfigConstants.TutorialScreensNumber / 2f)), 0);
	}

	int getNearestScreen()
	{
		float containerSize;
		float currPosition;

		if (isHorizontalScroll)
		{
			containerSize = pageWidth;
			currPosition = scrollRect.content.anchoredPosition.x;
		}
		else
		{
			containerSize = pageHeight;
			currPosition = scrollRect.content.anchoredPosition.y;
		}

		// Inverts getPagePosition, centred on page (N + 1) / 2: with three screens, width 300 and gap 5,
		// a position of 305 gives (610 - 305) / 305 = 1, 0 gives 2 and -305 gives 3; with eight, -152.5
		// gives 5. Results outside 1 to N are clamped below.
		int currentScreen = Mathf.RoundToInt(((GameConfigConstants.TutorialScreensNumber + 1) / 2f * (containerSize + gapBetweenImages) - currPosition) / (containerSize + gapBetweenImages));

		if (currentScreen < 1)
		{
			return 1;
		}
		else if (currentScreen > GameConfigConstants.TutorialScreensNumber)
		{
			return GameConfigConstants.TutorialScreensNumber;
		}
		else
		{
			return currentScreen;
		}
	}

	void showNextScreen()
	{
		showScreen(currentPageNumber + 1);
	}

	void showPreviousScreen()
	{
		showScreen(currentPageNumber - 1);
	}

	void showScreen(int screenNumber)
	{
		// Out-of-range requests are ignored, so next on the last page does nothing.
		if (screenNumber < 1 || screenNumber > GameConfigConstants.TutorialScreensNumber) 
		{
			return;
		}

		// Set whenever the last page is shown, whether by button, swipe or snap.
		if (screenNumber == GameConfigConstants.TutorialScreensNumber)
		{
			ModuleGameDataManager.setPlayerStatistics (
				ModuleGameDataManager.PLAYER_STAT_TUTORIAL_COMPLETED, 1);
		}

		currentPageNumber = screenNumber;
		updatePageNumberText ();
		updateNavigationButtonsState ();

		Vector3 newPos = getPagePosition(currentPageNumber);
		lerpToPosition = new Vector2(-newPos.x, -newPos.y);
		isLerping = true;
	}

	public void OnBeginDrag(PointerEventData aEventData)
	{
		// Stops any running ease so the finger controls the content; the start point is recorded
		// on the first OnDrag.
		isLerping = false;

		isDragging = false;
	}

	public void OnEndDrag(PointerEventData aEventData)
	{
		float deltaPosition;

		if (isHorizontalScroll)
		{
			deltaPosition = dragStartPosition.x - scrollRect.content.anchoredPosition.x;
		}
		else 
		{
			// As moving left does horizontally, moving the content down gives a positive delta,
			// which leads to the next page.
			deltaPosition = dragStartPosition.y - scrollRect.content.anchoredPosition.y;
		}

		// Example with width 300: a 150-unit drag in 0.2 seconds steps one page, while a 400-unit
		// drag, or one taking 0.5 seconds, snaps to the nearest page.
		if (((Time.unscaledTime - dragStartedTime) < FAST_SWIPE_TRESHOLD_TIME) &&
			(Mathf.Abs(deltaPosition) > FAST_SWIPE_TRESHOLD_DISTANCE) &&
			(Mathf.Abs(deltaPosition) < fastSwipeMaxTresholdDistance))
		{
			if (deltaPosition > 0)
			{
				showNextScreen();
			}
			else
			{
				showPreviousScreen();
			}
		}
		else
		{
			showScreen(getNearestScreen());
		}

		isDragging = false;
	}

	public void OnDrag(PointerEventData aEventData)
	{
		if (!isDragging)
		{
			isDragging = true;
			dragStartedTime = Time.unscaledTime;
			dragStartPosition = scrollRect.content.anchoredPosition;
		}
	}
}
