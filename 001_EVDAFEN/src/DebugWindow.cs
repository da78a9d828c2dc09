/*
 * Shows three static text lines in a fixed box, using one instance loaded from the DebugWindow
 * prefab on the first Show. Any code can set line1 to line3, and they draw only while Visible is
 * true.
 */
using UnityEngine;
using EVDAFEN;

public class DebugWindow : MonoBehaviour
{
    public static string line1 = string.Empty;
    public static string line2 = string.Empty;
    public static string line3 = string.Empty;

    public bool Visible;
    private static DebugWindow _activePopup;

    private static DebugWindow CreateInstance()
    {
        GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/DebugWindow"));
        DebugWindow popup = obj.GetComponent<DebugWindow>();

        _activePopup = popup;

        return _activePopup;
    }
    public static void Show()
    {
        if (_activePopup == null)
        {
            _activePopup = CreateInstance();
        }
        _activePopup.Visible = true;
    }

    public static void Hide()
    {
        // Expects Show to have run first, since it uses the instance Show creates.
        _activePopup.Visible = false;
    }
    
    void OnGUI()
    {

        if (!Visible) {
            return;
        }

        string toWrite = "debug info\n" + line1 + "\n" + line2 + "\n" + line3;

        GUI.Box(new Rect(10, 400, 100, 90), toWrite);
    }
}
