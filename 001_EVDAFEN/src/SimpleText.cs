/*
 * Wraps a tk2dTextMesh on the same object, setting raw or localized text and committing each
 * change so the mesh rebuilds. With the serialized flag set, Awake treats the text already in the
 * mesh as a string ID and replaces it with its localized form.
 */
using UnityEngine;
using EVDAFEN;

public class SimpleText : Entity
{
    [SerializeField] private bool _translateCurrentText;
    private void Awake( )
    {
        if( _translateCurrentText )
            this.UseCurrentTextAsStringID();
    }

    protected tk2dTextMesh _textMesh;
    /// <summary>
    /// Looked up once and cached. SetText, SetStringID and Spacing use _textMesh directly only
    /// after calling this getter first.
    /// </summary>
    protected tk2dTextMesh textMesh
    { 
        get
        {
            if( _textMesh == null )
            {
                _textMesh = GetComponent<tk2dTextMesh>();
            }
            return _textMesh;
        }
    }

    public virtual void SetText(string text)
    {
        textMesh.text = text;
        _textMesh.Commit();
    }

    public virtual void SetStringID( string stringID )
    {
        textMesh.text = stringID.Localize();
        _textMesh.Commit();
    }

    public void UseCurrentTextAsStringID()
    {
        SetStringID( textMesh.text );
    }

    public float Spacing
    {
        set
        {            
            textMesh.Spacing = value;
            _textMesh.text = _textMesh.text; //commit changes
            _textMesh.Commit();
        }
        get
        {
            return textMesh.Spacing;
        }
    }
}
