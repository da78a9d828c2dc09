/*
 * Keeps an animated sprite stopped until its object's renderer becomes visible, plays it then, and
 * pauses it when it leaves view. The flag stops repeated Play or Pause calls.
 */
using UnityEngine;

public class PlayWhenVisible : MonoBehaviour {

    private tk2dAnimatedSprite _sprite;
    private bool _isStarted = false;

    void Awake() {
        _sprite = GetComponent<tk2dAnimatedSprite>();
        _sprite.Stop();
    }

	void OnBecameVisible() {
        if (_isStarted || _sprite == null)
            return;

        _isStarted = true;

        _sprite.Play();
    }

    void OnBecameInvisible() {
        if (!_isStarted || _sprite == null)
            return;

        _isStarted = false;

        _sprite.Pause();
    }
}
