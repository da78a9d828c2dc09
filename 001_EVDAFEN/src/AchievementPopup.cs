using UnityEngine;

/// <summary>
/// Popup for a newly reached achievement: its icon and text in front of the main camera, removed
/// again after a few seconds.
/// </summary>
public class AchievementPopup : MonoBehaviour
{
	private const float ShowSeconds = 3f;

	public static void Open(string pIconId, string pText)
	{
		GameObject popup = new GameObject("AchievementPopup");
		if (Camera.main != null)
		{
			popup.transform.parent = Camera.main.transform;
			popup.transform.localPosition = new Vector3(0f, 0f, Camera.main.nearClipPlane + 10f);
		}

		GameObject icon = new GameObject("Icon");
		icon.transform.parent = popup.transform;
		icon.transform.localPosition = Vector3.zero;
		icon.AddComponent<tk2dSprite>().SetSprite(Resources.Load<tk2dSpriteCollectionData>("SpriteCollections/Achievements"), pIconId);

		GameObject text = new GameObject("Text");
		text.transform.parent = popup.transform;
		text.transform.localPosition = new Vector3(0f, -40f, 0f);
		text.AddComponent<tk2dTextMesh>();
		text.AddComponent<SimpleText>().SetText(pText);

		popup.AddComponent<AchievementPopup>().Invoke("Close", ShowSeconds);
	}

	void Close()
	{
		Destroy(gameObject);
	}
}
