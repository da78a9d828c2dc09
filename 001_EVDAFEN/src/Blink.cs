/*
 * Makes every child Renderer flash on and off every interval seconds through a self-rescheduling
 * Invoke; startVisible keeps them shown for the first interval.
 */
using UnityEngine;

public class Blink : MonoBehaviour
{
    public float interval = .5f;
    public bool startVisible = false;
    
    private bool _visible = true;
    private Renderer[] _renderers;

    void Awake() 
    {
        _renderers = GetComponentsInChildren<Renderer>();
    }

    void Start() 
    {
        if (startVisible)
        {
            Invoke("Toggle", interval);
        }
        else
        {
            // _visible starts true, so this first toggle hides the renderers immediately.
            Toggle();
        }
    }

    void Toggle()
    {
        _visible = !_visible;
        foreach (Renderer renderer in _renderers)
        {
            renderer.enabled = _visible;
        }
        
        Invoke("Toggle", interval);
    }
}
