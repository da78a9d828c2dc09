/*
 * Keeps one shared wait popup: the first Show instantiates it from the Resources prefab at the
 * origin, and later calls only reactivate it. HidePopup deactivates the popup without destroying
 * it, and does nothing before the first Show.
 */
using UnityEngine;

public class GenericWaitPopup : MonoBehaviour 
{
	private static GenericWaitPopup _activePopup = null;

	void Awake () 
	{
	}

	private static GenericWaitPopup CreateInstance( )
	{
		GameObject popupObject = (GameObject) Instantiate( Resources.Load( "Prefabs/UI/GenericWaitPopup" ));
		
		GenericWaitPopup popup = popupObject.GetComponent<GenericWaitPopup>();
		popup.transform.position = Vector3.zero;

		_activePopup = popup;
		
		return popup;
	}

	public static GenericWaitPopup Show( )
	{
		if ( _activePopup == null )
		{
			_activePopup = CreateInstance();
		}

		_activePopup.gameObject.SetActive( true );

		return _activePopup;
	}

	public static void HidePopup( )
	{
		if ( _activePopup == null )
		{
			return;
		}

		_activePopup.Hide();
	}

	private void Hide( )
	{
		gameObject.SetActive(false);
	}
}
