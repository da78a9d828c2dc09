/*
 * Raises the static BackButtonReleased event on any frame where Escape, which Unity reports for
 * the Android back button, is released.
 */
using UnityEngine;

public class AndroidEvents : MonoBehaviour
{
    #region External events
    public delegate void HandlerDelegate();
    public static event HandlerDelegate BackButtonReleased;
    #endregion
    
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) && BackButtonReleased != null)
        {
            BackButtonReleased();
        }
    }
}
