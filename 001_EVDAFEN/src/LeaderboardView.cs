/*
 * Scrollable list of leaderboard rows seen through its own camera, with normal/expert header
 * toggles. SetList reuses, creates or destroys row objects to match the given records, padding the
 * list to at least four rows. Update turns mouse drags into content movement through
 * ScrollPhysics. Drags past either end are damped, and on release the content springs back into
 * range. The header toggles raise EventDifficultyChanged for a listener to reload data. The
 * authorize button hides the view while authorization runs and reloads the controller when it is
 * granted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardView : MonoBehaviour
{
	public delegate void HandlerDelegate(bool value);

	private const float ViewHeight = 180f;

	private const float FirstEntryPosition = 54f;

	private const int VisibleEntries = 4;

	public GameObject GfxHeaderNormal;

	public GameObject GfxHeaderExpert;

	public GameObject GfxContent;

	public GameObject EntryPrefab;

	[SerializeField]
	private GameObject _loadingSpinner;

	[SerializeField]
	private GameObject _quaravelAdContainer;

	[SerializeField]
	private SimpleButton _quaravelButton;

	private List<LeaderboardEntry> _entries;

	private int _entryCount;

	private bool _expert;

	private float _inputStartY;

	private float _contentYAtMouseDown;

	private bool _isMouseDown;

	private Vector3 _contentOrigin;

	private float _headerOriginY;

	private Camera _viewCamera;

	private ScrollPhysics _scroll;

	private bool _initialied;

	private float origY;

	private bool _isUsingLargeView;

	private float lastMouseDownY;

	public event HandlerDelegate EventDifficultyChanged;

	private void Start()
	{
		_quaravelButton.ButtonUpEvent += HandleQuaravelButton;
		_viewCamera = base.transform.parent.gameObject.GetComponentInChildren<Camera>();
		FixAspect();
		Init(UserSettings.Instance.IsExpertMode);
	}

	private void HandleQuaravelButton(SimpleButton pButton)
	{
		// Stops the scroll so the list does not keep moving while the view is inactive.
		_scroll.velocity = 0f;
		base.gameObject.SetActive(false);
		GenericWaitPopup.Show();
		DarkNebulaQuaravel.Connect.Authorize().Wait(delegate(Quaravel.AuthorizationResult result)
		{
			GenericWaitPopup.HidePopup();
			base.gameObject.SetActive(true);
			// On any other result the view is only shown again, and the ad container stays as it
			// was.
			if (result == Quaravel.AuthorizationResult.Granted)
			{
				LeaderboardController leaderboardController = UnityEngine.Object.FindObjectOfType<LeaderboardController>();
				if (leaderboardController != null)
				{
					leaderboardController.SetupLeaderboard();
					leaderboardController.UpdateLeaderboard();
				}
				_quaravelAdContainer.SetActive(false);
			}
		});
	}

	public void ShowLoadScreen(bool pIsExpert, bool pShowLoadscreen = true)
	{
		// Without a load screen the list is left as it is and only the scroll is stopped; with
		// one, the rows are replaced by filler rows.
		if (!pShowLoadscreen)
		{
			_scroll.velocity = 0f;
		}
		if (pShowLoadscreen)
		{
			SetList(new List<LeaderboardEntryVO>(), pIsExpert);
		}
		_loadingSpinner.SetActive(pShowLoadscreen);
		_quaravelAdContainer.SetActive(!pShowLoadscreen && !DarkNebulaQuaravel.Connect.IsAuthorized);
	}

	private void Init(bool pExpert)
	{
		// Guarded so that repeated calls, including each SetList call, set up scroll state,
		// headers and the row list only once; pExpert counts only on the first call.
		if (!_initialied)
		{
			_initialied = true;
			_expert = pExpert;
			_scroll = new ScrollPhysics();
			_scroll.position = FirstEntryPosition;
			_contentOrigin = GfxContent.transform.localPosition;
			_contentOrigin.Scale(new Vector3(1f, 0f, 1f));
			_headerOriginY = GfxHeaderNormal.transform.localPosition.y;
			GfxHeaderNormal.GetComponent<ToggleButton>().ButtonUpEvent += HandleButtonNormalUpEvent;
			GfxHeaderExpert.GetComponent<ToggleButton>().ButtonUpEvent += HandleButtonExpertUpEvent;
			UpdateToggles();
			_entries = new List<LeaderboardEntry>();
			SetList(new List<LeaderboardEntryVO>(), _expert);
		}
	}

	private void OnDisable()
	{
	}

	private void UpdateToggles()
	{
		GfxHeaderNormal.GetComponent<ToggleButton>().SetToggle(!_expert);
		GfxHeaderExpert.GetComponent<ToggleButton>().SetToggle(_expert);
	}

	private void HandleButtonNormalUpEvent(ToggleButton source)
	{
		_expert = false;
		UpdateToggles();
		if (this.EventDifficultyChanged != null)
		{
			this.EventDifficultyChanged(_expert);
		}
	}

	private void HandleButtonExpertUpEvent(ToggleButton source)
	{
		_expert = true;
		UpdateToggles();
		if (this.EventDifficultyChanged != null)
		{
			this.EventDifficultyChanged(_expert);
		}
	}

	public void SetList(List<LeaderboardEntryVO> pEntries, bool pExpert)
	{
		Init(pExpert);
		int index = 0;
		int existingRowCount = _entries.Count;
		_entryCount = pEntries.Count;
		LeaderboardEntry leaderboardEntry;
		// Lists shorter than four are padded with default values, which grows the caller's list in
		// place; the padding relies on SetEntry's empty-row check.
		if (_entryCount < VisibleEntries)
		{
			for (int i = _entryCount; i < VisibleEntries; i++)
			{
				pEntries.Add(default(LeaderboardEntryVO));
			}
			_entryCount = pEntries.Count;
		}
		foreach (LeaderboardEntryVO entry in pEntries)
		{
			// Existing row objects are reused in order and reset first, so an old copied material
			// is freed before the new data is set.
			if (index < existingRowCount)
			{
				leaderboardEntry = _entries[index];
				leaderboardEntry.Reset();
			}
			else
			{
				GameObject rowObject = UnityEngine.Object.Instantiate(EntryPrefab) as GameObject;
				leaderboardEntry = rowObject.GetComponent<LeaderboardEntry>();
				leaderboardEntry.transform.parent = GfxContent.transform;
				_entries.Add(leaderboardEntry);
			}
			leaderboardEntry.SetEntry(entry, index);
			index++;
		}
		// Surplus rows are removed from the end backwards so RemoveAt does not shift indices still
		// to be visited; for example, 6 old rows and 4 new entries remove rows 5 and then 4.
		for (int i = existingRowCount - 1; i >= index; i--)
		{
			UnityEngine.Object.Destroy(_entries[i].gameObject);
			_entries.RemoveAt(i);
		}
		_quaravelAdContainer.SetActive(!DarkNebulaQuaravel.Connect.IsAuthorized);
	}

	public void GotoEntry(LeaderboardEntryVO pEntry)
	{
		int index = _entries.FindIndex((LeaderboardEntry e) => e.Entry.userID == pEntry.userID);
		// An empty user ID never highlights a row; it scrolls to the top even if a filler row's
		// empty ID matched.
		if (index < 0 || string.IsNullOrEmpty(pEntry.userID))
		{
			index = 0;
		}
		else
		{
			_entries[index].SetCurrentUserIndicator();
		}
		// Keeps at least four rows below the target; for example, 10 rows and a match at index 8
		// clamp to 6, giving a position of 54 + 216 = 270.
		index = Mathf.Min(index, _entries.Count - VisibleEntries);
		_scroll.position = FirstEntryPosition + index * 36f;
		_scroll.velocity = 0f;
	}

	private void FixAspect()
	{
		// The first vertical offset is cached so later calls adjust from it and not from an
		// already moved rect.
		if (origY == 0f)
		{
			origY = _viewCamera.rect.y;
		}
		float aspect = UnityEngine.GameObject.Find("Hud Camera").GetComponent<Camera>().aspect;
		float narrowAspect = 0.5970874f;
		float wideAspect = 0.666666f;
		float aspectRange = wideAspect - narrowAspect;
		// Narrowness is 0 at an aspect of 0.6667 or wider and rises as the screen gets narrower;
		// for example, an aspect of about 0.632 gives 0.5, so x = -0.035 and width = 1.045.
		float narrowness = (wideAspect - aspect) / aspectRange;
		if (narrowness < 0f)
		{
			narrowness = 0f;
		}
		float x = 0.05f - 0.17f * narrowness;
		float width = 0.9f + 0.29000008f * narrowness;
		// For a view placed in the upper part of the screen, the vertical shift goes the other
		// way.
		if (_viewCamera.rect.y > 0.25f)
		{
			narrowness *= -1f;
		}
		float y = origY + narrowness * 0.02f;
		// FixAspect runs only from Start, so SetUseLargeView takes effect only if called before
		// that.
		if (_isUsingLargeView)
		{
			y += 0.2f;
		}
		narrowAspect = 0.5625f;
		aspectRange = wideAspect - narrowAspect;
		// A second scale, running from 0.5625, sets height and extra offset; for the same 0.632
		// aspect it gives about 0.33, so the height is about 0.353.
		narrowness = (wideAspect - aspect) / aspectRange;
		if (narrowness < 0f)
		{
			narrowness = 0f;
		}
		float height = 0.37f - 0.05f * narrowness;
		y += 0.03f * narrowness;
		_viewCamera.rect = new Rect(x, y, width, height);
	}

	public void SetUseLargeView()
	{
		_isUsingLargeView = true;
	}

	private void Update()
	{
		if (_scroll == null)
		{
			return;
		}
		Ray ray = _viewCamera.ScreenPointToRay(Input.mousePosition);
		float contentY = GfxContent.transform.localPosition.y;
		if (Input.GetMouseButton(0))
		{
			if (_isMouseDown)
			{
				float dragDelta = _inputStartY - Input.mousePosition.y;
				contentY = _contentYAtMouseDown - dragDelta;
			}
			else if (collider.Raycast(ray, out RaycastHit hitInfo, 1E+08f))
			{
				_inputStartY = Input.mousePosition.y;
				_contentYAtMouseDown = GfxContent.transform.localPosition.y;
				_isMouseDown = true;
			}
		}
		else if (_isMouseDown)
		{
			// Release velocity is the pointer movement over the last frame times 10, which gives a
			// flick its momentum.
			_scroll.velocity = (Input.mousePosition.y - lastMouseDownY) * 10f;
			_isMouseDown = false;
		}
		// Valid scroll range runs from 54 to entryCount*36 - 72; for example, 10 rows give 54 to
		// 288.
		float listEnd = FirstEntryPosition + _entryCount * 36f;
		float clampedY = contentY;
		if (clampedY < FirstEntryPosition)
		{
			clampedY = FirstEntryPosition;
		}
		else if (clampedY > listEnd - ViewHeight + FirstEntryPosition)
		{
			clampedY = listEnd - ViewHeight + FirstEntryPosition;
		}
		if (_isMouseDown)
		{
			if (clampedY != contentY)
			{
				// While dragging out of range, half the overshoot is removed each frame, which
				// damps the pull.
				contentY += (clampedY - contentY) * 0.5f;
			}
			lastMouseDownY = Input.mousePosition.y;
			_scroll.position = contentY;
		}
		else
		{
			if (clampedY != contentY)
			{
				// Out of range, heavy drag plus the spring pull the content back; in range, light
				// drag lets a flick coast.
				_scroll.drag = 5f;
				_scroll.SpringToTarget(clampedY, Time.deltaTime);
			}
			else
			{
				_scroll.drag = 0.5f;
			}
			_scroll.Update(Time.deltaTime);
			contentY = _scroll.position;
		}
		Vector3 localPosition = GfxHeaderNormal.transform.localPosition;
		// Headers move down with the content only when it is pulled above the top; otherwise they
		// stay fixed.
		localPosition.y = _headerOriginY + Mathf.Min(0f, contentY - FirstEntryPosition);
		GfxHeaderNormal.transform.localPosition = localPosition;
		localPosition = GfxHeaderExpert.transform.localPosition;
		localPosition.y = _headerOriginY + Mathf.Min(0f, contentY - FirstEntryPosition);
		GfxHeaderExpert.transform.localPosition = localPosition;
		localPosition = GfxContent.transform.localPosition;
		// A slow list within 1 unit of the top snaps exactly to it, so small spring wobble does
		// not persist.
		if (!_isMouseDown && _scroll.velocity < 15f && _scroll.velocity > -15f)
		{
			float distanceFromTop = FirstEntryPosition - contentY;
			if (distanceFromTop < 1f && distanceFromTop > -1f)
			{
				contentY = FirstEntryPosition;
				_scroll.position = contentY;
			}
		}
		localPosition.y = contentY;
		GfxContent.transform.localPosition = localPosition;
	}
}
