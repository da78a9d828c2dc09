/*
 * On start, shows one randomly chosen hint: its sprite is looked up by name and its string ID is
 * localized into the text. Nothing changes when there are no entries.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using EVDAFEN;

public class RandomHint : MonoBehaviour
{
    [Serializable]
    public struct Entry
    {
        public string SpriteId;
        public string StringId;
    }

    [SerializeField]
    private tk2dSprite _sprite;
    [SerializeField]
    private DynamicFont _text;
    [SerializeField]
    private Entry[] _entries;
    // Use this for initialization
    void Start()
    {
        ShowRandomEntry();
    }

    public void ShowRandomEntry()
    {
        if(_entries.Length > 0)
            ShowEntry(_entries[Random.Range(0,_entries.Length)]);
    }

    void ShowEntry(Entry pEntry)
    {
        _sprite.spriteId = _sprite.GetSpriteIdByName(pEntry.SpriteId);
        _text.Text = pEntry.StringId.Localize();
    }
}
