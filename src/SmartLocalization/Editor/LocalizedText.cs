/*
 * Keeps a UI Text showing the current language's string for localizedKey. It subscribes to the
 * language manager in Start, fills the text at once, and unsubscribes on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
	[RequireComponent(typeof (Text))]
	public class LocalizedText : MonoBehaviour
	{
		private Text textObject;

		public string localizedKey = "INSERT_KEY_HERE";

		private void Start()
		{
			textObject = GetComponent<Text>();

			LanguageManager languageManager = LanguageManager.Instance;
			languageManager.OnChangeLanguage += OnChangeLanguage;
			OnChangeLanguage(languageManager);
		}

		private void OnDestroy()
		{
			// Checks HasInstance first, so teardown does not reach for a manager that is missing.
			if (LanguageManager.HasInstance)
			{
				LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
			}
		}

		private void OnChangeLanguage(LanguageManager languageManager)
		{
			textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
		}
	}
}
