/*
 * Translates every TextMeshPro text element through SmartLocalization, using each element's
 * initial text as its lookup key. Awake captures the elements and their keys, then picks the
 * language from the saved preference or, failing that, the system language. Start applies the
 * translations, and SwitchLanguage moves to the next language and applies them again. The chosen
 * index persists in PlayerPrefs under "current_lang".
 */
using UnityEngine.UI;
using TMPro;
using UnityEngine;
using SmartLocalization;

public class LanguageController : MonoBehaviour
{

	private TextMeshProUGUI[] textElements;
	private LanguageManager lang;
	private int currentLang;
	/// <summary>
	/// Indexed by currentLang. The numbers set in Awake map 1 to zh-CHT, 2 to zh-CHS, 3 to es, 4 to
	/// pt and 0 to en.
	/// </summary>
	private string[] languages = new string[] { "en", "zh-CHT", "zh-CHS", "es", "pt" };
	private string language = "en";
	private string[] keyArray;
	private TMP_FontAsset englishFont;
	private TMP_FontAsset currentFont;



	void Awake ()
	{
		FindAllTMP ();
		// A value of -1 means no choice has been saved yet, so the system language decides once
		// and that result is saved.
		currentLang = PlayerPrefs.GetInt ("current_lang", -1);
		if (currentLang == -1) {
			if (Application.systemLanguage == SystemLanguage.ChineseTraditional) {
				currentLang = 1;
			} else if (Application.systemLanguage == SystemLanguage.ChineseSimplified) {
				currentLang = 2;
			} else if (Application.systemLanguage == SystemLanguage.Spanish) {
				currentLang = 3;
			} else if (Application.systemLanguage == SystemLanguage.Portuguese) {
				currentLang = 4;
			} else {
				currentLang = 0;
			}
			PlayerPrefs.SetInt ("current_lang", currentLang);
		}
		lang = LanguageManager.Instance;
		// Index 0 skips ChangeLanguage and leaves language as "en".
		if (currentLang != 0) {
			language = languages [currentLang % languages.Length];
			lang.ChangeLanguage (language);
		} 
	}
	// Use this for initialization
	void Start ()
	{
		LanguageUpdate (true);
		MyAnalytics.LogSuccess ("StartLang_" + language);
	}

	public void SwitchLanguage ()
	{
		// currentLang keeps growing and only the modulo picks the entry. From 4, the next call
		// gives 5 % 5 = 0, which is "en", and only the wrapped value is saved.
		currentLang++;
        language = languages [currentLang % languages.Length];
        lang.ChangeLanguage (language);
        PlayerPrefs.SetInt ("current_lang", currentLang % languages.Length);
        LanguageUpdate();
    }

    private void FindAllTMP()
    {
        if (textElements == null)
        {
            // FindObjectsOfTypeAll also returns inactive objects, so hidden UI gets translated
            // too. The text each element holds at this moment becomes its key, so this must run
            // before any translation overwrites it.
            textElements = Resources.FindObjectsOfTypeAll<TextMeshProUGUI> ();
            keyArray = new string[textElements.Length];
            for (int i = 0; i < textElements.Length; ++i)
            {
                if (englishFont == null)
                {
                    englishFont = textElements[i].font;
                }
                keyArray[i] = textElements[i].text;
            }
        }
    }

    public string Translate(string str)
    {
        return (lang.GetTextValue(str) == null) ? str : lang.GetTextValue(str);
    }

    void LanguageUpdate (bool init = false)
	{
		for (int i = 0; i<textElements.Length; ++i) {
			// Elements that start empty have no key. When a key is missing from the table,
			// GetTextValue returns null and the original text is restored.
			if (keyArray[i] == string.Empty)
			{
				continue;
			}
			string response = lang.GetTextValue (keyArray [i]);
			if (response == null) {
				textElements [i].text = keyArray [i];
			} else {
				textElements [i].text = response;
			}
		}
	}

}
