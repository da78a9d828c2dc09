using UnityEngine;

/// <summary>
/// Component with no fields or methods of its own.
/// </summary>
public class HideIfQuaravelHidden : MonoBehaviour 
{

}
