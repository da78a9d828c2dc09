/*
 * Fades the screen in and, on the first mouse release, fades out and loads "LevelSelect" after
 * half a second.
 */
using System.Collections;

using UnityEngine;
public class YouAreGoodScreen : MonoBehaviour {
    private CameraFade fade;
    /// <summary>
    /// Set on the first click so later clicks during the fade start no second load.
    /// </summary>
    private bool _isLoadingLevel;
    private void Start() {
        fade = gameObject.AddComponent<CameraFade>();
        fade.FadeIn();
        GetComponentInChildren<SimpleText>().SetText("TEXT NEEDED HERE");
    }
    private void Update() {
        if (Input.GetMouseButtonUp(0)) {
            if (_isLoadingLevel) {
                return;
            }
            _isLoadingLevel = true;
            StartCoroutine(LoadLevel("LevelSelect"));
        }
    }
    private IEnumerator LoadLevel(string levelName) {
        fade.FadeOut();
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevel(levelName);
    }
}
