/*
 * Loads a text asset from Resources, named by the base name plus the current language string, into
 * the VLabel.
 */
using UnityEngine;

public class TermsText : MonoBehaviour {
	public string m_baseName;
	
	void Start(){
		TextAsset text = (TextAsset) Resources.Load(m_baseName+Locale.Instance.GetLanguageString());
		if(text == null){
			Debug.LogWarning("File "+m_baseName+Locale.Instance.GetLanguageString()+" not found, falling back to english");
			// When the language file is missing, the base name plus "en" is loaded instead.
			GetComponent<VLabel>().text = ((TextAsset) Resources.Load(m_baseName+"en")).text;
		}else{
			GetComponent<VLabel>().text = text.text;
		}
	}
}
