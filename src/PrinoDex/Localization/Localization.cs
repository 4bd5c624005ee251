/*
 * Keeps the selected language and the language packs, each an icon plus LocalizedData sub-packs.
 * Static methods serve localized strings and icons from the selected pack through a single scene
 * instance. SetLanguage finds the pack for a language, records it, and calls OnLanguageChanged on
 * every LocalizedBehaviour that Resources.FindObjectsOfTypeAll returns. Start applies the system
 * language or the inspector choice. OnValidate reapplies the inspector choice when values change
 * in the editor, and the class also runs in edit mode.
 */
using UnityEngine;

namespace PrinoDex.Localization
{
	[ExecuteInEditMode]
	public class Localization : MonoBehaviour
	{
		[System.Serializable]
		public class LocalizationPack
		{
			[SerializeField]
			public SystemLanguage language;

			[SerializeField]
			public Sprite icon;

			[SerializeField]
			public LocalizedData[] data;
		}
		
		private static Localization instance;
		public static Localization Instance
		{
			get
			{
				if(instance == null) 
				{
					instance = FindObjectOfType<Localization>();
				}

				return instance;
			}
		}

		[SerializeField]
		private bool autoDetectLanguage = true;

		[SerializeField]
		private SystemLanguage selectedLanguage = SystemLanguage.English;

		[SerializeField]
		private LocalizationPack[] localizationPacks = new LocalizationPack[0];

		/// <summary>
		/// Index of the selected pack in localizationPacks, or -1 when no pack matches; lookups
		/// check it before indexing.
		/// </summary>
		private int selectedPackIndex;

		/// <summary>
		/// Static, so the flag outlives this instance; once it is set, OnValidate stops reapplying
		/// the language.
		/// </summary>
		private static bool isBeingDestroyed = false;

		void Awake() 
		{
			instance = this;
			selectedPackIndex = GetPackIndex(selectedLanguage);
		}

        void Start()
        {
            // If no pack exists for the chosen language, SetLanguage returns early: the pack
            // picked in Awake stays, and no localized scripts are refreshed.
            SetLanguage(autoDetectLanguage ? Application.systemLanguage : selectedLanguage, true);
        }

		void OnDestroy()
		{
			isBeingDestroyed = true;
		}

		void OnValidate()
		{
			if(isBeingDestroyed)
				return;
			
			SetLanguage(selectedLanguage, true);
		}

		public static SystemLanguage GetLanguage()
		{
			return Instance.selectedLanguage;
		}

		public static void SetLanguage(SystemLanguage language, bool forceUpdate = false)
		{
			if(Instance == null)
			{
				return;
			}
			
			// Without forceUpdate, choosing the current language does nothing; Start and
			// OnValidate pass true so the scripts refresh anyway.
			if(forceUpdate == false && Instance.selectedLanguage == language)
			{
				return;
			}

			int language_pack_index = Instance.GetPackIndex(language);

			// An unknown language leaves the current selection unchanged.
			if(language_pack_index < 0)
			{
				return;
			}

			Instance.selectedLanguage = language;
			Instance.selectedPackIndex = language_pack_index;

			Instance.UpdateLocalizedScripts();
		}

        /// <summary>
        /// Maps a case-insensitive name to a language for UI callers. Any other name leaves the
        /// language as it is. The resulting language, changed or not, is copied into PlayerInfo.
        /// </summary>
        public void SetLangauge(string language)
        {
            switch(language.ToLower())
            {
                case "english":
                    SetLanguage(SystemLanguage.English);
                    break;
                    
                case "spanish":
                    SetLanguage(SystemLanguage.Spanish);
                    break;

            }

            PlayerInfo.Langauge = Localization.GetLanguage();
        }

		public static string GetText(string key)
		{
			if(Instance.selectedPackIndex < 0)
			{
				return "[!Pack Error]";
			}

			// A dotted key such as the default "subKey.key" finds the sub-pack whose SubKey is
			// "subKey" and returns its entry "key". A key without a dot is searched in every
			// sub-pack in order, and the first non-empty value wins.
			string[] array = key.Split('.');

			if(array.Length > 1)
			{
				LocalizedData data = Instance.GetSubPack(array[0]);

				if(data == null)
				{
					return "[!SubKey Error]";
				}

				string value = data.GetStringValue(array[1]);

				// An empty value counts as missing and returns the error marker.
				if(string.IsNullOrEmpty(value))
				{
					return "[!Key Error]";
				}

				return value;
			}

			LocalizedData[] sub_packs = Instance.localizationPacks[Instance.selectedPackIndex].data;
			for (int i = 0; i < sub_packs.Length; i++)
			{
				string value = sub_packs[i].GetStringValue(key);

				if(!string.IsNullOrEmpty(value))
				{
					return value;
				}
			}

			return "[!Key Error (!SubKey)]";
		}

		public static Sprite GetIcon()
		{
			return GetIcon(Instance.selectedLanguage);
		}

		public static Sprite GetIcon(SystemLanguage language)
		{
			if(Instance.selectedPackIndex < 0)
			{
				return null;
			}

			return Instance.localizationPacks[Instance.selectedPackIndex].icon;
		}

		private int GetPackIndex(SystemLanguage language)
		{
			if(localizationPacks == null)
			{
				return -1;
			}

			for(int i = 0; i < localizationPacks.Length; i++)
			{
				if(localizationPacks[i].language == language)
				{
					return i;
				}
			}

			return -1;
		}

		private LocalizedData GetSubPack(string subKey)
		{
			if(selectedPackIndex < 0)
			{
				return null;
			}

			LocalizedData[] sub_packs = localizationPacks[selectedPackIndex].data;
			for (int i = 0; i < sub_packs.Length; i++)
			{
				if(sub_packs[i].SubKey == subKey)
				{
					return sub_packs[i];
				}
			}

			return null;
		}

		private void UpdateLocalizedScripts()
		{
			// FindObjectsOfTypeAll also returns inactive objects, so hidden UI is refreshed too.
			LocalizedBehaviour[] localized_scripts = Resources.FindObjectsOfTypeAll<LocalizedBehaviour>();

			for (int i = 0; i < localized_scripts.Length; i++)
			{
				if(localized_scripts[i] == null)
				{
					continue;
				}

				localized_scripts[i].OnLanguageChanged();
			}
		}
	}
}
