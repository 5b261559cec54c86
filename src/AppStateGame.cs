/*
 * On entry tells the game controller that both start fades have finished, fade-out first, then
 * fade-in at once.
 */
using UnityEngine;

public class AppStateGame : State<ApplicationManager>
{
	public override void OnEnter()
	{
        App.GameControl.SendMessage("OnCompleteGameStartFadeOut");
		OnCompleteGameStartFadeIn ();
	}

	void OnCompleteGameStartFadeIn()
	{
		App.GameControl.SendMessage("OnCompleteGameStartFadeIn");
	}

	public override void OnExit()
	{
	}
}
