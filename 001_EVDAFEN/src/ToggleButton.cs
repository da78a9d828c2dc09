/*
 * A two-state tk2d sprite toggle that raises ButtonUpEvent when mouse button 0 is pressed and
 * released over its own collider. It never flips its own state, so listeners call SetToggle to
 * change the value and the sprite shown. Start finds the view camera as SimpleButton does, looks
 * up the on and off sprite IDs, adds a thin box collider if none exists, localizes any child
 * SimpleText and applies the stored value.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(ToggleButton source);
    public event ButtonHandlerDelegate ButtonUpEvent;

    public Camera       viewCamera;
    public string       buttonOnSprite;
    public string       buttonOffSprite;

    /// <summary>
    /// These default to 0, so an empty sprite name leaves sprite 0 shown for that state.
    /// </summary>
    private int                 _buttonOnSpriteId;
    private int                 _buttonOffSpriteId;
    private bool _toogleValue;
    private bool                isButtonDown;
    private bool                buttonDownOnMe;
    private tk2dBaseSprite      _sprite;

    public void Start()
    {
        if(viewCamera == null)
        {
            Transform parentObject = transform;
            while(parentObject && parentObject.camera == null )
            parentObject = parentObject.parent;
            if(parentObject && parentObject.camera != null)
            viewCamera = parentObject.camera;
            if(viewCamera == null)
            {
                GameObject hudCameraObject = GameObject.Find("Hud Camera");
                if(hudCameraObject != null)
                viewCamera = hudCameraObject.camera;
            }
            if(viewCamera == null)
                viewCamera = Camera.main;
        }

        // Reading the sprite property fills _sprite, which the next lines then use directly.
        if (sprite != null)
        {
            if (buttonOnSprite.Length > 0)
                _buttonOnSpriteId = _sprite.GetSpriteIdByName(buttonOnSprite);
            if (buttonOffSprite.Length > 0)
                _buttonOffSpriteId = _sprite.GetSpriteIdByName(buttonOffSprite);
        }

        if (collider == null) 
        {
            BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
            Vector3 size = boxCollider.size;
            // Only the depth is set, to 0.2; x and y keep their created size.
            size.z = 0.2f;
            boxCollider.size = size;
        }

        SimpleText localizedText = GetComponentInChildren<SimpleText>();
        if( localizedText != null )
        {
            // Whatever text the child mesh holds at start is treated as a string ID and replaced
            // with its localized form.
            localizedText.UseCurrentTextAsStringID();
        }

        // _toogleValue is false unless SetToggle ran before Start, so the off sprite is usually
        // shown first.
        SetToggle( _toogleValue );
    }

    tk2dBaseSprite sprite
    {
        get
        {
            if (_sprite == null)
            {
                _sprite = GetComponentInChildren<tk2dBaseSprite>();
            }
            return _sprite; 
        }
    }

    public void SetToggle(bool on)
    {
        _toogleValue = on;
        // Uses the sprite property, so the child sprite is found even if SetToggle runs before
        // Start.
        sprite.spriteId = (_toogleValue) ? _buttonOnSpriteId : _buttonOffSpriteId;
    }

    void Update()
    {
        if(Input.GetMouseButton(0))
        {
            // The hit test runs only on the first held frame; after that the frame returns early
            // until the mouse goes up.
            if (isButtonDown)
                return;

            isButtonDown = true;
            Ray ray = viewCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // The test runs only against this toggle's own collider, so colliders in front of it
            // do not block the press.
            if (collider.Raycast(ray, out hit, 100000000) && hit.collider == collider) //this changed from raycast to collider.raycast because of Unity bug. Globals can no longer click the button if they're level is 0
            {
                buttonDownOnMe = true;
            }
        }
        else
        {
            // The event fires only if the press began on the toggle and is released over it;
            // dragging off cancels the click.
            if(isButtonDown && buttonDownOnMe)
            {
                Ray ray = viewCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if(collider.Raycast(ray, out hit, 100000000) && hit.collider == collider)
                {
                    if (ButtonUpEvent != null)
                        ButtonUpEvent(this);
                }
            }
            // Both flags are cleared every frame the mouse is up, ready for the next press.
            isButtonDown = false;
            buttonDownOnMe = false;
        }
    }
}
