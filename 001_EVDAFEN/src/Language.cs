/*
 * Loads a string table for one system language from a text resource and answers lookups by id
 * through a static current language. That language is created lazily: the first Get or LanguageID
 * call with nothing set uses Application.systemLanguage. SetLanguage replaces the whole table in
 * one step. Missing or empty entries come back as the id with a "?" in front, so gaps show up as
 * text rather than throwing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Language {

    static Language _current;
    
    public SystemLanguage language;
    public Hashtable table = new Hashtable();

    public Language(SystemLanguage pLanguage)
    {
        language = pLanguage;
        string texName = GetLanguageFileName(pLanguage);
        // The resource path uses the short code, so German resolves to "Languages/de".
        TextAsset strings = (TextAsset) Resources.Load("Languages/" + texName, typeof(TextAsset));
        table = DarkNebulaStringParser.Parse(strings.text);
    }

	public static void SetLanguage(SystemLanguage language) {
        _current = new Language(language);
	}
	
	public static string Get(string id) {
		if (_current == null) {
			SetLanguage(Application.systemLanguage);
		}

		string s = (string) _current.table[id];
		
		
		if (string.IsNullOrEmpty(s))
			return "?" + id;
		
		return s;
	}

    public static string Get(string id, string replacement) {
        // Every "%d" in the looked-up text is replaced, not only the first.
        return Get(id).Replace("%d", replacement);
    }

    public static string Get(string id, int replacement)
    {
        return Get(id).Replace("%d", replacement.ToString());
    }

    public static string LanguageID
    {
        get
        {
            if (_current == null)
            {
                SetLanguage(Application.systemLanguage);
            }
            return GetLanguageFileName(_current.language);
        }
    }

    private static string GetLanguageFileName(SystemLanguage pLanguage)
    {
        // Any language not listed below, such as Japanese, falls back to the English file.
        string texName = "en";
        string lang = pLanguage.ToString().ToLower();
        switch (lang)
        {
            case "spanish":
                texName = "es";
                break;
            case "italian":
                texName = "it";
                break;
            case "french":
                texName = "fr";
                break;
            case "german":
                texName = "de";
                break;
        }
        
        return texName;
    }
}
