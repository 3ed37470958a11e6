/*
 * These tests check that the game ships its resources correctly: each screen opens cleanly, and
 * the thumbnails shown match ones freshly drawn from the level texts. Every built-in level must
 * also be won by scripted taps within its first trophy limit. The template popup must keep six
 * templates even when a trimmed copy of the resources, passed in through UNITY_RESOURCES, holds
 * fewer built-in levels. Opens bundles the checks for exceptions, missing resources and materials
 * that every screen step runs after its commands.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResourcesTests
{
	// The visible thumbnails, row by row from the top left, as the menus lay them out.
	static List<Player.Visible> Thumbnails(GameRun game)
	{
		// Rounding y groups thumbnails in one row even when their centres differ by a fraction:
		// 400.3 and 399.8 both become 400, and x then orders them.
		return game.Visible().Where(item => item.Object.name == "thumbnail").OrderByDescending(item => Mathf.RoundToInt(item.Center.y)).ThenBy(item => item.Center.x).ToList();
	}

	static Color[] Drawn(TextAsset level)
	{
		// The thumbnail system redraws the level from its text, so the pixel arrays can be
		// compared with what the menu shows.
		return GameManager.Instance.ThumbnailSystem.GetThumbnail(level.text, false).GetPixels();
	}

	static Color[] Shown(Player.Visible thumbnail)
	{
		return ((Texture2D)thumbnail.Object.renderer.sharedMaterial.mainTexture).GetPixels();
	}

	// Opens a screen through the start (and the popup, if one is named); it must show without an exception, a resource path
	// that found nothing or a renderer without material.
	static void Opens(GameRun game, string menu, string popup, params string[] commands)
	{
		// Counting the log first restricts the exception check to lines that these commands
		// produced.
		int logged = game.Log.Count;
		game.Do(commands);
		Assert.Equal(menu, MenuManager.Instance.CurrentMenuName);
		if (popup != null)
			Assert.Equal(popup, MenuManager.Instance.CurrentPopupName);
		Assert.DoesNotContain(game.Log.Skip(logged), line => line.Contains("Exception"));
		Assert.Empty(Resources.Missing);
		// Text meshes are left out; every other visible renderer must have a material.
		Assert.All(game.Visible().Where(item => item.Object.GetComponent<TextMesh>() == null), item => Assert.NotNull(item.Object.renderer.sharedMaterial));
	}

	[Fact]
	public void EveryScreenOpensWithItsResources()
	{
		GameRun game = new GameRun();
		// With no commands this checks the boot screen, and "" stands for no popup being open.
		Opens(game, "SplashMenu", "");
		Opens(game, "MainMenu", "", "click Splash", "wait 1");
		Opens(game, "CreditsMenu", "", "click Credits", "wait 2");
		Opens(game, "MainMenu", "", "click back", "wait 2");
		Opens(game, "LevelSelectMenu", "", "click StartGame", "wait 2");
		Opens(game, "LevelSelectMenu", "", "click arrowRight");
		Assert.True(game.Shows("GIFT_SCREEN"));
		Opens(game, "InGameMenu", "", "click arrowLeft", "click thumbnail", "wait 2");
		// The first click at the field's centre starts level 1, and pause then opens its popup.
		Opens(game, "InGameMenu", "PausePopup", "click 480 320", "click pause");
		// One more tap after CONTINUE wins level 1.
		Opens(game, "InGameMenu", "LevelCompletePopup", "click CONTINUE", "click 480 320", "wait 2");
		Opens(game, "LevelSelectMenu", "", "click QUIT", "wait 2");
		Opens(game, "MainMenu", "", "click back", "wait 2");
		Opens(game, "UserLevelsMenu", "", "click Create", "wait 2");
		Opens(game, "UserLevelsMenu", "LevelTemplatePopup", "click Level0");
		Opens(game, "LevelEditorMenu", "", "click thumbnail", "wait 2");
		Opens(game, "LevelEditorMenu", "SavePopup", "click back");
		Opens(game, "UserLevelsMenu", "", "click QUIT", "wait 2");
		// A null popup skips the popup check, because the shared menu may open an error popup.
		Opens(game, "SharedLevelsMenu", null, "click back", "wait 2", "click Shared", "wait 2");
	}

	[Fact]
	public void LevelSelectShowsTheBuiltInLevelsWithTheirThumbnails()
	{
		GameRun game = new GameRun();
		HandleData.LevelsUnlocked = LevelData.TextAssets.Length;
		game.Do("click Splash", "wait 1", "click StartGame", "wait 2");

		List<Player.Visible> thumbnails = Thumbnails(game);
		Assert.Equal(6, LevelData.TextAssets.Length);
		Assert.Equal(LevelData.TextAssets.Length, thumbnails.Count);
		for (int level = 0; level < thumbnails.Count; level++)
			Assert.Equal(Drawn(LevelData.TextAssets[level]), Shown(thumbnails[level]));
		// A page holds 12 slots, so six built-in levels leave six "coming soon" tiles.
		Assert.Equal(12 - LevelData.TextAssets.Length, game.Visible().Count(item => item.Content == "coming_soon"));
	}

	[Fact]
	public void EveryBuiltInLevelPlaysToItsLevelCompletePopupWithinGold()
	{
		// The taps of each level after its start click, as the start's commands (a click runs 1 s of game time after its release).
		string[][] solutions = {
			new[] { "click 480 320" },
			new[] { "wait 14.97", "click 480 320" },
			new[] { "wait 3.5", "click 480 320" },
			new[] { "click 480 320", "wait 3.5", "click 480 320" },
			new[] { "click 480 320" },
			new[] { "click 480 320", "wait 0.95", "click 480 320" },
		};
		GameRun game = new GameRun();
		// The first thumbnail opens level 0. From then on, each NEXT opens the following level.
		game.Do("click Splash", "wait 1", "click StartGame", "wait 2", "click thumbnail");
		for (int level = 0; level < solutions.Length; level++)
		{
			// Each level waits 2 s, then a click at the field's centre starts it before its
			// solution runs.
			game.Do("wait 2", "click 480 320");
			game.Do(solutions[level]);
			game.RunUntil(() => MenuManager.Instance.CurrentPopupName == "LevelCompletePopup", 15);

			Assert.Equal("LevelCompletePopup", MenuManager.Instance.CurrentPopupName);
			Assert.Equal(level, LevelData.CurrentLevel);
			// Trophy limit 0 is the bound the level's tap count must stay within.
			Assert.True(LevelData.ClickCount <= TrophyData.GetTrophyLimit(level, 0), "level " + level + ": " + LevelData.ClickCount + " taps");
			Assert.Equal(3, HandleData.LevelsPlayed[level]);
			game.Do("click NEXT");
		}
		Assert.DoesNotContain(game.Log, line => line.Contains("Exception"));

		// Together the levels use every kind of object: wall, rotator, ring, ball, spikes, breakable block, triangle, splitter,
		// teleport 1 to 3 and button.
		HashSet<int> kinds = new HashSet<int>();
		foreach (TextAsset level in LevelData.TextAssets)
		{
			// Each call loads a level into the static layers, overwriting the one before, and
			// every cell's code is gathered.
			LevelData.ConvertTextAssetToLevel(level);
			for (int row = 0; row < GlobalData.ROWS; row++)
			{
				for (int column = 0; column < GlobalData.COLUMNS; column++)
					kinds.Add(LevelData.LevelObjectsLayer.GetIndex(row, column));
			}
		}
		// kinds must contain every code from 1 to 12, while 0 and the negative cover codes may
		// also appear.
		Assert.Superset(new HashSet<int>(Enumerable.Range(1, 12)), kinds);
	}

	// A copy of the game's resources that holds only the first built-in levels, as a smaller build would.
	static string ResourcesWithLevels(int levels)
	{
		DirectoryInfo resources = new DirectoryInfo(AppContext.BaseDirectory);
		while (!Directory.Exists(Path.Combine(resources.FullName, "Assets", "Resources")))
			resources = resources.Parent;
		string copy = Path.Combine(Path.GetTempPath(), "resources-" + Guid.NewGuid().ToString("N"));
		foreach (string file in Directory.GetFiles(Path.Combine(resources.FullName, "Assets", "Resources"), "*", SearchOption.AllDirectories))
		{
			string target = Path.Combine(copy, Path.GetRelativePath(Path.Combine(resources.FullName, "Assets", "Resources"), file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target);
		}
		// The files are sorted by ordinal name and the first `levels` are kept. With 3, the last
		// three of the six are deleted.
		foreach (string level in Directory.GetFiles(Path.Combine(copy, "Levels", "GM1", "Area1")).OrderBy(name => name, StringComparer.Ordinal).Skip(levels))
			File.Delete(level);
		return copy;
	}

	[Theory]
	[InlineData(6)]
	[InlineData(3)]
	public void TemplatePopupShowsSixTemplatesAndOpensTheChosenOne(int builtInLevels)
	{
		string resources = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
		if (builtInLevels < 6)
			Environment.SetEnvironmentVariable("UNITY_RESOURCES", ResourcesWithLevels(builtInLevels));
		GameRun game;
		try
		{
			game = new GameRun();
		}
		finally
		{
			Environment.SetEnvironmentVariable("UNITY_RESOURCES", resources);
		}
		// The loaded level count reflects the trimmed copy.
		Assert.Equal(builtInLevels, LevelData.TextAssets.Length);
		game.Do("click Splash", "wait 1", "click Create", "wait 2", "click Level0");

		List<Player.Visible> thumbnails = Thumbnails(game);
		// The popup still shows six templates, whatever the number of built-in levels.
		Assert.Equal(6, thumbnails.Count);
		for (int template = 0; template < thumbnails.Count; template++)
			Assert.Equal(Drawn(LevelData.TemplateTextAssets[template]), Shown(thumbnails[template]));

		// The fourth template (index 3) is clicked at its exact centre, formatted in the invariant
		// culture.
		game.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}", thumbnails[3].Center.x, thumbnails[3].Center.y), "wait 2");
		Assert.Equal("LevelEditorMenu", MenuManager.Instance.CurrentMenuName);
		Assert.Equal(3, LevelData.CurrentTemplate);
	}
}
