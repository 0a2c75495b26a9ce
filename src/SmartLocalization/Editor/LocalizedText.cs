using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
	/// <summary>
	/// Start reads the sibling Text component, so one is required on the same object.
	/// </summary>
	[RequireComponent(typeof(Text))]
	public class LocalizedText : MonoBehaviour 
	{
		private Text textObject;

		public string localizedKey = "INSERT_KEY_HERE";

		// Use this for initialization
		void Start () 
		{
			// Store text gameobject
			textObject = GetComponent<Text>();

			// Get language manager
			LanguageManager languageManager = LanguageManager.Instance;
			
			// First register for the OnChangeLanguage event
			languageManager.OnChangeLanguage += OnChangeLanguage;
			
			// Run the language manager event function manually the first time
			OnChangeLanguage(languageManager);
		}

		// It is always good practice to unsubscribe OnChangeLanguage event when the gameobject is destroyed
		void OnDestroy() 
		{
			// Unsubscribes only if a manager still exists, since scene teardown may destroy it
			// first.
			if (LanguageManager.HasInstance) 
			{
				LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
			}
		}
		
		// This is the Beef of the language manager
		void OnChangeLanguage(LanguageManager languageManager)
		{
			// Reads through the singleton; the passed manager is not used.
			textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
		}
	}
}
