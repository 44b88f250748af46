/*
 * Plays the game end to end from xUnit tests. Each test gets a freshly built scene and drives it
 * with text commands through Program.Run or Program.Main. It then checks the console output, the
 * scene objects, the GlobelDate statics and PlayerPrefs. Helpers build on each other: Run sends
 * commands, Until steps frames through Run, and StartRound and Tap chain these into timed play.
 * Parallel runs are turned off because every test shares static state and the process-wide
 * Console.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the scene that the start builds, through its typed commands.
public class GameTests
{
	/// <summary>
	/// Shared capture for every Run call; Run slices from its current length instead of clearing
	/// it.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		Console.SetOut(output);
		// A fresh temp file per test keeps stored ranks from leaking between tests.
		PlayerPrefs.file = Path.GetTempFileName();
		GlobelDate.canPlayMusic = true;
		// Statics outlive a test, so game-over and pause flags are cleared before Build creates
		// the scene.
		GlobelDate.isGameOver = GlobelDate.isPause = AudioListener.pause = false;
		Program.Build();
	}

	string Run(params string[] commands)
	{
		// Marks where this call's output begins: if 120 characters are already captured,
		// Substring(120) returns only text written by these commands.
		int from = output.GetStringBuilder().Length;
		foreach (string c in commands) Program.Run(c);
		return output.ToString().Substring(from);
	}

	/// <summary>
	/// Feeds the scripted input to Main and captures its output in a local writer, so Console.Out
	/// is left pointing at that writer rather than the shared one.
	/// </summary>
	static string Start(string input, params string[] args)
	{
		Console.SetIn(new StringReader(input));
		StringWriter text = new StringWriter();
		Console.SetOut(text);
		Program.Main(args);
		return text.ToString();
	}

	static GameObject Find(string name) { return GameObject.Find(name); }

	// The newest note in the round.
	static GameObject Note()
	{
		// Returns null when no MoneyCrl exists, so callers test for null before using the note.
		MoneyCrl note = (MoneyCrl)UnityEngine.Object.FindObjectsOfType(typeof(MoneyCrl)).LastOrDefault();
		return note == null ? null : note.gameObject;
	}

	// Steps frames until the condition holds.
	void Until(Func<bool> condition)
	{
		// The cap of 900 steps of 0.03 seconds allows about 27 seconds of game time before the
		// test fails.
		for (int frame = 0; !condition(); frame++)
		{
			Assert.True(frame < 900, "waited too long");
			Run("wait 0.03");
		}
	}

	void StartRound(string mode)
	{
		// The 2.1 second wait lets the title buttons appear (see the title test) before Start is
		// clicked, and each 1 second wait lets a slide finish.
		Run("wait 2.1", "click btn_Start", "wait 1", "click " + mode, "wait 1");
	}

	// Mode 2: taps when the sliding note passes x=0 (on the stack) or nears the right wall.
	void Tap(bool onStack)
	{
		// A negative x velocity means the note is moving left. On the stack the tap comes within
		// 0.1 of x=0; otherwise it comes past 2.2, just after the bounce off the right wall, so
		// the note falls off the stack. The press at 1,1 is well away from the buttons.
		Until(() => Note() != null && Note().rigidbody2D.velocity.x < 0 && (onStack ? Mathf.Abs(Note().transform.position.x) < 0.1f : Note().transform.position.x > 2.2f));
		Run("press 1 1");
	}

	void MissToEnd()
	{
		Tap(false);
		Until(() => Find("gameEnd") != null);
	}

	[Fact]
	public void TitleOpensWithMusicCoinLogoAndButtons()
	{
		// Right after start the coin is mid-scale and the logo is still high; the buttons only
		// exist after about 2.1 seconds, and later the coin has rotated.
		Assert.Contains("playing: titleMusic", Run("wait 1", "show"));
		Assert.InRange(Find("moneyGameObj").transform.localScale.x, 0.3f, 0.9f);
		Assert.InRange(Find("titleGameObj").transform.position.y, 3.5f, 7.5f);
		Assert.Null(Find("btnGameObj"));
		Run("wait 1.1");
		Assert.NotNull(Find("btnGameObj"));
		Run("wait 1");
		Assert.NotEqual(0, Find("moneyGameObj").transform.localEulerAngles.z);
	}

	[Fact]
	public void StartButtonSlidesTheModeButtonsIn()
	{
		Run("wait 2.1", "click btn_Start", "wait 1");
		Assert.Equal(-6.23f, Find("btnGameObj").transform.position.x, 2);
		Assert.Equal(0, Find("btn_Start1").transform.position.x, 2);
	}

	[Fact]
	public void SoundButtonMutesAndUnmutes()
	{
		// Carriage returns are stripped so the expected newlines match on any platform.
		Assert.Contains("speaker: title_icon_speaker_off\nplaying:\n", Run("wait 2.1", "click btn_Sound", "show").Replace("\r", ""));
		Assert.True(AudioListener.pause);
		Assert.False(GlobelDate.canPlayMusic);
		Assert.Contains("speaker: title_icon_speaker_on\nplaying: titleMusic button", Run("click btn_Sound", "show").Replace("\r", ""));
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void Mode1DragsAndDropsANoteThatScores()
	{
		StartRound("btn_Start1");
		Assert.Contains("screen: gameMain", Run("show"));
		Assert.Contains("mainMusic", Run("show"));
		float handX = Find("hand").transform.position.x;
		Run("wait 1.1");
		Assert.NotEqual(handX, Find("hand").transform.position.x);
		GameObject note = Note();
		Assert.InRange(note.transform.position.x, -1, 1);
		float x = note.transform.position.x;
		// A 48 pixel drag moves the note 0.5 units, which is checked on the next line.
		Run("press 320 480", "move 368 480");
		Assert.Equal(x + 0.5f, note.transform.position.x, 3);
		Assert.Null(Find("tip1"));
		// The digit after the "moneyPrefabs" prefix is the note's index; for index 2, n is 3 and
		// the flying score reads +30000.
		int n = int.Parse(note.name.Substring("moneyPrefabs".Length, 1)) + 1;
		Assert.Contains("textmeshFlyScore: +" + n + "0000", Run("release", "wait 1.6", "show"));
		Assert.Equal(x + 0.5f, note.transform.position.x, 3);
		Assert.Contains("textmeshScore: 00" + n, Run("wait 1", "show"));
		Assert.NotSame(note, Note());
	}

	[Fact]
	public void Mode1NoteSnapsBackPastTheEdge()
	{
		StartRound("btn_Start1");
		Run("wait 1.2");
		float x = Note().transform.position.x;
		// A drag far past the edge leaves the note where it was.
		Run("press 320 480", "move 800 480");
		Assert.Equal(x, Note().transform.position.x, 3);
		Run("move 608 480");
		Assert.Equal(x - 2, Note().transform.position.x, 3);
	}

	[Fact]
	public void Mode2NoteSlidesInAndATapDropsItStraight()
	{
		StartRound("btn_Start2");
		Run("wait 0.6");
		// Half a second in, the note is still sliding in from the right.
		Assert.InRange(Note().transform.position.x, 2.8f, 6);
		Run("wait 0.6");
		Assert.Equal(-4, Note().rigidbody2D.velocity.x);
		Tap(true);
		GameObject note = Note();
		float x = note.transform.position.x;
		Assert.Contains("textmeshScore: 00", Run("wait 2.5", "show"));
		Assert.Equal(x, note.transform.position.x);
		Assert.True(note.transform.position.y < -3);
	}

	[Fact]
	public void Mode2NoteBouncesBetweenTheWalls()
	{
		StartRound("btn_Start2");
		Run("wait 1.1");
		float low = 0, high = 0;
		for (int frame = 0; frame < 100; frame++)
		{
			Run("wait 0.03");
			low = Math.Min(low, Note().transform.position.x);
			high = Math.Max(high, Note().transform.position.x);
			// Speed stays at 4 in both directions; the extremes close to ±3 show where the walls
			// turn it.
			Assert.Equal(4, Math.Abs(Note().rigidbody2D.velocity.x));
		}
		Assert.InRange(low, -3.0f, -2.7f);
		Assert.InRange(high, 2.7f, 3.0f);
	}

	[Fact]
	public void StackGrowsTheSkyAndTheCameraFollows()
	{
		StartRound("btn_Start2");
		Tap(true);
		Run("wait 1.5");
		Assert.True(Find("mainMoneyMaker").GetComponent<ParticleSystem>().isPlaying);
		// One stacked note grows the sky's y scale from 1 to 1.1.
		Assert.Equal(1.1f, Find("backGroudSky").GetComponent<tk2dSprite>().scale.y, 3);
		for (int drop = 1; drop < 11; drop++) Tap(true);
		Run("wait 2.5");
		// One plus ten drops gives 11 notes resting below y=6.
		Assert.Equal(11, UnityEngine.Object.FindObjectsOfType(typeof(MoneyCrl)).Cast<MoneyCrl>().Count(n => n.transform.position.y < 6));
		float cameraY = Camera.main.transform.position.y;
		Assert.True(cameraY > 4);
		// AnthorMove is expected to track the camera height exactly.
		Assert.Equal(cameraY, Find("AnthorMove").transform.position.y, 3);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType(typeof(Cloud)).Concat(UnityEngine.Object.FindObjectsOfType(typeof(Flyer))));
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(Ballon)));
		Run("wait 10");
		// The single balloon is gone after ten more seconds.
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(Ballon)));
	}

	[Fact]
	public void PauseHoldsTheNoteUntilBackToGameAndMenuGoesToTitle()
	{
		StartRound("btn_Start1");
		Run("wait 1.2", "click btn_pause");
		Assert.True(Find("pauseObject").activeSelf);
		float x = Note().transform.position.x;
		// While paused, a drag does not move the note and it stays kinematic.
		Run("press 320 480", "move 400 480", "release", "wait 1");
		Assert.Equal(x, Note().transform.position.x);
		Assert.True(Note().rigidbody2D.isKinematic);
		Run("click btn_BackToGame", "press 320 480", "move 368 480");
		Assert.Null(Find("pauseObject"));
		Assert.Equal(x + 0.5f, Note().transform.position.x, 3);
		Assert.True(Note().rigidbody2D.isKinematic);
		Assert.Contains("screen: gameStart", Run("click btn_pause", "click btn_BackToMenu", "wait 1.1", "show"));
		Assert.Contains("titleMusic", Run("show"));
		Assert.Null(Find("gameMain"));
		// In mode 2 the tap on the pause button does not drop the sliding note.
		StartRound("btn_Start2");
		// Mode 2 is checked after returning to the menu, so the second round starts from the title
		// screen.
		Run("wait 1.2", "click btn_pause");
		Assert.Equal(-4, Note().rigidbody2D.velocity.x);
	}

	[Fact]
	public void ShareSendsTheBestScoreAndAPercent()
	{
		// Seeds a best score of 7 so the share text can quote it.
		PlayerPrefs.SetInt("13800_rank1", 7);
		StartRound("btn_Start2");
		string shared = Run("click btn_pause", "click btn_Share");
		Assert.Contains("openShare(", shared);
		Assert.Contains("获得了 7 万", shared);
		// The percent in the share text is read from the first number followed by %.
		Assert.InRange(int.Parse(Regex.Match(shared, @"(\d+)%").Groups[1].Value), 85, 99);
	}

	[Fact]
	public void MissedNoteEndsTheRoundAndTheEndScreenRanksTheScore()
	{
		StartRound("btn_Start2");
		Tap(true);
		Run("wait 2.5");
		// The score is read before the miss so it can be compared with the end screen.
		int score = GlobelDate.scoreInGame;
		Tap(false);
		Until(() => GlobelDate.isGameOver);
		Assert.Contains("playing: mainMusic death fall", Run("show"));
		Until(() => Find("gameEnd") != null);
		Assert.Equal(0, Camera.main.transform.position.y);
		string end = Run("wait 1.5", "show");
		Assert.Contains("_score: " + score, end);
		// The trailing newline ensures rank1 shows exactly this score and not a longer number.
		Assert.Contains("rank1: " + score + "\n", end.Replace("\r", ""));
		Assert.True(Find("newRecordIcon").activeSelf);
		Assert.Equal(score, PlayerPrefs.GetInt("13800_rank1"));
		Assert.Contains("openShare(", Run("click btn_Share"));
	}

	[Fact]
	public void RankKeepsTheBestThree()
	{
		GameObject end = SceneMng.Instance.gameEnd;
		// Each check reseeds ranks 10, 5 and 2 and inserts the score in order. For example 7 gives
		// 10, 7, 5 and 1 leaves all three unchanged. The record icon is expected only when the
		// score beats 10.
		Action<int, int, int, int> check = (score, first, second, third) =>
		{
			PlayerPrefs.SetInt("13800_rank1", 10);
			PlayerPrefs.SetInt("13800_rank2", 5);
			PlayerPrefs.SetInt("13800_rank3", 2);
			GlobelDate.scoreInGame = score;
			// Activating the end object directly runs its ranking without playing a round.
			end.SetActive(true);
			Run("wait 0.6");
			Assert.Equal(score > 10, Find("newRecordIcon") != null);
			end.SetActive(false);
			Assert.Equal(new[] { first, second, third }, new[] { 1, 2, 3 }.Select(i => PlayerPrefs.GetInt("13800_rank" + i)));
		};
		check(12, 12, 10, 5);
		check(7, 10, 7, 5);
		check(3, 10, 5, 3);
		check(1, 10, 5, 2);
	}

	[Fact]
	public void EndScreenReplaysAndGoesToMenu()
	{
		StartRound("btn_Start2");
		MissToEnd();
		// Replay restarts with a zeroed score on the main screen.
		Assert.Contains("textmeshScore: 000", Run("click btn_RePlay", "wait 1", "show"));
		Assert.Contains("screen: gameMain", Run("show"));
		Assert.Contains("mainMusic", Run("show"));
		MissToEnd();
		Assert.Contains("screen: gameStart", Run("wait 1", "click btn_BackToMenu", "wait 1", "show"));
		Assert.Contains("titleMusic", Run("show"));
	}

	[Fact]
	public void WorldRankOpensThePlatformsRankBoard()
	{
		Assert.Contains("currentActivity.SSWShowRank()", Run("wait 2.1", "click btn_WorldRank"));
	}

	[Fact]
	public void BackKeyExits()
	{
		Assert.Contains("currentActivity.exitSSW()", Run("key Escape"));
	}

	[Fact]
	public void SdkStartsUpAndReportsPauseResumeAndQuit()
	{
		// The two home commands should produce a pause report and then a resume report.
		string log = Start("wait 1\nhome\nhome\n");
		string[] calls = { "UMGameAgent.init(", "UMGameAgent.startLevel(Game)", "UMGameAgent.onResume(", "initShare(", "initSSWAD(",
			"UMGameAgent.onPause(", "UMGameAgent.onResume(", "UMGameAgent.onKillProcess(" };
		int at = 0;
		// Each search starts past the previous match, so the calls must appear in this order.
		foreach (string call in calls) Assert.True((at = log.IndexOf(call, at + 1)) > 0, call);
	}

	[Fact]
	public void DemoSharesGivesFeedbackAndExits()
	{
		// In demo mode these presses land on the share and feedback buttons before Escape exits.
		string log = Start("press 250 905\nrelease\npress 250 795\nkey Escape\n", "demo");
		Assert.Contains("currentActivity.openShare(分享内容, 标题)", log);
		Assert.Contains("currentActivity.ShowFeedback()", log);
		Assert.Contains("currentActivity.exitSSW()", log);
	}

	[Fact]
	public void ConfigWritesTheKeysOrientationAndShareImage()
	{
		string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		// Copies the Plugins tree into a temp folder so the config command rewrites copies and not
		// the project's files.
		foreach (string file in Directory.GetFiles(Path.Combine(Application.dataPath, "Plugins"), "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(data, Path.GetRelativePath(Application.dataPath, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		Application.dataPath = data;
		EasySDK.Instance.umengAppKey = "KEY1";
		EasySDK.Instance.qqAppId = "QQ2";
		Run("config LandscapeLeft");
		string manifest = File.ReadAllText(data + "/Plugins/Android/AndroidManifest.xml");
		Assert.Contains("<meta-data android:name=\"UMENG_APPKEY\" android:value=\"KEY1\"/>", manifest);
		Assert.Contains("<meta-data android:name=\"qqAppID\" android:value=\"QQ2\"/>", manifest);
		Assert.Contains("\nandroid:screenOrientation=\"landscape\"\n", manifest);
		Assert.Contains("NSString *umengAppKey = @\"KEY1\";", File.ReadAllText(data + "/Plugins/iOS/MyParameters.h"));
		byte[] png = File.ReadAllBytes(data + "/Plugins/Android/res/drawable-ldpi/shareimg.jpg");
		// The share image must start with the PNG signature even though its name ends in .jpg.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
	}
}
