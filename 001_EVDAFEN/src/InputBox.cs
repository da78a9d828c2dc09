/*
 * Makes an on-screen text field out of a collider and a DynamicFont. Each frame, a mouse-button-0
 * press whose raycast hits the assigned collider makes this box the single focused one, held in a
 * static field shared by all boxes. Outside the editor, that press also opens the platform touch
 * keyboard, and its text is copied in when it finishes without being cancelled. In the editor,
 * characters from Input.inputString are typed straight into the focused box. Every write goes
 * through Text, which shows either the real text or a mask of the same length.
 */
using System;
using UnityEngine;

public class InputBox : MonoBehaviour
{
	/// <summary>
	/// Only the first character is used, and an empty or null mask falls back to '*' through
	/// MaskCharacter.
	/// </summary>
	[SerializeField] private string _textMask = "*";

	[SerializeField] private bool _hideText = false;

    [SerializeField] private TouchScreenKeyboardType _keyboardType = TouchScreenKeyboardType.Default;

    [SerializeField] private DynamicFont _inputTextMesh;
    [SerializeField] private Collider    _inputCollider;

    /// <summary>
    /// Shared by every instance, so focusing one box takes focus from the others; nothing here ever
    /// sets it back to null.
    /// </summary>
    private static InputBox _focusedBox;

	private string _text;
    private TouchScreenKeyboard _keyboard;

	private char MaskCharacter
	{
		get
		{
			return string.IsNullOrEmpty(this._textMask) ? '*' : this._textMask[0];
		}
	}

    public string Text 
    { 
        get
        {
            return _text;
        }
        set
        {
            _text = value;
            if (_hideText)
            {
                // Only the display is masked; _text keeps the real characters. For example, "abc"
                // with mask "#" shows "###".
                _inputTextMesh.Text = new String(MaskCharacter, _text.Length);
            }
            else
            {
                _inputTextMesh.Text = _text;
            }
        }
    }

    private bool HasFocus { get { return _focusedBox == this; } }

    public void Focus()
    {
        _focusedBox = this;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Physics.Raycast reports the nearest collider, so another collider in front of this
            // one stops the box from taking focus.
            if (Physics.Raycast(ray, out hit, float.MaxValue) && hit.collider == _inputCollider)
            {
                Focus();
                Click(Input.mousePosition);
            }
        }

        // The keyboard is polled each frame. A cancelled keyboard keeps the old text, and clearing
        // the reference makes sure the result is applied only once.
        if (_keyboard != null && _keyboard.done)
        {
            if (!_keyboard.wasCanceled)
            {
                Text = _keyboard.text;
            }

            _keyboard = null;
        }

        if (Application.isEditor && HasFocus && !string.IsNullOrEmpty(Input.inputString))
        {
            string newText = Text;
            foreach (char c in Input.inputString)
            {
                // Character 8 is backspace; on empty text it does nothing, and each other
                // character is appended.
                if (c == 8) // Backspace
                {
                    if (!string.IsNullOrEmpty(newText))
                    {
                        newText = newText.Substring(0, newText.Length - 1);
                    }
                }
                else
                {
                    newText += c;
                }
            }
            Text = newText;
        }
    }

    private void Click(Vector2 pPos)
    {
        if (!Application.isEditor)
        {
            // The keyboard opens with the current text, and _hideText is passed as its secure flag
            // so the platform keyboard also hides what is typed.
            _keyboard = TouchScreenKeyboard.Open(Text, _keyboardType, false, false, _hideText);
        }
    }
}
