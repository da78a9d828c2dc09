/*
 * Builds and fills one leaderboard row, and converts leaderboard entry records to and from
 * strings, JSON values and backend entries. SetEntry is called with a record and a list index. It
 * places the row, picks striped or filler styling and fills the texts and star sprite. The profile
 * image comes either from the record at once or, through polling in Update, from the backend
 * entry's avatar once it arrives. Reset must run before a row is reused, so that a per-row
 * material copy is destroyed and the default material is restored. The static converters write
 * every field as a string, and the parse calls throw on missing keys or unparsable text.
 */
using System;
using System.Collections.Generic;
using EVDAFEN.JSON;
using Quaravel;
using UnityEngine;

public class LeaderboardEntry : MonoBehaviour
{
	public GameObject GfxStar;

	public LeaderboardEntryVO Entry;

	[SerializeField]
	private tk2dSprite _background;

	[SerializeField]
	private DynamicFont _timeText;

	[SerializeField]
	private SysFontText _nameText;

	[SerializeField]
	private DynamicFont _positionText;

	[SerializeField]
	private DynamicFont _userIDText;

	[SerializeField]
	private Transform _profileImage;

	[SerializeField]
	private Material _defaultMaterial;

	[SerializeField]
	private Color _currentPlayerColor;

	private bool _haveProfileImage;

	public void SetEntry(LeaderboardEntryVO pEntry, int pListposition)
	{
		Entry = pEntry;
		// Rows are 36 units apart, starting 18 below the content origin; for example, index 2
		// gives y = -18 - 72 = -90.
		base.transform.localPosition = new Vector3(0f, -18f + pListposition * -36f, 0f);
		if (pListposition % 2 == 0)
		{
			_background.spriteId = _background.GetSpriteIdByName("LeaderboardEven");
		}
		else
		{
			_background.spriteId = _background.GetSpriteIdByName("LeaderboardOdd");
		}
		// True means the row has data; a zero time with no name and no user ID
		// marks a filler row that shows only its striped background.
		bool hasData = true;
		if (pEntry.time <= 0f && string.IsNullOrEmpty(pEntry.name) && string.IsNullOrEmpty(pEntry.userID))
		{
			hasData = false;
		}
		_userIDText.gameObject.SetActive(hasData);
		_nameText.gameObject.SetActive(hasData);
		_profileImage.gameObject.SetActive(hasData);
		_positionText.gameObject.SetActive(hasData);
		_timeText.gameObject.SetActive(hasData);
		GfxStar.renderer.enabled = hasData;
		if (!hasData)
		{
			return;
		}
		// The placeholder is written back into the record itself, not only into the label.
		if (string.IsNullOrEmpty(pEntry.name))
		{
			pEntry.name = "DUMMY NAME";
		}
		// Ranks and user IDs are shown only when the backend connection is authorized; otherwise
		// the position label is blanked.
		if (DarkNebulaQuaravel.Connect.IsAuthorized)
		{
			_userIDText.gameObject.SetActive(true);
			_positionText.Text = pEntry.position + ".";
		}
		else
		{
			_positionText.Text = string.Empty;
			_userIDText.gameObject.SetActive(false);
		}
		_nameText.Text = pEntry.name;
		_timeText.Text = LevelCompleteSection.ToTimeString(pEntry.time);
		if (pEntry.expert)
		{
			GfxStar.GetComponentInChildren<tk2dSprite>().spriteId = GfxStar.GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("SkillstarsExpert/" + pEntry.star);
		}
		else
		{
			GfxStar.GetComponentInChildren<tk2dSprite>().spriteId = GfxStar.GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("Skillstars/" + pEntry.star);
		}
		// A negative star, as set for total-time entries, hides the star after its sprite has been
		// chosen.
		if (pEntry.star < 0)
		{
			GfxStar.renderer.enabled = false;
		}
		if (pEntry.userID != null)
		{
			_userIDText.Text = pEntry.userID;
		}
		if (pEntry.profileImage != null)
		{
			SetProfileImage(pEntry.profileImage);
		}
		else
		{
			_haveProfileImage = false;
		}
	}

	public void SetCurrentUserIndicator()
	{
		_background.color = _currentPlayerColor;
	}

	private void Update()
	{
		// Polls every frame until the backend entry's avatar becomes non-null, then applies it
		// once; _haveProfileImage stops further polling.
		if (!_haveProfileImage && Entry.quaravelEntry != null && Entry.quaravelEntry.User.Avatar != null)
		{
			SetProfileImage(Entry.quaravelEntry.User.Avatar);
		}
	}

	private void SetProfileImage(Texture2D pProfileImage)
	{
		if (pProfileImage != null)
		{
			_haveProfileImage = true;
			// Gives this row its own material copy so that setting the texture does not change
			// other rows sharing the original material.
			_profileImage.renderer.material = new Material(_profileImage.renderer.material);
			_profileImage.renderer.material.mainTexture = pProfileImage;
		}
		else
		{
			_profileImage.renderer.material = _defaultMaterial;
		}
	}

	public void Reset()
	{
		// Only a copied material is destroyed, since the default material is shared and must
		// survive.
		if (_haveProfileImage)
		{
			Destroy(_profileImage.renderer.material);
		}
		_haveProfileImage = false;
		_profileImage.renderer.material = _defaultMaterial;
		if (_background != null)
		{
			_background.color = Color.white;
		}
	}

