/*
 * A button that shows the active avatar's icon. When released, it stores the current scene as the
 * shop's return scene, fades out if a CameraFade exists, and loads the AvatarShop scene half a
 * second later.
 */
using System.Collections;
using UnityEngine;

public class AvatarSimpleButton : SimpleButton
{ 
	private CameraFade fade;
	
	[SerializeField]
	private tk2dSprite _avatar;
	
	public override void Start()
	{
		fade = FindObjectOfType<CameraFade>();
		base.Start();
        _avatar.SetSprite(AvatarManager.Instance.ActiveAvatar.SpriteCollection, AvatarManager.Instance.ActiveAvatar.IconID);
	}
	
	public override void OnButtonUp()
	{  
        AvatarShopScreen.PreviousScene = Application.loadedLevelName;
        StartCoroutine(LoadAvatarShop());
        
		base.OnButtonUp();
	}
    IEnumerator LoadAvatarShop()
    {
		fade = FindObjectOfType<CameraFade>();
		if (fade != null)
        {
            fade.FadeOut();
            yield return new WaitForSeconds(0.5f);
        }
		
        Application.LoadLevel("AvatarShop");
    }
}
