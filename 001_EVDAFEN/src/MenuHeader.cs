/*
 * Shows a menu header in one of two layouts: a single localized title, or a title with a subtitle.
 * The subtitle can be set from a string ID or from a level number through
 * LoadLevelScreen.GetLevelName.
 */
using UnityEngine;
using EVDAFEN;

public class MenuHeader : MonoBehaviour
{

	[SerializeField]
	private DynamicFont _titleSingle;

	[SerializeField]
	private DynamicFont _title;
	
	[SerializeField]
	private DynamicFont _subtitle;
	
	public SimpleButton BackButton;
	
	void Start()
	{
		// Hides both parts of the subtitle layout, so a SetTitleID(..., true) made before Start
		// runs is undone.
		_subtitle.gameObject.SetActive(false);
		_title.gameObject.SetActive(false);
	}
	
	public void SetTitleID(string pTitleStringID, bool pShowSubtitle = false)
	{
		// The subtitle layout hides the single title; the other layout shows it alone.
		if (pShowSubtitle) {
			_subtitle.gameObject.SetActive(true);
			_title.gameObject.SetActive(true);
			_titleSingle.gameObject.SetActive(false);
			_title.Text = pTitleStringID.Localize();
		} else {
			_subtitle.gameObject.SetActive(false);
			_title.gameObject.SetActive(false);
			_titleSingle.gameObject.SetActive(true);
			_titleSingle.Text = pTitleStringID.Localize();
		}
	}
	
	public void UpdateCurrentLevel()
	{
		// Reads the static level that LoadLevelScreen will load next.
		_subtitle.Text = LoadLevelScreen.GetLevelName(LoadLevelScreen.LevelToLoad);
	}
	
	public void SetLevel(int pLevel)
	{
		_subtitle.Text = LoadLevelScreen.GetLevelName(pLevel);
	}
	
	public void SetSubTitleID(string pStringID)
	{
		_subtitle.Text =  pStringID.Localize();
	}
}
