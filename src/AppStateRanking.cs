/*
 * Ranking state: opens the ranking panel, then sends the game controller
 * OnRequestCreateMyHighScore.
 */
using UnityEngine;

public class AppStateRanking : State<ApplicationManager>
{
	public override void OnEnter()
	{
		App.UI.Ranking.Open();
		App.GameControl.SendMessage("OnRequestCreateMyHighScore");
	}

	public override void OnExit()
	{
		App.UI.Ranking.Close();
	}
}
