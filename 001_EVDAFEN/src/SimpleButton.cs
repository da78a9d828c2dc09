/*
 * A tk2d sprite button driven each frame by mouse button 0 through a raycast from its view camera.
 * A press that starts on the collider switches to the down sprite, plays a sound and raises
 * ButtonDownEvent once. It then takes the pressed path on every later frame that the mouse stays
 * held over it, and releasing over the collider raises ButtonUpEvent. Start must run before
 * Update, because it resolves the camera, the sprite IDs and the collider that Update uses.
 */
using UnityEngine;

public class SimpleButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(SimpleButton source);

    public event ButtonHandlerDelegate ButtonPressedEvent;
    public event ButtonHandlerDelegate ButtonAutoFireEvent;
    public event ButtonHandlerDelegate ButtonDownEvent;
    public event ButtonHandlerDelegate ButtonUpEvent;

    public Camera       viewCamera;
    public AudioClip    buttonDownSound;
    public AudioClip    buttonUpSound;
    public AudioClip    buttonPressedSound;
    public GameObject   targetObject;
    public string       buttonDownSprite = "button_down";
    public string       buttonUpSprite = "button_up";
    public string       buttonPressedSprite = "button_up";
    public string       messageName = string.Empty;

    /// <summary>
    /// Shared by all buttons, so sounds rotate through the names "button0" to "button4" and up to
    /// five clicks can overlap.
    /// </summary>
    private static int          audioIndex = 0;
    /// <summary>
    /// -1 means no sprite of that name was looked up, and the matching sprite swap is skipped.
    /// </summary>
    private int                 buttonDownSpriteId = -1;
    private int                 buttonUpSpriteId = -1;
    private int                 buttonPressedSpriteId = -1;
    private tk2dBaseSprite      sprite;
    private bool                isButtonDown;

    /// <summary>
    /// Set only when a press began on this collider; it gates both the pressed path and the up
    /// event.
    /// </summary>
    private bool _buttonHasFocus;

    public virtual void Start()
    {
        // The camera is the nearest ancestor with a camera, then the object named "Hud Camera",
        // then Camera.main.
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

        sprite = GetComponent<tk2dBaseSprite>();
        if(sprite)
        {
            // An empty name leaves the ID at -1, so that state never changes the sprite.
            if(buttonDownSprite.Length > 0)
                buttonDownSpriteId = sprite.GetSpriteIdByName(buttonDownSprite);
            if(buttonUpSprite.Length > 0)
                buttonUpSpriteId = sprite.GetSpriteIdByName(buttonUpSprite);
            if(buttonPressedSprite.Length > 0)
                buttonPressedSpriteId = sprite.GetSpriteIdByName(buttonPressedSprite);
        }

	    // With no collider present, a BoxCollider is added and its created size is grown by 7
	    // units on each axis, so the hit area is larger.
	    if (collider == null) 
	    {
		    BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		    Vector3 size = boxCollider.size;
		    size += Vector3.one * 7f;
		    boxCollider.size = size;
	    }
    }

    public string Text
    {
        get
        {
            // Looks up the first DynamicFont in the children on every access. With none, the
            // getter returns an empty string and the setter does nothing.
            DynamicFont vTextField = gameObject.GetComponentInChildren<DynamicFont>();
            if (vTextField != null)
            {
                return vTextField.Text;
            }
            return string.Empty;
        }
        set
        {   
            DynamicFont vTextField = gameObject.GetComponentInChildren<DynamicFont>();
            if (vTextField != null)
            {
                vTextField.Text = value;
            }
        }
    }

    private void PlaySound(AudioClip source)
    {
        if(source)
        {
            EVDAFEN.Audio.Play("button" + audioIndex, source);
            // Wraps after five names; for example, index 4 goes back to 0.
            audioIndex = (audioIndex + 1) % 5;
        }
    }

    private void Update()
    {
        if(Input.GetMouseButton(0))
        {
            Ray ray = viewCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Only the nearest hit counts, so a collider in front of the button blocks both the
            // down and the pressed paths.
            if(Physics.Raycast(ray, out hit, 100000000))
            {
                if(hit.collider == collider)
                {
                    // The button goes down only on the frame the mouse goes down; dragging onto it
                    // while already held does nothing.
                    if(!isButtonDown)
                    {
                        if(Input.GetMouseButtonDown(0))
                        {
                            _buttonHasFocus = true;
                            isButtonDown = true;
                            OnButtonDown();
                        }
                    }
                    else if (_buttonHasFocus)
                    {
                        // This runs on every frame after the down frame while the mouse is held
                        // over the button, so the sound, SendMessage and both events repeat each
                        // frame.
                        OnButtonPressed();
                    }
                }
            }
            else
            {
                // A ray that hits nothing restores the up sprite; a ray that hits another collider
                // leaves the sprite as it is.
                SetNormalSprite();
            }
        }
        else
        {
            if(isButtonDown && _buttonHasFocus)
            {
                Ray ray = viewCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // On release, the ray is tested only against this button's own collider, so
                // colliders in front of it cannot stop the up event.
                if(collider.Raycast(ray, out hit, 100000000)) //this changed from raycast to collider.raycast because of Unity bug. Globals can no longer click the button if they're level is 0
                {
                    if(hit.collider == collider)
                        OnButtonUp();
                }
                else
                {
                    SetNormalSprite();
                }
                _buttonHasFocus = false;
            }
            // Cleared on every frame the mouse is up, whether or not the press began here.
            isButtonDown = false;
        }
    }

    public virtual void OnButtonDown()
    {
        PlaySound(buttonDownSound);
        if(buttonDownSpriteId != -1)
            sprite.spriteId = buttonDownSpriteId;
        if(ButtonDownEvent != null)
            ButtonDownEvent(this);
    }

    private void OnButtonPressed()
    {
        // The auto-fire event is raised before the sound, the sprite change and
        // ButtonPressedEvent, on each pressed frame.
        if (ButtonAutoFireEvent != null)
            ButtonAutoFireEvent(this);

        PlaySound(buttonPressedSound);
        if(buttonPressedSpriteId != -1)
            sprite.spriteId = buttonPressedSpriteId;
		// The message is sent by name to targetObject on every pressed frame, not once per click.
		if(targetObject)
		    targetObject.SendMessage(messageName);
        if (ButtonPressedEvent != null)
            ButtonPressedEvent(this);
    }

    public virtual void OnButtonUp()
    {
        PlaySound(buttonUpSound);
        if(buttonUpSpriteId != -1)
            sprite.spriteId = buttonUpSpriteId;
        if(ButtonUpEvent != null)
            ButtonUpEvent(this);
    }

    private void SetNormalSprite()
    {
        if(buttonUpSpriteId != -1)
            sprite.spriteId = buttonUpSpriteId;
    }
}
