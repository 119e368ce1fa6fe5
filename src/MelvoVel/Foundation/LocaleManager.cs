/*
 * Loads one language's word table from a CSV text asset at Resources/Csv/<language in lower case>
 * and translates keys through it. Initialize reads the config and picks a language: the one saved
 * in PlayerPrefs, else the system language when detection is on, else the default. If the chosen
 * file is missing, it falls back to the default. ReadAsset refills the shared static dictionary,
 * saves the language and raises OnInitialized, and it does so again on every successful Change.
 * Initialize must run before Change, because ReadAsset reads the config it sets.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace MelvoVel.Foundation
{
	public sealed class LocaleManager 
	{
		private const string RESOURCES_DIRECTORY = "Csv/";
		private static Language _currentLocale;
		public static UnityEngine.Object csvFile;
		/// <summary>
		/// Shared by all calls; if a key appears on more than one row, the last row wins.
		/// </summary>
		private static Dictionary<string, string> words = new Dictionary<string, string>();
		private static readonly string LOCALE_KEY = "locale_string";
		public static event Action OnInitialized = delegate {};
		public static event Action<Language> OnChange = delegate {};
		private static bool _isInit = false;
		private static LocaleConfig config;

		public static Language currentLocale { get { return _currentLocale; } }

		private LocaleManager() {

		}

		public static bool IsInitialized()
		{
			return _isInit;
		}

		public static void Initialize()
		{
			if (_isInit == false)
			{
				// The flag is set before loading, so a failed load is not retried by calling
				// Initialize again.
				_isInit = true;

				// This must come before LoadAsset, which reads detectSystemLocale and
				// defaultLocale from the config.
				config = AppConfig.GetLocaleConfig();
				ReadAsset(LoadAsset());
			}
		}

		public static string GetVersion()
		{
			return "0.0.1";
		}

		static void ReadAsset(TextAsset textAsset, Action callback = null)
		{
			if (textAsset)
			{
				words.Clear();

				// Lines are split on Windows and Unix line endings alike, whatever the platform.
				var lines = textAsset.text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < lines.Length; i++)
				{
					// The count of 2 splits only at the first comma: "greeting,Hello, world" gives
					// key "greeting" and value "Hello, world". Rows with no comma are skipped.
					var p = lines[i].Split(new char[] { ',' }, 2);
					if (p.Length == 2)
						words[p[0]] = p[1];
				}

				// Once saved, this choice takes precedence over system detection on every later
				// start.
				PlayerPrefs.SetInt(LOCALE_KEY, (int)_currentLocale);
				if (config.debug)
					Debug.Log("LOCALE SAYS : LOCALE FOUND. CURRENT LOCALE : " + _currentLocale.ToString().ToUpper());
				OnInitialized();
			}
			else
			{
				if (config.debug)
					Debug.LogWarning("LOCALE SAYS : LOCALE NOT FOUND");
			}
		}

		static TextAsset LoadAsset()
		{
			TextAsset textAsset = null;

			if (PlayerPrefs.HasKey(LOCALE_KEY))
			{
				_currentLocale = (Language)PlayerPrefs.GetInt(LOCALE_KEY);
				textAsset = (TextAsset)Resources.Load(RESOURCES_DIRECTORY + _currentLocale.ToString().ToLower());
			}
			else if (config.detectSystemLocale)
			{
				// The system language's enum name is parsed into Language. For example,
				// SystemLanguage.English gives "English", which loads Csv/english. Any name with
				// no matching Language member uses the default.
				_currentLocale = Enum.TryParse(Application.systemLanguage.ToString(), out Language system) ? system : config.defaultLocale;
				textAsset = (TextAsset)Resources.Load(RESOURCES_DIRECTORY + _currentLocale.ToString().ToLower());
			}

			// This also covers a saved language whose file has gone.
			if (textAsset == null)
			{
				_currentLocale = config.defaultLocale;
				textAsset = (TextAsset)Resources.Load(RESOURCES_DIRECTORY + _currentLocale.ToString().ToLower());
			}
			// This can still be null when the default has no file; ReadAsset then only warns and
			// leaves the words as they were.
			return textAsset;
		}

		public static void Change(Language locale)
		{
			// A language without a file changes nothing: the old language and its words stay.
			TextAsset textAsset = (TextAsset)Resources.Load(RESOURCES_DIRECTORY + locale.ToString().ToLower());
			if (textAsset == null) return;
			_currentLocale = locale;
			ReadAsset(textAsset);
			// OnChange fires after the OnInitialized raised inside ReadAsset.
			OnChange(_currentLocale);
		}

		/// <summary>
		/// Each argument replaces the first placeholder still left in the text, from left to right.
		/// With placeholder "#", "best: #, rank: #" and ("5", "2") gives "best: 5, rank: 2". Extra
		/// arguments are ignored.
		/// </summary>
		public static string Translate(string text, params string[] placeholderReplacedString)
		{
			if (words.ContainsKey(text) && placeholderReplacedString.Length <= 0)
			{
				return words[text];
			}
			else if (words.ContainsKey(text) && placeholderReplacedString.Length > 0)
			{
				var result = words[text];
				for (int i = 0; i < placeholderReplacedString.Length; i++)
				{
					var indexPlaceholder = result.IndexOf(AppConfig.GetLocaleConfig().placeholder);
					if (indexPlaceholder != -1)
					{
						result = result.Remove(indexPlaceholder, config.placeholder.Length)
							.Insert(indexPlaceholder, placeholderReplacedString[i]);
					}
				}
				return result;
			}
			// An unknown key is returned as it is.
			return text;
		}

		/// <summary>
		/// Only ASCII A–Z are changed, by setting bit 32: 'A' (65) | 32 = 97, which is 'a'. Other
		/// characters pass through.
		/// </summary>
		static char ToLowerCase(char c)
		{
			if ('A' <= c && 'Z' >= c)
			{
				c = (char)(c | 32);
			}
			return c;
		}
	}

	/// <summary>
	/// Defaults are English with system detection on; placeholder has no default value.
	/// </summary>
	[Serializable]
	public class LocaleConfig
	{
		public const string LOCALE_DIRECTORY = "Pelravel/Foundation/Locale/";
		public const string EXPORT_PACKAGE_NAME = "Locale";
		public const string CSV_FOLDER_PATH = "Pelravel/Foundation/Locale/Resources/Csv";
		public const string LOCALE_STRING_FILE_DIRECTORY  = "Pelravel/Foundation/Locale/Scripts/";
		public const string LOCALE_STRING_FILE_NAME = "LocaleString";
		public const string LOCALE_STRING_FILE_EXTENSION = ".cs";
		public Language defaultLocale = Language.English;
		public bool detectSystemLocale = true;
		public string placeholder;
		public bool debug;
	}
}
