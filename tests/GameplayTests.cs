using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests
{
	static readonly Vector3 Field = new Vector3(480, 320, 0);

	// Boots, unlocks the built-in levels up to that number (1 to 6) and starts it from the level select.
	static GameRun StartLevel(int number)
	{
		GameRun game = new GameRun();
		HandleData.LevelsUnlocked = number;
		game.Do("click Splash", "wait 1", "click StartGame", "wait 2");
		Vector3 thumbnail = game.Visible().Where(item => item.Object.name == "thumbnail")
			.OrderBy(item => -item.Center.y).ThenBy(item => item.Center.x).ElementAt(number - 1).Center;
		Tap(game, thumbnail, 3f);
		return game;
	}

	// A press and release at a screen point, then the game runs on.
	static void Tap(GameRun game, Vector3 position, float seconds)
	{
		game.Mouse(position, true, 0.02f);
		game.Mouse(position, false, seconds);
	}

	static string Content(GameRun game, string name)
	{
		return game.Visible().First(item => item.Object.name == name).Content;
	}

	// The level cells holding the ball (code 4), as "row,column".
	static string BallCells()
	{
		return string.Join(" ", Enumerable.Range(0, GlobalData.ROWS * GlobalData.COLUMNS)
			.Where(cell => LevelData.LevelObjectsLayer.GetIndex(cell / GlobalData.COLUMNS, cell % GlobalData.COLUMNS) == 4)
			.Select(cell => cell / GlobalData.COLUMNS + "," + cell % GlobalData.COLUMNS));
	}

	[Fact]
	public void BallIsAnArrowUntilTheLevelStartsWhiteWhileMovingAndGreyWhileDrawingALine()
	{
		GameRun game = StartLevel(1);
		Assert.Equal("ball_arrow", Content(game, "ball"));

		Tap(game, Field, 0.2f);
		Assert.Equal("ball", Content(game, "ball"));

		game.Mouse(Field, true, 0.5f);
		Assert.Equal("ball_grey", Content(game, "ball"));

		game.Mouse(Field, false, 0.1f);
		Assert.Equal("ball", Content(game, "ball"));
	}

	[Fact]
	public void SplitterSpawnsASecondBallThatRetryTakesAway()
	{
		GameRun game = StartLevel(5);
		Tap(game, Field, 1.2f);
		Assert.True(game.Shows("ball(Clone)"));
		Assert.Equal(2, GameManager.Instance.BallObjects.Count);

		game.Do("click retry");
		Assert.False(game.Shows("ball(Clone)"));
		Assert.Equal("ball_arrow", Content(game, "ball"));
	}

	[Fact]
	public void EditorShowsTheBallAsAnArrowAndRefusesToDeleteIt()
	{
		GameRun game = EditorTests.OpenTemplate();
		Assert.Equal("ball_arrow", Content(game, "ball"));
		string cell = BallCells();
		Assert.NotEmpty(cell);

		// Selected, the ball offers rotating but no deleting.
		game.Do("click ball");
		Assert.True(game.Shows("rotate"));
		Assert.False(game.Shows("delete"));

		// Dragged off the grid, where other objects are deleted, it goes back to its cell.
		Vector3 ball = game.Where("ball");
		game.Mouse(ball, true, 0.1f);
		game.Mouse(new Vector3(60, ball.y, 0), true, 0.1f);
		game.Mouse(new Vector3(60, ball.y, 0), false, 0.5f);
		Assert.Equal(ball, game.Where("ball"));
		Assert.Equal(cell, BallCells());
	}

	[Fact]
	public void LevelCompletePopupOpensWhenTheLastRingIsCollected()
	{
		// One tap turns the rotator, which then sends the ball down to the ring; paused and resumed on the way, the win still
		// plays a victory sound.
		GameRun game = StartLevel(1);
		Tap(game, Field, 1f);
		game.Do("click pause", "click CONTINUE");
		Tap(game, Field, 0.1f);
		game.RunUntil(() => GameManager.Instance.PopupTimer.GetStart(), 5f);
		Assert.Contains(game.Sounds(), sound => sound.StartsWith("Victory"));
		game.Do("wait 2");

		Assert.Equal("LevelCompletePopup", MenuManager.Instance.CurrentPopupName);
		Assert.Equal("\"Level cleared!\"", Content(game, "CLEARED"));
		Assert.Contains(game.Visible(), item => item.Content == "shine");
		Assert.True(game.Shows("NEXT"));
	}

	[Fact]
	public void KeyRResetsALevelInPlayButNotWhileTheWonLevelWaitsForItsPopup()
	{
		GameRun game = StartLevel(1);
		Tap(game, Field, 0.5f);
		game.Do("key R");
		Assert.Equal("ball_arrow", Content(game, "ball"));

		// Won in 13 taps, a bronze: R before the popup shows leaves the taps, the cup and the save as they are.
		Tap(game, Field, 0.1f);
		for (int tap = 0; tap < 13; tap++)
			Tap(game, Field, 0.02f);
		game.RunUntil(() => GameManager.Instance.PopupTimer.GetStart(), 5f);
		game.Do("key R");
		game.RunUntil(() => MenuManager.Instance.CurrentPopupName == "LevelCompletePopup", 3f);
		Assert.Equal("\"You did it in 13 taps!\"", Content(game, "TAPS"));
		Assert.Equal(1, HandleData.LevelsPlayed[0]);
	}

	[Fact]
	public void SharedLevelsTabsSwitch()
	{
		GameRun game = new GameRun();
		game.Do("click Splash", "wait 1", "click Shared", "wait 3");
		// An empty server answers the tab's query with an error popup.
		if (game.Shows("ERROR_BUTTON"))
			game.Do("click ERROR_BUTTON");
		Assert.True(game.Where("Newest").y > game.Where("Popular").y);

		game.Do("click Popular");
		Assert.True(game.Where("Popular").y > game.Where("Newest").y);
	}

	[Fact]
	public void MenuMusicPlaysOnTheMenusAndTheGameTracksTakeTurnsInALevelAndTheLevelSelect()
	{
		GameRun game = StartLevel(1);
		Assert.DoesNotContain("MusicMenu", game.Sounds());
		AssertGameTracksTakeTurns(game);

		// Leaving at once, the track that just started still plays in the level select; when it ends the other follows.
		game.Do("click pause", "click QUIT", "wait 3");
		Assert.True(game.Shows("thumbnail"));
		AssertGameTracksTakeTurns(game);

		// Back on the main menu the game music fades out before the menu music starts.
		game.Do("click back", "wait 4");
		Assert.True(game.Shows("StartGame"));
		Assert.Contains("MusicMenu", game.Sounds());
		Assert.DoesNotContain(game.Sounds(), sound => sound.StartsWith("MusicIngame"));
	}

	// The game track playing ends (the placeholders last 10 s) and the other one follows, alone.
	static void AssertGameTracksTakeTurns(GameRun game)
	{
		string first = GameTracks(game);
		Assert.Contains(first, new[] { "MusicIngame1", "MusicIngame2" });
		game.RunUntil(() => GameTracks(game) != first, 10.5f);
		Assert.Equal(first == "MusicIngame1" ? "MusicIngame2" : "MusicIngame1", GameTracks(game));
	}

	static string GameTracks(GameRun game)
	{
		return string.Join(" ", game.Sounds().Where(sound => sound.StartsWith("MusicIngame")));
	}

	[Fact]
	public void MainMenuMusicPlaysAndAButtonClickPlaysItsEffect()
	{
		GameRun game = new GameRun();
		game.Do("click Splash", "wait 1");
		Assert.Equal(new[] { "MusicMenu" }, game.Sounds());

		game.Do("click Credits");
		Assert.Contains("ButtonPress", game.Sounds());
	}

	[Fact]
	public void PauseTogglesSilenceAndRestoreMusicAndSoundAndBackToMenuLeavesTheLevel()
	{
		GameRun game = StartLevel(1);
		game.Do("click pause", "click MUSIC");
		Assert.Equal("\"Music Off\"", Content(game, "MUSIC"));
		Assert.Contains(game.Sounds(), sound => sound.StartsWith("MusicIngame") && sound.EndsWith(" (muted)"));
		Assert.Contains("ButtonPress", game.Sounds());

		game.Do("click SOUND");
		Assert.Equal("\"Sound Off\"", Content(game, "SOUND"));
		Assert.Contains("ButtonPress (muted)", game.Sounds());

		game.Do("click MUSIC", "click SOUND");
		Assert.Contains(game.Sounds(), sound => sound == "MusicIngame1" || sound == "MusicIngame2");
		Assert.Contains("ButtonPress", game.Sounds());
		Assert.True(GlobalData.MusicEnabled && GlobalData.SoundEnabled);

		// Leaving from the paused game still switches screens.
		game.Do("click QUIT", "wait 3");
		Assert.False(game.Shows("pause"));
		Assert.True(game.Shows("thumbnail"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void LevelBuildsItsBackgroundAndWallsFromThePoolsEachTime()
	{
		GameRun game = StartLevel(1);
		GameObject background = GameObject.Find("background");
		Assert.NotNull(background);
		Assert.Contains(game.Visible(), item => item.Object.name.StartsWith("wall_tile_edge"));

		// Leaving gives them back: nothing of the level shows on the level select.
		game.Do("click pause", "click QUIT", "wait 3");
		Assert.DoesNotContain(game.Visible(), item => item.Object.name == "background" || item.Object.name.StartsWith("wall_tile"));

		game.Do("click thumbnail", "wait 3");
		Assert.Same(background, GameObject.Find("background"));
		Assert.Contains(game.Visible(), item => item.Object.name.StartsWith("wall_tile_edge"));
	}

	[Fact]
	public void RingBlockAndBallDeathShowTheirParticles()
	{
		// Level 5: a tap raises the triangles; one ball breaks the block, the other collects a ring.
		GameRun game = StartLevel(5);
		Assert.Empty(game.Particles());
		Tap(game, Field, 1.5f);
		Tap(game, Field, 1.4f);
		Assert.Contains("Block_Explode(Clone)", game.Particles());
		game.Do("wait 0.5");
		Assert.Contains("RingPickup(Clone)", game.Particles());

		// Level 6, next: left alone, the ball runs into the spikes.
		game.Do("wait 5", "click NEXT", "wait 3");
		Tap(game, Field, 2.5f);
		Assert.Contains("PlayerDeath(Clone)", game.Particles());
	}
}
