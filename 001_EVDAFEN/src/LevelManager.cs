/*
 * Holds the scene names read from the buildsettings JSON text asset in Resources and maps a level
 * number to a scene in that list. SaveScenesFile writes the list back under the project's
 * Resources folder as a JSON object with a Scenes array, the shape that LoadScenes reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EVDAFEN.JSON;
using UnityEngine;

public class LevelManager
{
    public static LevelManager Current = new LevelManager();
    bool IsLoaded;
    public List<string> Scenes = new List<string>();

    public string GetSceneName(int intLevel)
    {
        // Example: if user settings give "level1-4" and it is not in the list, "level1b-4" is
        // tried. If that is missing too, the original "level1-4" is returned anyway.
        var stringLevel = UserSettings.Instance.GetSceneName(intLevel);
        var backupLevel = stringLevel;
        // With an empty list, such as before LoadScenes has run, every name falls through to the
        // original.
        if (!Scenes.Contains(stringLevel))
        {
            Debug.Log("Level not found " + stringLevel);
            stringLevel = stringLevel.Replace("level1-", "level1b-");
        }

        if (!Scenes.Contains(stringLevel))
        {
            Debug.Log("Level not found " + stringLevel);
            stringLevel = backupLevel;
            return stringLevel;
        }

        return stringLevel;
    }

    public void LoadScenes()
    {
        if (IsLoaded)
            return;
        // The manager is marked loaded before reading, so a missing or unreadable asset is not
        // tried again on later calls.
        IsLoaded = true;

        var js = Resources.Load("buildsettings") as TextAsset; // we broke the build integration so, do this  

        if (js == null)
            return;

        var build = string.Empty;
        try
        {
            build = js.text;
        }
        catch(Exception)
        {
        }

        if(string.IsNullOrEmpty(build))
        {
            Debug.LogWarning("Nothing to load, verify buildsettings.txt");
            return;
        }

        var key = "Scenes";

        // parse the JSON
        JValue json = JValue.Parse(build, JValue.ParseOptions.Default);
        var dictionary = json.AsDictionary;
        if(dictionary != null && dictionary.ContainsKey(key))
        {
            // The list is replaced only when the JSON has a Scenes key; if that key's value is
            // null, the list is left empty.
            Scenes = new List<string>();

            if(dictionary[key] != null)
            {
                var arr = dictionary[key].AsStringArray;
                foreach(var a in arr )
                {
                    Scenes.Add(a);
                }
            }
        }
    }

    public void SaveScenesFile()
    {
        // write the JSON
        JValue json = JValue.CreateObject();
        JValue jsonArray = JValue.CreateArray();
        foreach (var s in Scenes)
        {
            jsonArray.Add(s);
        }
        json.Add("Scenes", jsonArray);

        var text = json.Format(JValue.FormatMode.Verbose);
        File.WriteAllText(Path.Combine(Path.Combine(Application.dataPath, "Resources"), "buildsettings.txt"), text);
    }

    List<object> toListObject(List<string> listString)
    {
        var newList = new List<object>();
        foreach (var item in listString)
        {
            newList.Add(item);
        }

        return newList;
    }
}
