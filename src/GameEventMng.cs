/*
 * Holds static no-argument events for game start, pause and game over. The Trigger methods on the
 * single shared instance invoke whichever handlers have subscribed.
 */
using UnityEngine;

public class GameEventMng {

	GameEventMng(){}
	public static readonly GameEventMng instance = new GameEventMng() ;
	
	public delegate void GameEvent() ;
	
	public static event GameEvent GameStart ;
	
	public static event GameEvent GamePause ;
	
	public static event GameEvent GameOver ;
	
	public void TriggerGameStart()
	{
		GameStart();
	}
	
	public void TriggerGamePause()
	{
		GamePause();
	}
	
	public void TriggerGameOver()
	{
		GameOver();
	}
}
