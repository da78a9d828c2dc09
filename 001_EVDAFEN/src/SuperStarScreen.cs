/*
 * Shows the closing superstar screen, swapping in the expert-mode star sprite when expert mode is
 * on, and raises ScreenClosed when the continue button is released. onPostOnFacebook disables that
 * button for one second.
 */
using UnityEngine;
public class SuperStarScreen : MonoBehaviour {
    public GameObject star;
    public GameObject btn0;
    public GameObject btn1;
    public GameObject txt0;
    public GameObject txt1;
    public GameObject txt2;
    public GameObject txt3;
    private void Start() {
        // Restores normal time in case the previous scene left the game slowed or paused.
        Time.timeScale = 1f;
        if (UserSettings.Instance.IsExpertMode) {
            star.GetComponent<tk2dSprite>().spriteId = star.GetComponent<tk2dSprite>().GetSpriteIdByName("SuperstarExpert");
        }
        btn1.GetComponent<SimpleButton>().ButtonUpEvent += onContinue;
    }
    private void onContinue(SimpleButton source) {
        if (ScreenClosed != null) {
            ScreenClosed();
        }
    }
    private void SetEnabled() {
        SetEnabled(true);
    }
    private void SetEnabled(bool on) {
        btn1.GetComponentInChildren<SimpleButton>().enabled = on;
    }
    private void onPostOnFacebook(SimpleButton source) {
        SetEnabled(false);
        // Invoke calls the parameterless SetEnabled by name, turning the button back on after one
        // second.
        base.Invoke("SetEnabled", 1f);
    }

    public event CompleteHandler ScreenClosed;

    public delegate void CompleteHandler();
}
