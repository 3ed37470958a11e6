/*
 * Checks that a fresh game opens on the splash screen and that one click, after a second's wait,
 * shows each listed main menu button.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void SplashLeadsToMainMenuOnClick()
	{
		GameRun game = new GameRun();
		Assert.True(game.Shows("Splash"));

		game.Do("click Splash");
		game.Do("wait 1");

		Assert.False(game.Shows("Splash"));
		foreach (string button in new[] { "StartGame", "Shared", "Create", "Credits", "Facebook", "Twitter", "back" })
			Assert.True(game.Shows(button), button);
	}
}
