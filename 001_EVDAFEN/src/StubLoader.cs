using UnityEngine;

/// <summary>
/// Intermediate scene used so each level loads from a near-empty scene.
/// </summary>
public class StubLoader : MonoBehaviour {

    /// <summary>
    /// Set before loading "StubLoader"; Start then loads this scene.
    /// </summary>
    public static string LevelToLoad;

    // Use this for initialization
    void Start () {
        Application.LoadLevel(LevelToLoad);
	}
}
