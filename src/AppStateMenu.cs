/*
 * Menu state: plays the controller's menu music when a key is set, then always asks GameManager
 * for the title music, and opens or closes the menu panel only if the UI has one.
 */
using UnityEngine;

public class AppStateMenu : State<ApplicationManager>
{
	public override void OnEnter()
	{
        string MenuBGM_Key = App.GameControl.MenuBGM_Key;
        if (!string.IsNullOrEmpty(MenuBGM_Key)) 
        {
            App.Sound.PlayBGM (MenuBGM_Key, 1.0f, SoundManager.SOUND_KIND.BGM_00);
        }
		
		Singleton<GameManager>.Instance.PlayBGM(GameManager.Bgm.Title);
		
        if (App.UI.Menu != null) 
        {
            App.UI.Menu.Open();
        }
	}

	public override void OnExit()
	{
        if (App.UI.Menu != null) 
        {
            App.UI.Menu.Close();
		}
	}
}
