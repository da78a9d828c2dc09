using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Singleton that holds per-language string tables. Lookups try the primary language first and
	/// then "en".
	/// </summary>
	public class LocalizationManager
	{
		private const string FallbackLanguageId = "en";
		/// <summary>
		/// Static so that it applies to the next instance built. It must be set before Instance is
		/// first read.
		/// </summary>
		private static string _filenameForLocalization = String.Empty;

		// In order of Language
		private Dictionary<string, Dictionary<string, string[]>> _wordLists = new Dictionary<string, Dictionary<string, string[]>>();
		private Dictionary<string, string[]> _primaryWords;
		private Dictionary<string, string[]> _fallbackWords;

		private string _platform;
		private bool _hasFileForPrimaryLanguage;
		private CultureInfo _culture;

		private string _primaryLanguageId = String.Empty;
		public string PrimaryLanguageId
		{
			get
			{
				// Falls back to "en" when the chosen language has no loaded file, so callers see
				// the language actually in use.
				if (_primaryLanguageId == String.Empty || !HasFileForPrimaryLanguage)
				{
					return FallbackLanguageId;
				}
				return _primaryLanguageId;
			}
			set
			{
				SetPrimaryLanguage(value);
			}
		}

		/// <summary>
		/// Keeping the constructor private to prevent more than one of these instances
		/// </summary>
		private LocalizationManager()
		{
			// A writable copy of the invariant culture, because the "#!" meta-commands in language
			// files change its number format while loading.
			_culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();

			SetPrimaryLanguage(GetSystemLanguage());
			
			if (String.IsNullOrEmpty(_filenameForLocalization))
			{
				if (!TryLoadLanguage(FallbackLanguageId))
				{
					Debug.LogError("Failed to load fallback language; strings will be wrong");
				}				
			}
			else
			{
				if (!TryLoadLanguage(FallbackLanguageId, _filenameForLocalization))
				{
					Debug.LogError("Failed to load fallback language; strings will be wrong");
				}
			}
			// Set only after loading. If "en" failed to load it stays null, and lookups then use
			// the primary table alone.
			_wordLists.TryGetValue(FallbackLanguageId, out _fallbackWords);
		}

		// By not using these functions, the old .txt locatlization support is activated
		// The plugin requires a .resx, but will just move to fallback language if it not exists.
		// Non required function.
		public static void SetToLoadFromResx(string pFileName)
		{
			_filenameForLocalization = pFileName;		
		}
		
		public static void SetToLoadFromText()
		{
			_filenameForLocalization = String.Empty;
		}


		public bool HasFileForPrimaryLanguage
		{
			get { return _hasFileForPrimaryLanguage; }
		}

		public static string GetResourcePathToLanguage(string pFile)
		{
			return "Languages/" + pFile;
		}

		/// <summary>
		/// Returns "en" when the system language has no code in the table below.
		/// </summary>
		public string GetSystemLanguage() {
			string systemLanguageCode = GetIso639Code(Application.systemLanguage);
			if (String.IsNullOrEmpty(systemLanguageCode)) {
				return FallbackLanguageId;
			}
			return systemLanguageCode;
		}

		public static string GetIso639Code(SystemLanguage pLanguage)
		{
			switch (pLanguage)
			{
				case SystemLanguage.Afrikaans:
					return "af";
				case SystemLanguage.Arabic:
					return "ar";
				case SystemLanguage.Basque:
					return "eu";
				case SystemLanguage.Belarusian:
					return "be";
				case SystemLanguage.Bulgarian:
					return "bg";
				case SystemLanguage.Catalan:
					return "ca";
				case SystemLanguage.ChineseSimplified:
					return "zh";
				case SystemLanguage.Czech:
					return "cs";
				case SystemLanguage.Danish:
					return "da";
				case SystemLanguage.Dutch:
					return "nl";
				case SystemLanguage.English:
					return "en";
				case SystemLanguage.Estonian:
					return "et";
				case SystemLanguage.Faroese:
					return "fo";
				case SystemLanguage.Finnish:
					return "fi";
				case SystemLanguage.French:
					return "fr";
				case SystemLanguage.German:
					return "de";
				case SystemLanguage.Greek:
					return "el";
				case SystemLanguage.Hebrew:
					return "he";
				case SystemLanguage.Hungarian:
					return "hu";
				case SystemLanguage.Icelandic:
					return "is";
				case SystemLanguage.Indonesian:
					return "id";
				case SystemLanguage.Italian:
					return "it";
				case SystemLanguage.Japanese:
					return "ja";
				case SystemLanguage.Korean:
					return "ko";
				case SystemLanguage.Latvian:
					return "lv";
				case SystemLanguage.Lithuanian:
					return "lt";
				case SystemLanguage.Norwegian:
					return "no";
				case SystemLanguage.Polish:
					return "pl";
				case SystemLanguage.Portuguese:
					return "pt";
				case SystemLanguage.Romanian:
					return "ro";
				case SystemLanguage.Russian:
					return "ru";
				case SystemLanguage.SerboCroatian:
					return "hr";
				case SystemLanguage.Slovak:
					return "sk";
				case SystemLanguage.Slovenian:
					return "sl";
				case SystemLanguage.Spanish:
					return "es";
				case SystemLanguage.Swedish:
					return "sv";
				case SystemLanguage.Thai:
					return "th";
				case SystemLanguage.Turkish:
					return "tr";
				case SystemLanguage.Ukrainian:
					return "uk";
				case SystemLanguage.Vietnamese:
					return "vi";
				default:
					return String.Empty;
			}
		}

		/// <summary>
		/// Returns wordlist for supplied language, null if doesn't exist.
		/// </summary>
		private Dictionary<string, string[]> GetWordList(string pLanguage)
		{
			Dictionary<string, string[]> wordList;
			if (!_wordLists.TryGetValue(pLanguage, out wordList))
			{
				wordList = null;
			}
			return wordList;
		}

		/// <summary>
		/// Keys in _wordLists are never replaced, so a language is loaded at most once.
		/// _primaryWords is null if the language has no file.
		/// </summary>
		public void SetPrimaryLanguage(string pLanguageId)
		{
			_primaryLanguageId = pLanguageId;

			// Try to load words for language, might not exist
			// if there is a language file for this language, try to load it
			if (!_wordLists.ContainsKey(_primaryLanguageId))
			{
				if(String.IsNullOrEmpty(_filenameForLocalization))
				{
					TryLoadLanguage(_primaryLanguageId);
					TryLoadLanguage(FallbackLanguageId); // Fallback
				}
				else 
				{
					TryLoadLanguage(_primaryLanguageId, _filenameForLocalization);
					TryLoadLanguage(FallbackLanguageId, _filenameForLocalization);	
				}
			}
			_hasFileForPrimaryLanguage = _wordLists.TryGetValue(_primaryLanguageId, out _primaryWords);
		}
		
		public void SetPlatform(string pPlatform)
		{
			_platform = pPlatform;
		}

		private string[] GetTextArray(string pStringId)
		{
			string id = NormalizeStringId(pStringId);

			string[] array;
			// Primary table first, then the fallback table. Null only when neither holds the id.
			if ((_primaryWords == null || !_primaryWords.TryGetValue(id, out array)) && (_fallbackWords == null || !_fallbackWords.TryGetValue(id, out array))) //with fallback words
			{
				return null;
			}

			return array;
		}

		/// <summary>
		/// Fetches the string with stringId, returns true if found
		/// </summary>
		public bool TryGetText(int pIndex, string pStringId, out string pOutText)
		{
			string[] array = GetTextArray(pStringId);
			if (array == null)
			{
				pOutText = string.Empty;
				return false;
			}

			// An index outside the array counts as not found rather than throwing.
			if(pIndex < 0 || pIndex >= array.Length)
			{
				pOutText = string.Empty;
				return false;
			}
			
			pOutText = array[pIndex];
			return true;
		}
		
		/// <summary>
		/// Fetches the string with stringId, if it exists, using all string parameters to format it, and returns true
		/// if successful.
		/// </summary>
		public bool TryGetText(int pIndex, string pStringId, out string pOutText, params object[] pParameters)
		{
			//try to get string?
			if (TryGetText(pIndex, pStringId, out pOutText))
			{
				//has any parameters?
				if (pParameters.Length > 0)
				{
					//format the string!
					try
					{
						// Formats with _culture, so separators set by "#!decimal_separator" and
						// similar commands apply to numbers.
						pOutText = string.Format(_culture, pOutText, pParameters);
					}
					catch (FormatException e)
					{
						Debug.LogError("String format error: " + e.Message);
						pOutText = string.Empty;
						return false;
					}
				}
				return true;
			}
			return false;
		}
		
		public string GetText(string pStringId)
		{
			return GetText(0, pStringId);
		}

		public string GetText(string pStringId, params object[] pParameters)
		{
			return GetText(0, pStringId, pParameters);
		}
		
		public string GetText(int pIndex, string pStringId, params object[] pParameters)
		{
			string result;
			if (!TryGetText(pIndex, pStringId, out result, pParameters))
			{
				// A missing id shows as "#menu.title#" for "menu.title", using the id as passed,
				// not normalized.
				result = string.Format("#{0}#", pStringId);
			}
			return result;
		}

		public string GetText(int pIndex, string pStringId)
		{
			string result;
			if (!TryGetText(pIndex, pStringId, out result))
			{
				result = string.Format("#{0}#", pStringId);
			}
			return result;
		}

		public bool IsRightToLeftLanguage
		{
			// Arabic is the only language treated as right-to-left.
			get { return PrimaryLanguageId == "ar"; }
		}

		public string ConvertForRendering( string pString )
		{
			if (PrimaryLanguageId == "ar")
			{
				return ConvertArabicForRendering(pString);
			}

			return pString;
		}

		public string ConvertArabicForRendering( string pString, bool pUseHinduNumerals = false)
		{
			return ArabicSupport.ArabicFixer.Fix(pString, true, pUseHinduNumerals);
		}

		public int GetCount(string pStringId)
		{
			string[] array = GetTextArray(pStringId);
			if (array == null)
			{
				return 0;
			}
			return array.Length;
		}

		/// <summary>
		/// Lower-cases the id and turns spaces into dots, e.g. "Start Game" becomes "start.game". A
		/// platform-prefixed key wins only when the primary table has it.
		/// </summary>
		private string NormalizeStringId(string pStringId)
		{
			//remove spaces and make sure its lower case
			string normInput = pStringId.ToLower();

			//is there text specific for platform?
			if (!string.IsNullOrEmpty(_platform) && _primaryWords != null && _primaryWords.ContainsKey(_platform + normInput))
			{
				normInput = _platform + normInput;		
			}

			normInput = normInput.Replace(" ", ".");
			
			return normInput;
		}

		/// <summary>
		/// Reset this instance for unit testing purposes, setting it to null.
		/// </summary>
		public void ResetForTesting()
		{
			_instance = null;
		}

		/// <summary>
		/// A language counts as loaded only if at least one entry was read. An empty or missing
		/// file returns false and is tried again next time.
		/// </summary>
		public bool TryLoadLanguage(string pLanguageId, string pFilename)
		{
			// Language already loaded?
			if (_wordLists.ContainsKey(pLanguageId))
			{
				return true;
			} //else, continue and load it
			
			var wordList = new Dictionary<string, string[]>();

			// "Strings" with "fr" becomes the resource path "Languages/Strings_fr".
			AddWordsFromResX(GetResourcePathToLanguage(pFilename + "_" + pLanguageId), wordList);

			if (wordList.Count > 0)
			{
				_wordLists.Add(pLanguageId, wordList);
				Debug.Log(string.Format("Loaded language \"{0}\" from ResX ok", pLanguageId));
				return true;
			}
			return false;
	
		}
		
		public bool TryLoadLanguage(string pLanguageId)
		{
			// Language already loaded?
			if (_wordLists.ContainsKey(pLanguageId))
			{
				return true;
			}
			
			var wordList = new Dictionary<string, string[]>();
			AddFileToWordList(GetResourcePathToLanguage(pLanguageId), wordList);
			
			if (wordList.Count > 0)
			{
				_wordLists.Add(pLanguageId, wordList);
				Debug.Log(string.Format("Loaded language \"{0}\" from textfile ok", pLanguageId));
				return true;
			}
			return false;
		}

		private void ProcessMetaCommand(string pCommand, string pArguments, Dictionary<string, string[]> pWordList)
		{
			switch (pCommand)
			{
				case "include":
					AddFileToWordList(GetResourcePathToLanguage(pArguments), pWordList);
					break;
				case "decimal_separator":
					_culture.NumberFormat.NumberDecimalSeparator = pArguments;
					break;
				case "group_separator":
					_culture.NumberFormat.NumberGroupSeparator = pArguments;
					// Only the first character goes to StringExtensions, while the culture gets
					// the whole string.
					StringExtensions.DigitGroupSeparator = pArguments[0];
					break;
				case "group_size":
					int groupSize;
					if (Int32.TryParse(pArguments, out groupSize))
					{
						// One group size for every group, e.g. 3 gives 1,234,567.
						_culture.NumberFormat.NumberGroupSizes = new int[]{groupSize};
						StringExtensions.DigitGroupCount = groupSize;
					}
					break;
			}
		}

		private void AddFileToWordList(string pFilename, Dictionary<string, string[]> pWordList)
		{
			//Fallback language file does not exist
			TextAsset res = (TextAsset) Resources.Load(pFilename);
			if(res == null) return;

			using (StringReader reader = new StringReader(res.text))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					line = line.Trim();
					if(line.Length > 0)
					{
						if (line[0] == '#')
						{
							if (line.Length > 1 && line[1] == '!')
							{
								string[] parts = line.Split(' ');
								// With no argument left, the argument was whitespace that Trim took away,
								// e.g. a space as group separator.
								ProcessMetaCommand(parts[0].Substring(2), parts.Length > 1 ? parts[1] : " ", pWordList);
							}
						}
						else
						{
							string[] parts = line.Split(new[] {'='}, 2);
							if (parts != null && parts.Length == 2)
							{
								string key = NormalizeStringId(parts[0]);
								// an empty value is actually legit, e.g. Chinese does not have an Apple
								string value = parts[1];

								if (value == "@array")
								{
									List<string> array = new List<string>();
									// Without "@end", the array takes every line to the end of the
									// file.
									while ((line = reader.ReadLine()) != null)
									{
										line = line.Trim();
										if (line == "@end")
										{
											break;
										}
										array.Add(StringExtensions.Unescape(line));
									}
									
									pWordList[key] = array.ToArray();
								}
								else
								{
									pWordList[key] = new[] {StringExtensions.Unescape(value)};
								}
							}
						}
					}
				}
			}
		}
		
		private void AddWordsFromResX(string pFilename, Dictionary<string, string[]> pWordList)
		{
			TextAsset res = (TextAsset) Resources.Load(pFilename);

			if(res == null) 
			{ 
				Debug.LogError("Localization file not found!");
				return;
			}

			var doc = new NanoXMLDocument(res.text);

			var isArray = false;
			var array = new List<string>();
			var currentArrayId = String.Empty;

			// Keys like "days@0", "days@1" become one array stored under "days". Array entries
			// must be consecutive: any other key ends the array, and the same prefix later starts
			// a new array that replaces it.
			foreach (NanoXMLNode node in doc.RootNode.SubNodes)
			{
				if(node["value"].Value == null)
					continue; //Comments, headers, ...
				
				var key = NormalizeStringId(node.GetAttribute("name").Value);
				var value = StringExtensions.Unescape(node["value"].Value);

				if(key.Contains("@")) // is array, even last element of array
				{
					if (isArray && key.StartsWith(currentArrayId + "@")) // we are already part of an array, just continue
					{
						array.Add(value);
					}
					else // its a new array
					{
						if (isArray) // the previous array is finished
						{
							pWordList[currentArrayId] = array.ToArray();
						}
						var firstCharAt = key.IndexOf('@');
						if (firstCharAt > 0) 
						{
							currentArrayId = key.Substring(0,firstCharAt);
						}
						else
						{
							Debug.LogError("Error with an array");
						}
						
						isArray = true; // now we have one

						array.Clear();
						array.Add(value);
					}
				}
				else 
				{	
					if (isArray)
					{
						// we just found out this array is finished
						// so add it to the dictionary!
						pWordList[currentArrayId] = array.ToArray();
						isArray = false;
					}
					// Single string
					pWordList[key] = new[] {value};
				}
			}
			// in case there was a dodgy array at the end without an ending marker
			if (isArray)
			{
				Debug.Log("Added array with " + array.Count + " texts, id: " + currentArrayId);
				pWordList[currentArrayId] = array.ToArray();
			}
		}

		///Singleton:

		private static LocalizationManager _instance;

		/// <summary>
		/// Retrieves the LocalizationManager singleton instance
		/// </summary>
		public static LocalizationManager Instance
		{
			get 
			{
				if (_instance == null)
				{
					_instance = new LocalizationManager();
				}

				return _instance;
			}
		}		
	}
}
