/*
 * Runs a camera that orbits, zooms toward and pans with a focus point (cameraPoint) from one- and
 * two-finger touches, and keeps some of each motion going after the fingers lift, fading it out.
 * Each Update first places the camera behind a followed planet, then plays any automatic move,
 * which ends the frame early, then applies the fading motion, and only then reads new touches.
 * With the add, remove or options menu open, one finger creates, removes or selects planets
 * instead of rotating. The static follow fields are shared with other code: followPlanet sets the
 * distance to -1 so that the next Update measures distance and offset from wherever the camera is.
 * switchBetween2DAnd3D and centerToLargestMass only set autoMoveTargetPoint, and Update then moves
 * the camera toward it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraTouchManager : MonoBehaviour {

    /// <summary>
    /// Its fade-out delay is reset on every frame that has at least one touch.
    /// </summary>
    public MenuFadeInOut fadeScript;
    /// <summary>
    /// UI arrow shown while dragging in the add menu; its x scale follows the drag length.
    /// </summary>
    public Image addArrowImage;
    /// <summary>
    /// While set, Update puts the camera behind this planet's direction of motion each frame.
    /// </summary>
    public static Planet planetToFollow = null;
    public static Vector3 planetToFollowDelta = Vector3.zero;
    /// <summary>
    /// A value of -1 means that the next Update recomputes it from the current camera position.
    /// </summary>
    public static float planetToFollowDistance = 0;
    /// <summary>
    /// World point the camera orbits, zooms toward and looks at; panning shifts it together with
    /// the camera.
    /// </summary>
    public static Vector3 cameraPoint = Vector3.one;
    public static Quaternion planetToFollowDiffRotation = Quaternion.identity;

    private Camera attachedCamera;
    /// <summary>
    /// Arrow x scale per screen pixel; for example a width of 100 and a scale of 1 give 0.01, so a
    /// 250 pixel drag gives an x scale of 2.5.
    /// </summary>
    private float addArrowImageRatio = 1;
    /// <summary>
    /// The speeds used during a touch are multiplied by the user's sensitivity in Start; the
    /// after-touch speeds are fade rates per second.
    /// </summary>
    private float rotationDuringTouchSpeed = 0.025f;
    private float rotationAfterTouchSpeed = 2;
    private float zoomDuringTouchSpeed = 3;
    private float zoomAfterTouchSpeed = 3.5f;
    private float moveDuringTouchSpeed = 5;
    private float moveAfterTouchSpeed = 5;
    /// <summary>
    /// Zooming in is refused if it would leave the camera nearer than this to cameraPoint.
    /// </summary>
    private float minZoomDistance = 500;
    /// <summary>
    /// Screen pixels a finger must move away from its start before rotation, zoom or pan begins.
    /// </summary>
    private float touchTreshold = 5;
    private float minLerpTreshold = 0.01f;
    private float autoMoveSpeed = 2;
    /// <summary>
    /// Null means no gesture is in progress; the first frame of a gesture fills them in.
    /// </summary>
    private Vector2? touchStartPositionOne = null;
    private Vector2? touchStartPositionTwo = null;
    /// <summary>
    /// Finger spacing from the previous zoom frame, compared with the current one to pick the zoom
    /// direction.
    /// </summary>
    private float lastZoomMagnitude = 0;
    /// <summary>
    /// The last step of zoom, pan and rotation, kept so that Update can carry it on and fade it out
    /// after the fingers lift.
    /// </summary>
    private float zoomDistance = 0;
    private Vector2 moveVector = Vector2.zero;
    private float rotationX = 0;
    private float rotationY = 0;
    private bool is2D = false;
    private bool touchStartedOverUi = false;
    /// <summary>
    /// While set, Update moves the camera toward this point and ignores touch input.
    /// </summary>
    private Vector3? autoMoveTargetPoint = null;
    /// <summary>
    /// Position held before switching to the top-down view, so that switching back can return
    /// there.
    /// </summary>
    private Vector3? autoMoveOriginalLocation = null;

    void Start() {
        float touchSensitivity = UserDataUtils.getTouchSensitivity();
        rotationDuringTouchSpeed *= touchSensitivity;
        zoomDuringTouchSpeed *= touchSensitivity;
        moveDuringTouchSpeed *= touchSensitivity;

        if (addArrowImage != null) {
            RectTransform arrowRect = addArrowImage.GetComponent<RectTransform>();
            if (arrowRect != null) {
                float imageWidth = arrowRect.rect.width;
                float imageScale = addArrowImage.transform.localScale.x;
                addArrowImageRatio = imageScale / imageWidth;
            }
        }
        attachedCamera = gameObject.GetComponent<Camera>();
    }

    void Update() {
        if (planetToFollow != null) {
            // First frame after followPlanet: store the current distance, and keep as a fixed
            // offset the part of the camera offset that lies along the normal of the plane spanned
            // by the two crossed vectors.
            if (planetToFollowDistance < 0) {
                Vector3 cameraLocation = gameObject.transform.position;
                Vector3 planetLocation = planetToFollow.Data.Location;
                planetToFollowDistance = (cameraLocation - planetLocation).magnitude;

                Vector3 normale = Vector3.Cross(cameraPoint - planetLocation, planetLocation + planetToFollow.Data.Speed);
                Vector3 orgDist = (cameraLocation - planetLocation);
                Vector3 projected = Vector3.ProjectOnPlane(orgDist, normale.normalized);
                planetToFollowDelta = (orgDist - projected);
            }
            cameraPoint = planetToFollow.Data.Location;
            if (planetToFollow.Data.Speed.magnitude > 0) {
                // The camera sits planetToFollowDistance behind the planet, opposite its velocity,
                // plus the stored offset; if the speed is zero it stays where it is but still
                // turns to face the planet.
                gameObject.transform.position = planetToFollow.Data.Location - (planetToFollow.Data.Speed / planetToFollow.Data.Speed.magnitude * planetToFollowDistance) + planetToFollowDelta;
            }
            Quaternion newRotation = Quaternion.LookRotation(cameraPoint - transform.position);
            gameObject.transform.rotation = newRotation;
            // Clearing this means that turning the 2D view off will not return to the earlier
            // position.
            autoMoveOriginalLocation = null;
        }

        // Leftover motion is cleared on every frame of an automatic move; position moves toward
        // the target at deltaTime*2 per frame and rotation three times faster, then both snap once
        // within the tolerance of 10.
        if (autoMoveTargetPoint != null) {
            this.resetAllSmoothMoves();
            Vector3 targetPoint = (Vector3)autoMoveTargetPoint;
            Quaternion lookRotation = Quaternion.LookRotation(cameraPoint - transform.position);
            if (Utils.isAlmostSameVector3(transform.position, targetPoint, 10)) {
                transform.position = targetPoint;
                transform.rotation = lookRotation;
                autoMoveTargetPoint = null;
                return;
            } else {
                transform.position = Vector3.Lerp(transform.position, targetPoint, Time.deltaTime * autoMoveSpeed);
                transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation, Time.deltaTime * 3 * autoMoveSpeed);
            }
            return;
        }

        // nach-rotation nach dem touch
        if (Mathf.Abs(rotationX) > minLerpTreshold || Mathf.Abs(rotationY) > minLerpTreshold) {
            // For example, at 60 fps the factor is about 0.033, so a leftover rotation of 10
            // becomes about 9.67 on the next frame.
            float rotationAfterTouchLerpSpeed = Time.deltaTime * rotationAfterTouchSpeed;
            rotationX = Mathf.Lerp(rotationX, 0, rotationAfterTouchLerpSpeed);
            rotationY = Mathf.Lerp(rotationY, 0, rotationAfterTouchLerpSpeed);
            rotate(rotationX, rotationY);
        }

        // nach-zoom nach dem touch
        if (Mathf.Abs(zoomDistance) > minLerpTreshold) {
            // The zoom fades a little faster: at 60 fps the factor is about 0.058.
            float zoomAfterTouchLerpSpeed = Time.deltaTime * zoomAfterTouchSpeed;
            zoomDistance = Mathf.Lerp(zoomDistance, 0, zoomAfterTouchLerpSpeed);
            zoomInOut(zoomDistance);
        }

        // nach-move  nach dem touch
        if (moveVector.magnitude > minLerpTreshold) {
            float moveAfterTouchLerpSpeed = Time.deltaTime * moveAfterTouchSpeed;
            moveVector = Vector2.Lerp(moveVector, Vector2.zero, moveAfterTouchLerpSpeed);
            moveCamera(moveVector);
        }

        // ueber touch input

        if (Input.touchCount == 0) {
            this.resetTouches();
            return;
        }

        if (fadeScript != null) {
            fadeScript.resetFadeOutDelay();
        }

        // Whether the gesture began over UI is only checked when it begins and is kept for the
        // whole gesture.
        if (Input.GetTouch(0).phase == TouchPhase.Began) {
            touchStartedOverUi = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
        }

        // When a gesture that began over UI ends, the arrow is hidden and nothing else happens for
        // that touch.
        if (touchStartedOverUi && (Input.GetTouch(0).phase == TouchPhase.Canceled || Input.GetTouch(0).phase == TouchPhase.Ended)) {
            if (addArrowImage != null) {
                this.addArrowImage.gameObject.SetActive(false);
            }
            return;
        }

        if (Input.touchCount == 1) {
            // First frame of a one-finger gesture: record its start, forget any second finger and
            // clear leftover zoom and pan.
            if (touchStartPositionOne == null) {
                touchStartPositionOne = Input.GetTouch(0).position;
                touchStartPositionTwo = null;
                resetZoom();
                resetMove();
            }

            if (MenuManager.isRemoveMenuActive()) {
                // This runs on every frame the finger is down, so dragging removes each planet the
                // finger passes over.
                Planet planetToRemove = getPlanetViaRay();
                if (planetToRemove != null) {
                    PlanetsModel.removePlanet(planetToRemove);
                }
            } else if (MenuManager.isAddMenuActive()) {
                if (addArrowImage != null) {
                    Touch touch = Input.GetTouch(0);
                    float deltaX = (touch.position.x - touchStartPositionOne.Value.x);
                    float deltaY = (touch.position.y - touchStartPositionOne.Value.y);
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                        // A release over UI creates nothing and leaves the arrow as it is.
                        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
                            return;
                        }
                        this.addArrowImage.gameObject.SetActive(false);
                        // erstellen des planeten
                        float distanceForZAxis = (transform.position - cameraPoint).magnitude;
                        Vector3 touchStartScreenPoint = new Vector3(touchStartPositionOne.Value.x, touchStartPositionOne.Value.y, distanceForZAxis);
                        Vector3 newObjectLocation = attachedCamera.ScreenToWorldPoint(touchStartScreenPoint);
                        if (MenuManager.isAddingAsteroidsCloudEnabled()) {
                            Vector3 touchEndScreenPoint = new Vector3(touchStartPositionOne.Value.x + deltaX, touchStartPositionOne.Value.y + deltaY, distanceForZAxis);
                            Vector3 touchEndLocation = attachedCamera.ScreenToWorldPoint(touchEndScreenPoint);
                            // The radius is the world distance between the drag's start and end,
                            // both taken at that same depth.
                            float belt_radius = Vector3.Distance(newObjectLocation, touchEndLocation);
                            PlanetsModel.addNewAsteroidsCloud(newObjectLocation, belt_radius, transform);
                        } else {
                            // The drag is reversed into a velocity in camera space: dragging 100
                            // pixels to the right gives a speed of 100 toward the camera's left.
                            Vector3 localSpeed = new Vector3(-deltaX, -deltaY, 0);
                            Vector3 speed = transform.TransformDirection(localSpeed);
                            PlanetsModel.addNewPlanet(newObjectLocation, speed, transform);
                        }
                    } else if (UserDataUtils.isOrbitNoneEnabled() || MenuManager.isAddingAsteroidsCloudEnabled()) {
                        float arrowLengh = (touch.position - (Vector2)touchStartPositionOne).magnitude;
                        // Atan2 gives the drag's angle and 180 is added so the arrow points away
                        // from the drag; a drag straight to the right gives rotZ 180, so the arrow
                        // points left.
                        float rotZ = 180 + Mathf.Atan2(deltaY, deltaX) * 180 / Mathf.PI;

                        Vector3 localScale = addArrowImage.transform.localScale;

                        localScale.x = arrowLengh * addArrowImageRatio;
                        addArrowImage.transform.localScale = localScale;
                        addArrowImage.transform.position = touchStartPositionOne ?? new Vector3();
                        addArrowImage.transform.rotation = Quaternion.AngleAxis(rotZ, Vector3.forward);
                        this.addArrowImage.gameObject.SetActive(true);
                    }
                }
            } else if (MenuManager.isOptionsMenuActive()) {
                if (MenuManager.isSinglePlanetOptionsActive()) {
                    Planet planet = getPlanetViaRay();
                    if (planet != null) {
                        MenuManager.showOptionsForPlanet(planet);
                    }
                }
            } else {
                // Default one-finger gesture: orbit around cameraPoint. With sensitivity 1 a 40
                // pixel move in one frame gives 40 × 0.025 = 1 degree.
                Touch touchOne = Input.GetTouch(0);
                Vector2 deltaPosition = touchOne.deltaPosition;
                if (isMinimumTouchTresholdExceeded(touchStartPositionOne, touchOne.position)) {
                    float rotX = getNormalizedAngle(deltaPosition.x * rotationDuringTouchSpeed);
                    float rotY = getNormalizedAngle(-deltaPosition.y * rotationDuringTouchSpeed);
                    // The step is stored so the rotation continues and fades after the finger
                    // lifts.
                    rotationX = rotX;
                    rotationY = rotY;
                    rotate(rotX, rotY);
                }
            }
        } else if (Input.touchCount == 2) {
            // When the second finger arrives, both start positions are recorded, replacing the
            // first finger's start.
            if (touchStartPositionTwo == null) {
                touchStartPositionOne = Input.GetTouch(0).position;
                touchStartPositionTwo = Input.GetTouch(1).position;
            }

            Touch touchOne = Input.GetTouch(0);
            Touch touchTwo = Input.GetTouch(1);
            if (isMinimumTouchTresholdExceeded(touchStartPositionOne, touchOne.position) ||
                isMinimumTouchTresholdExceeded(touchStartPositionTwo, touchTwo.position)) {

                float lenghtTouchOne = (touchOne.position - (Vector2)touchStartPositionOne).magnitude;
                float lenghtTouchTwo = (touchTwo.position - (Vector2)touchStartPositionTwo).magnitude;
                float startDiffOfTouches = (touchStartPositionOne.Value - touchStartPositionTwo.Value).magnitude;
                float diffOfTouches = (touchOne.position - touchTwo.position).magnitude;
                float relativeDiffOfTouches = System.Math.Abs(diffOfTouches - startDiffOfTouches);
                float motionOfTouches = lenghtTouchOne + lenghtTouchTwo;

                // Change in finger spacing compared with how far both fingers have travelled from
                // their starts picks the gesture: two fingers spreading 50 pixels each give
                // 100/100 = 1, a zoom; fingers moving together in one direction give 0, a pan. The
                // threshold check above means at least one finger has moved more than 5 pixels.
                if (relativeDiffOfTouches / motionOfTouches > 0.25f) {
                    this.resetMove();
                    this.resetRotation();

                    float tmpZoomMagnitude = (touchOne.position - touchTwo.position).magnitude;
                    if (tmpZoomMagnitude != lastZoomMagnitude) {
                        // The step size is the speed times the fingers' combined movement this
                        // frame; it is made negative, zooming out, when the fingers are closer
                        // than on the last zoom frame.
                        float zoomStep = zoomDuringTouchSpeed * (touchOne.deltaPosition.magnitude + touchTwo.deltaPosition.magnitude);
                        if (tmpZoomMagnitude < lastZoomMagnitude) {
                            zoomStep *= -1;
                        }

                        zoomInOut(zoomStep);
                        zoomDistance = zoomStep;
                        lastZoomMagnitude = tmpZoomMagnitude;
                    }
                } else {
                    this.resetZoom();
                    this.resetRotation();

                    // Average finger movement, reversed and scaled: both fingers moving (10,0)
                    // with speed 5 give (20,0) × 5 / -2 = (-50,0).
                    Vector2 moveStep = (touchOne.deltaPosition + touchTwo.deltaPosition) * moveDuringTouchSpeed / -2;
                    moveCamera(moveStep);
                    moveVector = moveStep;
                }
            }
        }
    }

    public static void followPlanet(Planet selectedPlanet) {
        planetToFollow = selectedPlanet;
        resetFollowPlanetAttributes();
    }

    public static void stopToFollowPlanet() {
        planetToFollow = null;
        resetFollowPlanetAttributes();
    }

    /// <summary>
    /// A distance of -1 makes the next Update measure the follow distance and offset again.
    /// </summary>
    private static void resetFollowPlanetAttributes() {
        planetToFollowDistance = -1;
        planetToFollowDelta = Vector3.zero;
        planetToFollowDiffRotation = Quaternion.identity;
    }

    /// <summary>
    /// Raycasts from the first touch; returns null when nothing is hit or the hit object has no
    /// Planet component.
    /// </summary>
    private Planet getPlanetViaRay() {
        Ray ray = attachedCamera.ScreenPointToRay(Input.GetTouch(0).position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit)) {
            GameObject touchedObject = hit.collider.gameObject;
            if (touchedObject != null) {
                return touchedObject.GetComponent<Planet>();
            }
        }
        return null;
    }

    private void resetTouches() {
        touchStartPositionOne = null;
        touchStartPositionTwo = null;
    }

    private void resetAllSmoothMoves() {
        this.resetMove();
        this.resetZoom();
        this.resetRotation();
    }

    private void resetMove() {
        moveVector = Vector2.zero;
    }

    private void resetZoom() {
        lastZoomMagnitude = 0;
        zoomDistance = 0;
    }

    private void resetRotation() {
        rotationX = 0;
        rotationY = 0;
    }

    /// <summary>
    /// Camera and focus point move by the same vector along the camera's own axes, so the orbit
    /// centre stays in place in the view.
    /// </summary>
    private void moveCamera(Vector2 vector) {
        Vector3 moveVector = transform.TransformDirection(vector);
        transform.position = transform.position + moveVector;
        cameraPoint = cameraPoint + moveVector;
    }

    /// <summary>
    /// Zooming out is always allowed; zooming in only if the remaining distance stays above
    /// minZoomDistance. At distance 600 a step of 50 is applied (550), a step of 150 is dropped
    /// entirely (450). With a negative step MoveTowards moves away from cameraPoint.
    /// </summary>
    private void zoomInOut(float zoomStep) {
        if (zoomStep < 0 || (zoomStep > 0 && (transform.position - cameraPoint).magnitude - zoomStep > minZoomDistance)) {
            Vector3 newPosition = Vector3.MoveTowards(transform.position, cameraPoint, zoomStep);
            if (planetToFollow == null) {
                transform.position = newPosition;
            } else {
                // While following, the camera is not moved here; the follow distance and offset
                // are rescaled and Update's follow placement applies them.
                Vector3 oldLocation = transform.position;
                float diff = (oldLocation - newPosition).magnitude;
                float oldDistance = planetToFollowDistance;
                planetToFollowDistance = planetToFollowDistance - diff * Mathf.Sign(zoomStep);
                planetToFollowDelta = planetToFollowDelta * planetToFollowDistance / oldDistance;
            }
        }
    }

    /// <summary>
    /// Orbits about the camera's local up axis and then its local right axis, and clears is2D so
    /// that a later switch to 2D moves to the top-down view again.
    /// </summary>
    private void rotate(float rotationAxisX, float rotationAxisY) {
        is2D = false;
        transform.RotateAround(cameraPoint, transform.TransformDirection(Vector3.up), rotationAxisX);
        transform.RotateAround(cameraPoint, transform.TransformDirection(Vector3.right), rotationAxisY);

        // Roll is set to 180 when it lies between 90 and 270 and to 0 otherwise, so no tilt builds
        // up over repeated rotations.
        float rotationZ = 0;
        if (transform.rotation.eulerAngles.z > 90) {
            if (transform.rotation.eulerAngles.z < 270) {
                rotationZ = 180;
            }
        }
        Quaternion rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, rotationZ);
        transform.rotation = rotation;
    }

    /// <summary>
    /// The remainder keeps the sign: 100 gives 20 and -100 gives -20.
    /// </summary>
    private float getNormalizedAngle(float input) {
        return input % 80;
    }

    private bool isMinimumTouchTresholdExceeded(Vector2? startPosition, Vector2 currentPosition) {
        Vector2? vector = (startPosition - currentPosition);
        return vector.Value.magnitude > touchTreshold;
    }

    /// <summary>
    /// Ignored while the menus are being set up. Turning 2D on moves the camera straight above
    /// cameraPoint at its current distance and keeps the old position; turning it off returns there
    /// if that position is still kept.
    /// </summary>
    public void switchBetween2DAnd3D(Toggle toggle2D) {
        if(toggle2D == null || MenuElementsInit.MenuInInit) {
            return;
        }
        if (planetToFollow != null) {
            CameraTouchManager.stopToFollowPlanet();
            centerToLargestMass();
        }
        if (toggle2D.isOn) {
            if (!is2D) {
                is2D = true;
                float distance = Vector3.Distance(transform.position, cameraPoint);
                autoMoveTargetPoint = new Vector3(cameraPoint.x, cameraPoint.y + distance, cameraPoint.z);
                autoMoveOriginalLocation = transform.position;
            }
        } else if (autoMoveOriginalLocation != null && is2D) {
            is2D = false;
            autoMoveTargetPoint = autoMoveOriginalLocation;
            autoMoveOriginalLocation = null;
        }
    }

    /// <summary>
    /// Moves camera and focus by the same offset, so the largest planet is centred while the
    /// viewing angle and distance stay the same.
    /// </summary>
    public void centerToLargestMass() {
        CameraTouchManager.stopToFollowPlanet();
        Planet largestPlanet = PlanetsModel.getLargestPlanet();
        if (largestPlanet != null) {
            Vector3 planetLocation = largestPlanet.Data.Location;
            autoMoveTargetPoint = (transform.position + planetLocation - cameraPoint);
            cameraPoint = planetLocation;
            autoMoveOriginalLocation = null;
        }
    }

    public void stopPlanetShifts() {
        PlanetsModel.stopPlanetShifts();
    }

    public void stopPlanetShiftsAndCenterToLargestMass() {
        PlanetsModel.stopPlanetShifts();
        this.centerToLargestMass();
    }
}
