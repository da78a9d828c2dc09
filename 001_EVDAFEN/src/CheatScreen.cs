using UnityEngine;

/// <summary>
/// Debug cheat screen of the main menu. The menu only holds a reference to it and never opens it.
/// </summary>
public class CheatScreen : MonoBehaviour
{
}