	public static LeaderboardEntryVO Deserialize(Dictionary<string, object> data)
	{
		LeaderboardEntryVO leaderboardEntryVO = new LeaderboardEntryVO();
		// Each field is read as a string and parsed; a missing key throws, and so do a failed cast
		// or unparsable text.
		leaderboardEntryVO.date = DateTime.Parse((string)data["date"]);
		leaderboardEntryVO.name = (string)data["name"];
		leaderboardEntryVO.time = float.Parse((string)data["time"]);
		leaderboardEntryVO.star = int.Parse((string)data["star"]);
		leaderboardEntryVO.expert = bool.Parse((string)data["expert"]);
		return leaderboardEntryVO;
	}

	public static LeaderboardEntryVO GetEntryFromJValue(JValue pJValueEntry)
	{
		LeaderboardEntryVO leaderboardEntryVO = new LeaderboardEntryVO();
		leaderboardEntryVO.date = DateTime.Parse(pJValueEntry["date"].StringValue);
		leaderboardEntryVO.name = pJValueEntry["name"].StringValue;
		leaderboardEntryVO.time = float.Parse(pJValueEntry["time"].StringValue);
		leaderboardEntryVO.star = int.Parse(pJValueEntry["star"].StringValue);
		leaderboardEntryVO.expert = bool.Parse(pJValueEntry["expert"].StringValue);
		return leaderboardEntryVO;
	}

	public static JValue GetJValueFromEntry(LeaderboardEntryVO pEntry)
	{
		JValue jValue = new JValue();
		// Mirrors GetEntryFromJValue: all values are stored as strings so the parser above can
		// read them back.
		jValue.Add("date", pEntry.date.ToString());
		jValue.Add("name", pEntry.name);
		jValue.Add("time", pEntry.time.ToString());
		jValue.Add("star", pEntry.star.ToString());
		jValue.Add("expert", pEntry.expert.ToString());
		return jValue;
	}

	public static Dictionary<string, object> Serialize(LeaderboardEntryVO e)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary["date"] = e.date.ToString();
		dictionary["name"] = e.name;
		dictionary["time"] = e.time.ToString();
		dictionary["star"] = e.star.ToString();
		dictionary["expert"] = e.expert.ToString();
		return dictionary;
	}

	public static int GetLevelFromLeaderboardEntry(Quaravel.LeaderboardEntry pEntry)
	{
		// Any ID containing "total" maps to level 0, which callers treat as the total-time board.
		if (pEntry.LeaderboardId.Contains("total"))
		{
			return 0;
		}
		string[] parts = pEntry.LeaderboardId.Split('/');
		// Takes the first run of digits in the segment before the first '/'; if there are none,
		// Value is empty and int.Parse throws.
		string digits = System.Text.RegularExpressions.Regex.Match(parts[0], "\\d+").Value;
		return int.Parse(digits);
	}

	private static bool IsExpertLeaderboardEntry(Quaravel.LeaderboardEntry pEntry)
	{
		return pEntry.LeaderboardId.Contains("hard");
	}

	public static LeaderboardEntryVO GetTotalTimeEntryForLocalUser(bool pExpert)
	{
		LeaderboardEntryVO leaderboardEntryVO = new LeaderboardEntryVO();
		leaderboardEntryVO.name = UserSettings.Instance.GetUserName();
		leaderboardEntryVO.time = UserProgress.Instance.GetTotalTime(pExpert);
		// Star -1 makes SetEntry hide the star icon for the total-time row.
		leaderboardEntryVO.star = -1;
		leaderboardEntryVO.expert = pExpert;
		return leaderboardEntryVO;
	}

	public static LeaderboardEntryVO GetEntryFromGlobalEntry(Quaravel.LeaderboardEntry pEntry)
	{
		bool isExpert = IsExpertLeaderboardEntry(pEntry);
		LeaderboardEntryVO leaderboardEntryVO = new LeaderboardEntryVO();
		leaderboardEntryVO.level = GetLevelFromLeaderboardEntry(pEntry);
		leaderboardEntryVO.name = pEntry.User.Nickname;
		// The backend score is scaled down by 100000; for example, a score of 4250000 becomes a
		// time of 42.5.
		leaderboardEntryVO.time = pEntry.Score / 100000f;
		leaderboardEntryVO.expert = isExpert;
		leaderboardEntryVO.profileImage = pEntry.User.Avatar;
		leaderboardEntryVO.position = pEntry.Rank;
		leaderboardEntryVO.userID = pEntry.User.UserId;
		leaderboardEntryVO.quaravelEntry = pEntry;
		// Level 0 is the total-time board, which has no star rating, so -1 is used to hide the
		// icon.
		if (leaderboardEntryVO.level == 0)
		{
			leaderboardEntryVO.star = -1;
		}
		else
		{
			leaderboardEntryVO.star = (int)LevelCompleteScreen.GetStarValue(leaderboardEntryVO.time, leaderboardEntryVO.level, isExpert);
		}
		return leaderboardEntryVO;
	}

	private static void PrintEntry(LeaderboardEntryVO entry)
	{
		Debug.Log("Entry: \n Name: " + entry.name + "\ntime" + entry.time + "\nstar" + entry.star + "\nexpert" + entry.expert + "\nuserid" + entry.userID);
	}
}
