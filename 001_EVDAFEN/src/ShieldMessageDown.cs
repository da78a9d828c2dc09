/*
 * An entity that shows the localized text for a given string ID.
 */
using UnityEngine;
using EVDAFEN;

public class ShieldMessageDown : Entity
{
    [SerializeField] private DynamicFont _text;

    public void SetStringID(string stringID)
    {
        _text.Text = stringID.Localize();
    }
}
