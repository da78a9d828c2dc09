/*
 * Offers removal of ads. Awake sets the title and wires Remove Ads and Play. ShowRemoveAdsScreen
 * opens the screen, optionally holding Play back for five real-time seconds, and the purchase
 * callbacks either switch the text to thanks or reopen the offer. Pressing Remove Ads cancels the
 * pending Play reveal, hides both buttons and shows a connecting message.
 */
using System;
using UnityEngine;
using EVDAFEN;

public class RemoveAdsScreen : SimpleScreen 
{
	public tk2dTextMesh Description;
	
    public enum RemoveAdsAction 
	{
        Bought,
        Cancelled,
        Failed,
        Ignored
    }
	
	public event Action EventPlay;
	
	private string _yesID;
	private string _noID;
	
	void Awake()
	{
		SetTitle("REMOVE ADS?");
		btn0.GetComponentInChildren<SimpleText>().SetStringID("REMOVE ADS");
		btn0.GetComponentInChildren<SimpleButton>().ButtonUpEvent += delegate
		{
			this.ClickedRemoveAdsButton();
		};
		btn1.GetComponentInChildren<SimpleText>().SetStringID("PLAY");
		btn1.GetComponentInChildren<SimpleButton>().ButtonUpEvent += delegate {
			if(EventPlay != null)
				EventPlay();
		};
	}
    public void ShowRemoveAdsScreen(bool pHideButton = true)
    {
		gameObject.SetActive(true);
		Hud.disablePauseMenu();
		btn0.SetActive(true);
        Description.text = Language.Get("TIRED OF ADS?\nWANT TO SUPPORT THE DEVELOPERS?");
		Description.Commit();
		Description.gameObject.SetActive(true);
		
        if (pHideButton)
        {
            this.ShowPlayButton(false);
            // The delayed call is named ShowPlayButton, matching the parameterless overload that
            // shows the button; ClickedRemoveAdsButton cancels it by the same name.
            this.InvokeRealtime("ShowPlayButton", 5);
        } 
        else 
        {
            this.ShowPlayButton();
        }
    }
	
    /// <summary>
    /// Takes no parameters so it can be called by name after the delay.
    /// </summary>
    private void ShowPlayButton()
    {
        this.ShowPlayButton(true);
    }

    private void ShowPlayButton(bool show) 
    {
        btn1.SetActive(show);
    }

    private void ClickedRemoveAdsButton() 
    {
        this.CancelInvokeRealtime("ShowPlayButton");
        this.ShowPlayButton(false);
        Description.text = "CONNECTING TO STORE".Localize();
		Description.Commit();
		btn0.SetActive(false);
    }
	
	public void OnSuccededPurchase(string pId)
	{
		if (this.gameObject == null) 
		{
            return;
        }
        
        Description.gameObject.SetActive(true);
        Description.text = "THANK YOU!".Localize();
		Description.Commit();
        btn1.gameObject.SetActive(true);
		ShowPlayButton();
	}
	
	public void OnFailedPurchase(bool pCanceled, string pId, string pMessage)
	{
		if(this.gameObject == null)
			return;
		
		// On failure or cancel the offer is shown again, with Play visible at once.
		ShowRemoveAdsScreen(false);
	}
	
	public void SetTitle(string stringID)
	{
		lblTitle.GetComponentInChildren<SimpleText>().SetStringID(stringID);
	}
	
	public void SetTitleText(string str)
	{
		lblTitle.GetComponentInChildren<SimpleText>().SetText(str);
	}
	
	public void SetYes(string stringID)
	{
		_yesID = stringID;
		btn0.GetComponentInChildren<SimpleText>().SetStringID(_yesID);
	}
	
	public void SetNo(string stringID)
	{
		_noID = stringID;
		btn1.GetComponentInChildren<SimpleText>().SetStringID(_noID);
	}
}
