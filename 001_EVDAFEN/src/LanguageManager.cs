/*
 * Lazily created singleton that forwards text lookups to Language.Get, sharing that class's
 * current language.
 */
using UnityEngine;

public class LanguageManager
{

    private static LanguageManager _instance;

    public static LanguageManager Instance
    {
        get { return _instance ?? (_instance = new LanguageManager()); }
    }

    public string GetText(string pStringID)
    {
        return Language.Get(pStringID);
    }

}
