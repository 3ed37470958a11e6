/*
 * Drives the game end to end through GameRun's scripted clicks, typing and waits, and checks the
 * shared-levels features against both on-screen text meshes and the level server's own answers.
 * The helpers set things up: Start sets who the player is, Publish puts the first editor template
 * on the server, and Text and Lists read what is visible. Each test arranges server data or local
 * files first, then plays through the menus, then asserts on static game state and on a follow-up
 * Post. Tests share static state such as HandleData and the LEVEL_SERVER environment variable,
 * which one test changes and restores.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class SharedLevelsTests
{
	// A started game whose player goes by this name ("" for none).
	static GameRun Start(string user)
	{
		GameRun game = new GameRun();
		// Set after the run is constructed, so both stores hold the name before any scripted step
		// reads it.
		HandleData.UserName = user;
		Database.Instance.UserID = user;
		return game;
	}

	// Posts to the level server as the game does and returns its answer.
	static string Post(string script, params string[] fields)
	{
		WWWForm form = new WWWForm();
		// Fields come as alternating name, value pairs, so the count must be even; for example
		// ("level_id", code) adds one field.
		for (int i = 0; i < fields.Length; i += 2)
			form.AddField(fields[i], fields[i + 1]);
		WWW www = new WWW("http://levels.example/php/" + script + ".php", form);
		// The request is expected to be finished at once, so the helper asserts completion instead
		// of waiting.
		Assert.True(www.isDone);
		// On any request error the helper gives null instead of the body, which lets a test check
		// that a level is gone.
		return www.error == null ? www.text : null;
	}

	// The first editor template: a ball below a ring, heading for it, so one tap completes it.
	static string Level()
	{
		return LevelData.TemplateTextAssets[0].text;
	}

	static string Publish(string user, string name)
	{
		// An empty level_id asks for a new level, and the server's reply is the new level's code,
		// which callers keep as their code.
		return Post("save_level", "user_id", user, "level_data", Level(), "level_name", name, "level_id", string.Empty);
	}

	static string Text(GameRun game, string name)
	{
		// Gives the text of the first visible object with this exact name that has a TextMesh, or
		// null when none shows, so tests can assert both content and absence.
		return game.Visible().Where(v => v.Object.name == name && v.Object.GetComponent<TextMesh>() != null)
			.Select(v => v.Object.GetComponent<TextMesh>().text).FirstOrDefault();
	}

	static string At(Vector3 point)
	{
		// Invariant culture keeps the decimal point a dot, so the click command reads the same
		// under any locale.
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}", point.x, point.y);
	}

	// Whether the open shared levels list holds a level of this name: the preview shows the first, a click on a thumbnail shows that one.
	static bool Lists(GameRun game, string levelName)
	{
		if (Text(game, "LevelName") == levelName)
			return true;
		// The thumbnail centres are copied to a list first because each click can change what is
		// visible.
		foreach (Vector3 at in game.Visible().Where(v => v.Object.name == "thumbnail").Select(v => v.Center).ToList())
		{
			game.Do(At(at));
			if (Text(game, "LevelName") == levelName)
				return true;
		}
		return false;
	}

	[Fact]
	public void PublishFromEditorAfterTestPlayShowsCode()
	{
		GameRun game = Start(string.Empty);
		// Local slot 0000 is filled before the menus open; an info file with only a name line
		// marks a level that has no server code yet.
		File.WriteAllText(Path.Combine(game.DataPath, "Levels", "0000.txt"), Level());
		File.WriteAllText(Path.Combine(game.DataPath, "LevelInfo", "0000.txt"), "Edited\n");

		// The tap at 480 320 completes the template during the test play, after which PUBLISH is
		// expected.
		game.Do("click Splash", "wait 1", "click Create", "wait 1", "click Level0", "wait 2", "click testPublish", "wait 1", "click 480 320", "wait 2");
		Assert.True(game.Shows("PUBLISH"));
		// With no name stored, publishing asks for one; the typed \n submits it.
		game.Do("click PUBLISH", "type Mona\\n", "wait 1");

		string code = Text(game, "PUBLISH_CODE");
		Assert.Matches("^[0-9]{4}$", code);
		Assert.Equal("Mona", HandleData.UserName);
		Assert.Equal(code, LoadLevel.GetLevelID(0));
		// The server record starts with the code, the publisher's name and the level name, one per
		// line.
		Assert.StartsWith(code + "\nMona\nEdited\n", Post("request_level", "level_id", code));
	}

	[Fact]
	public void PublishedLevelIsListedByTabCodeAndUserName()
	{
		GameRun game = Start(string.Empty);
		string code = Publish("Noreen", "Listed");
		// One rating and one download by another user give the level a rating and a download count
		// of 1 to show in the tabs.
		Post("rate_level", "user_id", "Olaf", "level_id", code, "rating", "5", "tag1", "2", "tag2", "-1");
		Post("download_level", "user_id", "Olaf", "level_id", code);

		game.Do("click Splash", "wait 1", "click Shared", "wait 1");
		Assert.True(Lists(game, "Listed"), "Newest");
		game.Do("click Popular");
		Assert.True(Lists(game, "Listed"), "Popular");
		game.Do("click Best Rated");
		Assert.True(Lists(game, "Listed"), "Best Rated");
		game.Do("click Codes", "type " + code + "\\n", "wait 1");
		Assert.Equal("Listed", Text(game, "LevelName"));
		Assert.Equal("Noreen", Text(game, "UserName"));
		// Four backspaces clear the four-digit code, so the same search box is then tried with the
		// owner's name.
		game.Do("click Codes", "type \\b\\b\\b\\bNoreen\\n", "wait 1");
		Assert.Equal("Listed", Text(game, "LevelName"));
		Assert.Equal("1", Text(game, "Downloads"));
	}

	[Fact]
	public void DownloadedLevelIsPlayedAndCounted()
	{
		// The player differs from the owner, so playing the level counts as a download.
		GameRun game = Start("Quinn");
		string code = Publish("Pia", "Fetched");

		game.Do("click Splash", "wait 1", "click Shared", "wait 1");
		Assert.Equal("Fetched", Text(game, "LevelName"));
		// A click on empty space keeps the previewed level to play.
		game.Do("click 60 240", "click playIcon", "wait 2");

		Assert.Equal("InGameMenu", MenuManager.Instance.CurrentMenuName);
		Assert.Equal(code, LevelData.CurrentServerLevel.LevelID);
		Assert.True(game.Shows("ball"));
		// The first line of the level info is its download count, 1 after this single play.
		Assert.StartsWith("1\n", Post("load_level_info", "level_id", code));
	}

	[Fact]
	public void LevelIsRatedAndTaggedAfterPlayingOnceNameIsGiven()
	{
		GameRun game = Start(string.Empty);
		string code = Publish("Rosa", "Rated");

		// A player with no name who completes the level is asked for a name before rating.
		game.Do("click Splash", "wait 1", "click Shared", "wait 1", "click playIcon", "wait 2", "click 480 320", "wait 2");
		Assert.Equal("Enter your name:", Text(game, "ENTER_NAME"));
		game.Do("type Sven\\n", "wait 1");
		Assert.Equal("Rate this level:", Text(game, "RATE"));
		// Right edge of all star rows; a click 10 units left of it on the grey row picks the
		// rightmost star.
		float right = game.Visible().Where(v => v.Object.name.EndsWith("_STARS")).Max(v => v.Center.x + v.Size.x / 2);
		game.Do(At(new Vector3(right - 10, game.Visible().First(v => v.Object.name == "GREY_STARS").Center.y, 0)), "click CONTINUE");
		// Stars alone do not leave the rating page; two tags are picked next.
		Assert.Equal("Rate this level:", Text(game, "RATE"));
		game.Do("click TagFun(Clone)", "click TagPuzzle(Clone)", "click CONTINUE", "wait 1");

		Assert.Equal("SharedLevelsMenu", MenuManager.Instance.CurrentMenuName);
		Assert.Equal("Sven", HandleData.UserName);
		Assert.Equal("0\n5\n2\n5", Post("load_level_info", "level_id", code));
		Assert.Equal("true", Post("rated_level", "user_id", "Sven", "level_id", code));
	}

	[Fact]
	public void MainMenuShowsSharedCountAndDownloadsOfOwnLevels()
	{
		GameRun game = Start("Tina");
		// The second line of shared_stats is this user's shared count before publishing, so the
		// check holds whatever the server already had.
		int before = int.Parse(Post("shared_stats", "user_id", "Tina").Split('\n')[1]);
		string code = Publish("Tina", "Played");
		Post("download_level", "user_id", "Uwe", "level_id", code);
		Post("download_level", "user_id", "Vera", "level_id", code);

		game.Do("click Splash", "wait 1");

		Assert.Equal((before + 1).ToString(), Text(game, "NUM_SHARED"));
		Assert.Equal("Your levels have been played 2 times.\nYou earned 2 points.", Text(game, "MESSAGE"));
		Assert.Equal(2, HandleData.TotalDownloads);
	}

	[Fact]
	public void DeletingPublishedLevelUnpublishesIt()
	{
		GameRun game = Start("Walt");
		string code = Publish("Walt", "Gone");
		Post("download_level", "user_id", "Xena", "level_id", code);
		File.WriteAllText(Path.Combine(game.DataPath, "Levels", "0000.txt"), Level());
		File.WriteAllText(Path.Combine(game.DataPath, "LevelInfo", "0000.txt"), "Gone\n" + code);

		// CLOSE dismisses a popup over the main menu before the editor opens.
		game.Do("click Splash", "wait 1", "click CLOSE", "click Create", "wait 1");
		// Showing gives the delete control's position, which is clicked as a coordinate.
		game.Do(At(game.Showing("delete")));
		Assert.Equal("Are you sure you want to remove\n'Gone'\nfrom the server?", Text(game, "MESSAGE"));
		game.Do("click APPLY", "wait 1");

		Assert.Equal("Your level was successfully removed\nfrom the server!", Text(game, "MESSAGE"));
		Assert.Null(Post("load_level_info", "level_id", code));
		Assert.Equal(string.Empty, LoadLevel.GetLevelID(0));
		// The freed code is kept for reuse, and the removed level's one download is counted
		// separately.
		Assert.Equal(new[] { code }, HandleData.OpenIDs);
		Assert.Equal(1, HandleData.DeletedDownloads);
	}

	[Fact]
	public void UnreachableServerGivesNoInternetPopup()
	{
		GameRun game = Start(string.Empty);
		string server = Environment.GetEnvironmentVariable("LEVEL_SERVER");
		// Port 0 makes the system pick a free port; stopping the listener leaves nothing there, so
		// connections to it fail.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		try
		{
			Environment.SetEnvironmentVariable("LEVEL_SERVER", "127.0.0.1:" + port);
			game.Do("click Splash", "wait 1", "click Shared", "wait 1");

			Assert.Equal("Could not connect to database", Text(game, "ERROR"));
			game.Do("click ERROR_BUTTON", "wait 1");
			Assert.Equal("MainMenu", MenuManager.Instance.CurrentMenuName);
		}
		finally
		{
			// Restored even when an assertion fails, so other tests reach the real server.
			Environment.SetEnvironmentVariable("LEVEL_SERVER", server);
		}
	}

	[Fact]
	public void CodeOrNameMatchingNothingGivesNotFoundPopup()
	{
		GameRun game = Start(string.Empty);
		// A level exists, so the popup comes from the search matching nothing rather than from an
		// empty server.
		Publish("Yuri", "Present");

		game.Do("click Splash", "wait 1", "click Shared", "wait 1", "click Codes", "type zzzz\\n", "wait 1");
		Assert.Equal("User or level was not found", Text(game, "ERROR"));
		game.Do("click ERROR_BUTTON", "click Codes", "type \\b\\b\\b\\bNobody\\n", "wait 1");
		Assert.Equal("User or level was not found", Text(game, "ERROR"));
	}

	[Theory]
	[InlineData("Alma", "0")]
	[InlineData("Bert", "1")]
	public void OwnOrRatedLevelReturnsToListWithoutRating(string player, string downloads)
	{
		GameRun game = Start(player);
		string code = Publish("Alma", "Known");
		Post("rate_level", "user_id", "Bert", "level_id", code, "rating", "4", "tag1", "0", "tag2", "-1");

		game.Do("click Splash", "wait 1", "click Shared", "wait 1", "click playIcon", "wait 2", "click 480 320", "wait 2");

		Assert.Null(Text(game, "RATE"));
		Assert.Equal("SharedLevelsMenu", MenuManager.Instance.CurrentMenuName);
		Assert.Equal(downloads, Post("load_level_info", "level_id", code).Split('\n')[0]);
	}

	[Fact]
	public void TakenNameIsRefused()
	{
		GameRun game = Start(string.Empty);
		Publish("Carla", "Hers");

		game.Do("click Splash", "wait 1", "click Shared", "wait 1", "click playIcon", "wait 2", "click 480 320", "wait 2");
		// The warning is absent until a taken name is typed.
		Assert.Null(Text(game, "EXISTS"));
		game.Do("type Carla\\n", "wait 1");

		Assert.Equal("Already exists!", Text(game, "EXISTS"));
		Assert.Null(Text(game, "RATE"));
		// The refused name is not kept, so the player stays nameless.
		Assert.Equal(string.Empty, HandleData.UserName);
	}

	[Fact]
	public void FullPageOfLevelsOpensTheNextPage()
	{
		GameRun game = Start(string.Empty);
		// Newest come first, so Paged10 leads the first page and the oldest, Paged0, leads the
		// next.
		for (int i = 0; i < 11; i++)
			Publish("Dora", "Paged" + i);

		game.Do("click Splash", "wait 1", "click Shared", "wait 1");
		Assert.Equal("Paged10", Text(game, "LevelName"));
		game.Do("click arrowRight", "wait 1");

		Assert.Equal("Paged0", Text(game, "LevelName"));
		Assert.True(game.Shows("arrowLeft"));
	}

	[Fact]
	public void RepublishingReusesTheFreedCode()
	{
		GameRun game = Start("Egon");
		string code = Publish("Egon", "Freed");
		// The level is removed on the server and its code recorded as free, as the game does after
		// deletion.
		Post("delete_level", "user_id", "Egon", "level_id", code);
		HandleData.OpenIDs.Add(code);
		File.WriteAllText(Path.Combine(game.DataPath, "Levels", "0000.txt"), Level());
		File.WriteAllText(Path.Combine(game.DataPath, "LevelInfo", "0000.txt"), "Again\n");

		// The player already has a name, so PUBLISH goes straight to the code without a prompt.
		game.Do("click Splash", "wait 1", "click Create", "wait 1", "click Level0", "wait 2", "click testPublish", "wait 1", "click 480 320", "wait 2", "click PUBLISH", "wait 1");

		Assert.Equal(code, Text(game, "PUBLISH_CODE"));
		Assert.Empty(HandleData.OpenIDs);
	}
}
