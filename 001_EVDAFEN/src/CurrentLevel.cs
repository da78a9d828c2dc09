/*
 * When the object starts, writes the name of the level queued on the load screen into a text mesh.
 */
using EVDAFEN;
using EVDAFEN.JSON;
using UnityEngine;

public class CurrentLevel : MonoBehaviour 
{
    [SerializeField]
    private tk2dTextMesh _levelText;

    void Start()
    {
        _levelText.text = LoadLevelScreen.GetLevelName(LoadLevelScreen.LevelToLoad); 
    }
}
