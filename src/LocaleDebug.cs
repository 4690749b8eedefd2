/*
 * Prints the system language and the current culture's two-letter language code in two 20-pixel
 * rows at the bottom-left corner.
 */
using System.Globalization;
using UnityEngine;

public class LocaleDebug : MonoBehaviour
{
	private void OnGUI()
	{
		GUI.Label(new Rect(0, Screen.height - 40, 100, 20), Application.systemLanguage.ToString());
		GUI.Label(new Rect(0, Screen.height - 20, 100, 20), CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
	}
}
