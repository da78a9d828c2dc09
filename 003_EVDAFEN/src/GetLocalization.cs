using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using UnityEngine;

[ExecuteInEditMode]
 public class GetLocalization : MonoBehaviour
 {
	public readonly static string defaultPhraseId = "game_phrase_id";
	public readonly static string defaultPhrase = "game_phrase";
	public readonly static string defaultComment = "game_phrase_comment";

	/// <summary>
	/// The account is read from the environment (GETLOCALIZATION_USER, GETLOCALIZATION_PASSWORD),
	/// so no credentials ship with the code.
	/// </summary>
	private static readonly string password = Environment.GetEnvironmentVariable("GETLOCALIZATION_PASSWORD") ?? String.Empty;
	private static readonly string userName = Environment.GetEnvironmentVariable("GETLOCALIZATION_USER") ?? String.Empty;

	/// <summary>
	/// Validation switches read by ArePhrasesOk; static and not settable from outside.
	/// </summary>
	static bool allowPlaceHoldersWithoutComments = true;
	static bool alwaysSaveMasterFileToDisk = true;
	static bool allowDuplicatePhraseIds;
	static bool allowEmptyPhrases;

	/// <summary>
	/// Static, so only one transfer is tracked across all instances. Starting another replaces both
	/// the request and its callback.
	/// </summary>
	static WWW www;
	static Action<bool, string> wwwCallback;

	string currentFilename = String.Empty; // needed to properly store the stuff to disk...
	string currentLanguageCode = "en";

	public class Phrase
	{
		public string phrase_id;
		public string phrase;
		public string comment;

		public bool hasChanged;

		public Phrase(string phrase_id, string phrase, string comment)
		{
			this.phrase_id = phrase_id;
			this.phrase = phrase;
			this.comment = comment;
		}

		/// <summary>
		/// Compares the three text fields but not hasChanged. It does not override object.Equals,
		/// so collections and == still use reference identity.
		/// </summary>
		public bool Equals(Phrase p)
		{
			if(p == null)
			    return false;

			return phrase == p.phrase && phrase_id == p.phrase_id && comment == p.comment;
		}
	}

	/// <summary>
	/// Downloads the master file from GetLocalization, saves it to file automatically.
	/// It will show a message if it didn't work for some reason.
	/// </summary>
	/// <param name="pFilename">PFilename.</param>
	/// <param name="pLanguageCode">PLanguageCode.</param>
	/// <param name="pCallback">PCallback.</param>
	public void GetMasterFileForLanguage( string pFilename, string pLanguageCode, Action<bool, string> pCallback )
	{
		wwwCallback = pCallback;
		// Delegates run in the order added, so the caller is notified first and the disk save runs
		// after it, writing only on success.
		wwwCallback += SaveFileToDisk;

		currentFilename = pFilename;
		currentLanguageCode = pLanguageCode;

		string url = "https://api.getlocalization.com/translatequaravel/api/translations/file/" + pFilename + "/" + pLanguageCode + "/";
		
		// get string that represents our unsafe username + passw ord
		// convert it to base64 (cause we need to give it as bytes)
		var headers = new Dictionary<string, String>();
		headers["Authorization"] = "Basic " + System.Convert.ToBase64String (System.Text.Encoding.ASCII.GetBytes (userName + ":" + password));
		
		// create the www object
		www = new WWW (url, null, headers);
	}
	
	/// <summary>
	/// Updates the master file on GetLocalization Servers. Give it the full content to store for one language,
	/// and the filename must have no language code appended. Files uploaded here will appear under "English".
	/// 
	/// Don't use this if you want to upload a translation, use UploadTranslationForLanguage,
	/// </summary>
	/// <param name="pContent">Content of master file</param>
	/// <param name="pFilename">Filename of master file (the filename that is already uploaded)</param>
	/// <param name="pCallback">Callback.</param>
	public void UpdateMasterFileForLanguage( string pContent, string pFilename, Action<bool, string> pCallback )
	{
		Debug.Log("Trying to update master file: " + pFilename + " " + pContent + "\n\nwith usrname " + userName.ToString());

		string url = "https://api.getlocalization.com/translatequaravel/api/update-master/";
		byte[] postContent = System.Text.Encoding.UTF8.GetBytes(pContent);
		
		wwwCallback = pCallback;
		
		// Basic HTTP Authentication is used. We will need to pass a custom header with our request.
		WWWForm form = new WWWForm();
		form.AddBinaryData( "file", postContent, pFilename, "text/plain" );
		
		// get all those fancy wwwform headers, but convert them to a dictionary
		var headers = form.headers;
		var headerDict = new Dictionary<string, String> ();
		
		foreach(DictionaryEntry header in headers)
		{
			headerDict.Add (header.Key.ToString (), header.Value.ToString ());
		}
		
		// add authorization header too
		headerDict.Add("Authorization", "Basic " + System.Convert.ToBase64String (System.Text.Encoding.ASCII.GetBytes (userName + ":" + password)));
		
		// it is done...now call the url with our form data plus our custom headers...GO GO GO!
		www = new WWW (url, form.data, headerDict);
	}

	/// <summary>
	/// Uploads and creates a new masterfile on GetLocalization Servers
	/// </summary>
	/// <param name="pContent">Content.</param>
	/// <param name="pFilename">Filename.</param>
	/// <param name="pCallback">Callback.</param>
	public void UploadNewMasterFile(string pContent, string pFilename, Action<bool, string> pCallback)
	{
		wwwCallback = pCallback;

		Debug.Log("Trying to upload new master file: " + pFilename + " " + pContent + "\n\nwith usrname " + userName.ToString());

		string url = "https://api.getlocalization.com/translatequaravel/api/create-master/resx/en/";

		WWWForm form = new WWWForm();
		byte[] postContent = System.Text.Encoding.UTF8.GetBytes(pContent);
		form.AddBinaryData( "file", postContent, pFilename, "text/plain" );

		// get all those fancy wwwform headers, but convert them to a dictionary
		var headers = form.headers;
		var headerDict = new Dictionary<string, String> ();
		
		foreach(DictionaryEntry header in headers)
		{
			headerDict.Add (header.Key.ToString (), header.Value.ToString ());
		}
		
		// add authorization header too
		headerDict.Add("Authorization", "Basic " + System.Convert.ToBase64String (System.Text.Encoding.ASCII.GetBytes (userName + ":" + password)));
		
		// it is done...now call the url with our form data plus our custom headers...GO GO GO!
		www = new WWW (url, form.data, headerDict);

		// Written locally right after the request starts, whatever the upload's outcome.
		// "Strings.resx" becomes "Strings_en.txt" under Resources/Languages. pos > 0 rejects names
		// with no dot or a leading dot.
		if(alwaysSaveMasterFileToDisk)
		{
			int pos = pFilename.IndexOf('.');
			if(pos > 0)
			{
				StreamWriter writer = new StreamWriter(Application.dataPath + "/Resources/Languages/" + pFilename.Substring(0, pos) + "_en.txt");
				writer.WriteLine(pContent);
				writer.Close();
			}
			else
			{
				Debug.LogError("Something wrong with filename, missing extension");
			}
		}
	}
	
	/// <summary>
	/// Download current translation for all supported languages.
	/// </summary>
	public void GetTranslationForAllSupportedLanguages( string pFilename, Action<bool, string> pCallbackWhenDone )
	{
	}

	/// <summary>
	/// Reports 1.0 when nothing is in flight, so progress displays read as finished.
	/// </summary>
	public static float GetDownloadOrUploadProgress()
	{
		if(www != null)
		{
			return www.progress;
		}

		return 1.0f;
	}

	/// <summary>
	/// Must be polled through UpdateInEditor. The error or text is copied and the request disposed
	/// before the callback runs, so the callback can start a new transfer.
	/// </summary>
	static void UpdateDownloadAndUpload()
	{
	    if(www != null && www.isDone)
	    {
	        if(www.error != null)
	        {
	            string error = www.error;
	            RemoveWWW();

	            Debug.Log("Error: " + error);

	            if(wwwCallback != null)
	            {
	                wwwCallback(false, error);
	            }
	        }
	        else
	        {
	            string result = www.text;
	            RemoveWWW();

	            if(wwwCallback != null)
	            {
	                wwwCallback(true, result);
	            }
	        }
	    }
	}

	private static void RemoveWWW()
	{
	    www.Dispose();
	    www = null;
	}

	public static void UpdateInEditor()
	{
		UpdateDownloadAndUpload();
	}


	/// <summary>
	/// Builds a resx file string from a list of phrases.
	/// 
	/// Add a comment to the XML if comment is not left empty {{ <comment>pComment</comment> }}
	/// <pComment>Resource Comment CHN</pComment>
	/// vs
	/// 
	/// Don't add if comment is empty
	/// <pComment></pComment>
	/// </summary>
	/// <returns>The resx from phraselist.</returns>
	/// <param name="pPhrases">P phrases.</param>
	public static string BuildResxFromPhraselist(List<Phrase> pPhrases)
	{
		// One data element per phrase in list order, between the XML header and the closing root.
		string resxString = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
					"<root>\n\n";

		foreach(Phrase p in pPhrases)
		{
			resxString += GetPhraseElementString(p.phrase_id, p.phrase, p.comment);
		}

		resxString += "\n</root>";

		return resxString;
	}

	void SaveFileToDisk(bool pSuccess, string pContent)
	{
		if(!pSuccess)
		{
			return;
		}

		// "Strings.resx" with language "de" becomes "Strings_de.txt". Without a dot the error is
		// logged and the name is used unchanged.
		int pos = currentFilename.IndexOf('.');
		string filename = currentFilename;
		if(pos > 0)
		{
			filename = currentFilename.Substring(0, pos) + "_" + currentLanguageCode + ".txt";
		}
		else
		{
			Debug.LogError("Error with filename");
		}

		StreamWriter writer = new StreamWriter(Application.dataPath + "/Resources/Languages/" + filename);
		writer.WriteLine(pContent);
		writer.Close();
	}
	
	static string GetPhraseElementString(string pPhraseId, string pPhrase, string pComment)
	{
		string returnValue = " <data name= \"" + SecurityElement.Escape(pPhraseId) + "\">\n" +
							 "  <value>" + SecurityElement.Escape(pPhrase) + "</value>\n";

		// Only an exact empty string omits the element. A null comment concatenates as empty and
		// emits an empty comment element.
		if(pComment != String.Empty)
		{
			returnValue += "  <comment>" + SecurityElement.Escape(pComment) + "</comment>\n";
		}

		returnValue += " </data>\n\n";
		
		return returnValue;
	}

	/// <summary>
	/// Show error for each phrase that doesn't follow naming convention etc.
	/// Log which one was wrong, and return false if so.
	/// </summary>
	public static KeyValuePair<bool, string> ArePhrasesOk(List<Phrase> pPhrases)
	{
		foreach(Phrase p in pPhrases)
		{
			// check for empty phrase ids and phrases
			if(string.IsNullOrEmpty(p.phrase_id) || !allowEmptyPhrases && string.IsNullOrEmpty(p.phrase))
			{
				return new KeyValuePair<bool, string>(false, "Empty phrase or phrase id found! Not allowed!");
			}

			if(!allowDuplicatePhraseIds)
			{
				foreach(Phrase p2 in pPhrases)
				{
					// Phrase does not overload !=, so this is reference identity. The same
					// instance listed twice is not reported as a duplicate. Every pair is checked,
					// O(n²).
					if(p != p2)
					{
						if(p.phrase_id == p2.phrase_id)
						{
							return new KeyValuePair<bool, string>(false, "Duplicate phrase_ids found! Not allowed!");
						}
					}
				}
			}
			
			// check so we have no grammar placeholders without help comments
			if(!allowPlaceHoldersWithoutComments && p.phrase.Contains("{0}"))
			{
				if(string.IsNullOrEmpty(p.comment))
				{
					return new KeyValuePair<bool, string>(false, "Phrase with placeholder without comment found! Not allowed!");
				}
			}
		}

		return new KeyValuePair<bool, string>(true, String.Empty);
	}
}
