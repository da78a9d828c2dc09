/*
 * Level select page for the levels _firstSelectableLevel to _lastSelectableLevel. Init runs once,
 * from Awake or from the first HasLevel or SelectLevel call. It looks up each level's "Selected"
 * child marker and its star under "Stars", hides markers above the player's highest selectable
 * level, and shows each earned star for the current mode. SelectLevel then lights one marker
 * through LevelSelectGfx.SetState, and the Animate and Snap methods slide the page sideways by 400
 * units from its starting position.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaravel;
using BoosterType = Booster.BoosterType;



public class LevelCircle : MonoBehaviour
{
	[SerializeField]private int _firstSelectableLevel = 0;
    [SerializeField]private int _lastSelectableLevel;

	public int selectedLevel = -1;

	private Dictionary<int, LevelSelectGfx> selected = new Dictionary<int, LevelSelectGfx>();

	public GameObject levelMap;

	private bool _inited = false;
	private int maxLevel;


	void Awake()
	{
		Init();


	}




	private Vector3 originalPosition;
	
	private void Init()
	{
		// Guards the one-time setup, since HasLevel and SelectLevel call Init and may run before
		// Awake.
		if (_inited)
		{
			return;
		}

		_inited = true;

		originalPosition = transform.position;

		selected.Clear();
		selectedLevel = UserSettings.Instance.GetLastSelectedLevel(UserSettings.Instance.IsExpertMode);

		Transform parContainer = transform.FindChild("Stars");
		
		// Runs one past the last level, because the child Selected{last+1} is an extra marker that
		// SelectLevel shows or hides on its own.
		for (int i = _firstSelectableLevel; i <= _lastSelectableLevel + 1; i++)
		{
            
            bool isLockedGate = ContentGatingManager.Instance.IsLevelGated(i) && !ContentGatingManager.Instance.IsGateUnlocked(i);

			LevelSelectGfx selectGfx = transform.FindChild("Selected" + i).GetComponent<LevelSelectGfx>();
			selected.Add(i, selectGfx);

			if (selectGfx != null)
			{
				selectGfx.IsLockedGate = isLockedGate;
				selectGfx.SetState(false);

				if (i > UserProgress.Instance.GetMaxSelectableLevel(UserSettings.Instance.IsExpertMode))
				{
					selectGfx.gameObject.SetActive(false);
				}
			}

			Transform star = parContainer.FindChild("Star" + i);

			if (star != null)
			{
				int starValue = UserProgress.Instance.GetLevelStar(i, UserSettings.Instance.IsExpertMode);

				tk2dBaseSprite starSprite = star.gameObject.GetComponent<tk2dBaseSprite>();

				// A locked gate shows the lock sprite, and a star value of 0 removes the star
				// object; otherwise the star takes a frame such as "Skillstars/1" or
				// "SkillstarsExpert/2".
				if (isLockedGate)
				{
					if (starSprite != null)
					{
						starSprite.spriteId = starSprite.GetSpriteIdByName("level_lock");
					}
				}
				else if (starValue == 0)
				{
					Destroy(star.gameObject);
				}
				else
				{
					string prefix = "Skillstars";

					if (UserSettings.Instance.IsExpertMode)
					{
						prefix += "Expert";
					}

					switch (starValue)
					{
                        case UserProgress.StarBronze:
                            prefix += "/0";
						break;

						case UserProgress.StarSilver:
							prefix += "/1";
						break;

						case UserProgress.StarGold:
							prefix += "/2";
						break;
					}

					if (starSprite != null)
					{
						starSprite.spriteId = starSprite.GetSpriteIdByName(prefix);
					}
				}
			}
		}
	}

	public void SnapOut()
	{
		transform.position = originalPosition + new Vector3(animationDistance, 0);
	}

	public void SnapIn()
	{
		transform.position = originalPosition;
	}

	float animationStart;
	float animationDistance = 400;
    public AnimationCurve InCurve;
    Vector3 animationStartPosition;
    float animationDirection;

	/// <summary>
	/// Starts 400 units to the left of the resting position when pFromLeft is true, else 400 to the
	/// right, and Update slides the page back by the curve's value times 400.
	/// </summary>
	public void AnimateIn(bool pFromLeft)
	{

	    animationStart = Time.realtimeSinceStartup;
		animationDirection = pFromLeft ? 1f : -1f;
		animationStartPosition = originalPosition + new Vector3(animationDistance * (pFromLeft ? -1 : 1), 0);

    }

	/// <summary>
	/// Slides away from the resting position, to the right when pFromLeft is true and to the left
	/// otherwise.
	/// </summary>
	public void AnimateOut(bool pFromLeft)
	{
		animationStart = Time.realtimeSinceStartup;
		animationDirection = pFromLeft ? 1f : -1f;
		animationStartPosition = originalPosition;
	}


	void Update()
	{

		// A direction of 0 means no slide is running.
		if (animationDirection == 0)
		{
			return;
		}

		// Elapsed real time times 4, so a slide lasts a quarter of a second; real time keeps it
		// moving while Time.timeScale is 0.
		float animationDuration = (Time.realtimeSinceStartup - animationStart) * 4f;
		float inValue = InCurve.Evaluate(animationDuration);

		transform.position = animationStartPosition + new Vector3(inValue * animationDistance * animationDirection, 0, 0);

		if (animationDuration >= 1)
		{
			animationDirection = 0;
		}
	}


	int Clamp(int v, int min, int max)
	{
		if (v < min)
		{
			return min;
		}

		if (v > max)
		{
			return max;
		}

		return v;
	}

	public bool HasLevel(int pLevel)
	{
		Init();

		return selected.ContainsKey(pLevel);
	}

	public bool HasSelectedLevel
	{
		get
		{
			return selectedLevel != -1;
		}
	}
	
	public void UnselectLevel()
	{
		SelectLevel(-1);
	}

	public void SelectLevel(int pLevel)
	{
		Init();

		// For pLevel 23, or for 11 when it is held, the stars and level markers are hidden and
		// only the extra marker shows, while selectedLevel still takes the level.
		if (HasLevel(pLevel) && pLevel == 11 || pLevel == 23)
		{
			Transform pars = transform.FindChild("Stars");
			pars.gameObject.SetActive(false);

			for(int i = _firstSelectableLevel; i <= _lastSelectableLevel; i++)
			{
				selected[i].gameObject.SetActive(false);
			}
			
			selected[_lastSelectableLevel + 1].gameObject.SetActive(true);
			selectedLevel = pLevel;
		}
		else
		{

			// Otherwise the previous marker is switched off and the new one on; -1, or a level
			// that is not held, only clears the old marker.
			if (HasLevel(selectedLevel))
			{
				selected[selectedLevel].SetState(false);
			}

			selectedLevel = pLevel;

			if (HasLevel(selectedLevel))
			{
				selected[selectedLevel].SetState(true);
				selected[_lastSelectableLevel + 1].gameObject.SetActive(false);
			}
		}
	}



}


public class LevelSelectGfx : MonoBehaviour
{
    public bool IsLockedGate { get; set; }

	tk2dSprite _sprite;
	
	public void SetState(bool on)
	{
		if(_sprite == null)
		{
			_sprite = GetComponent<tk2dSprite>();
		}

		// The level is the first run of digits in this object's name, so "Selected7" gives "7".
		Regex regex = new Regex("(\\d+)");
		var match = regex.Match(name);
		var level = match.Value;

		if (on)
		{
			SetSpriteOn(level);
			_sprite.color = IsLockedGate ? Color.green : Color.white;
		}
		else
		{
			_sprite.spriteId = _sprite.GetSpriteIdByName("unlocked_" + level);
			_sprite.color = Color.white;
		}
	}

	private void SetSpriteOn(string level)
	{
		// One-digit levels are zero-padded, so 7 gives "Select07".
		if (level.Length == 1)
		{
			_sprite.spriteId = _sprite.GetSpriteIdByName("Select0" + level);
		}
		else
		{
			_sprite.spriteId = _sprite.GetSpriteIdByName("Select" + level);
		}

		// Of the "Select" and "select_" sprite ids, the larger one is kept.
		if (_sprite.spriteId < _sprite.GetSpriteIdByName("select_" + level))
		{
			_sprite.spriteId = _sprite.GetSpriteIdByName("select_" + level);
		}
	}
}
