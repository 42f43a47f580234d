/*
 * Removes every character except ASCII letters, digits and spaces from an input field's text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class SaveGameNameFilter : MonoBehaviour {
	public void filterText(InputField input)
	{
		if (input != null)
		{
			input.text = Regex.Replace(input.text, @"[^a-zA-Z0-9 ]", string.Empty);
		}
	}
}
