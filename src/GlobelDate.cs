/*
 * Static game-wide state: the current score, game-over and pause flags, the mode id and the music
 * switch.
 */
using UnityEngine;

public class GlobelDate{
	
	public static int scoreInGame = 0 ;
	
	public static bool isGameOver = false ;
	
	public static bool isPause = false ;
	
	public static int gameModelid = 2 ;//游戏模式0是时间模式,1是3条命模式，2无限命模式。
	
	public static bool canPlayMusic = true ;
	
}
