/*
 * Test screen with two buttons, one loading the main menu and one the IAP shop, each after 0.5
 * seconds.
 */
using UnityEngine;
public class TestIAPScreen : MonoBehaviour
{
    [SerializeField]
    private SimpleButton _backbutton;
    [SerializeField]
    private SimpleButton _shopButton;
    
    void Start()
    {
        _backbutton.ButtonUpEvent += source => { World.LoadLevel("MainMenu", 0.5f); };
        _shopButton.ButtonUpEvent += source => { World.LoadLevel("IAPShop", 0.5f);  };
    }
}
