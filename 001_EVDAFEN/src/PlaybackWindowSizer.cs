/*
 * Empty component marked to run in the editor; it has no behaviour.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlaybackWindowSizer : MonoBehaviour {
}
