/*
 * Static game-wide settings: fixed grid, timing, ball and credit constants, mutable audio and ad
 * flags, and helpers that turn a camera's orthographic size into world-space screen corners.
 * SetResolution caches the screen's aspect ratio and a height scale, and the corner helpers call
 * it lazily while the cached ratio is still 0, the default for a static float.
 */
using UnityEngine;

public class GlobalData
{
	public static float scale_factor;
	public static float screen_resolution;
	
    public static readonly float CAMERA_LITE_OFFSET = 0.39f;
    public static bool isLiteVersion = false;
    
    public static readonly int GRID_SIZE = 32;
    public static readonly int COLUMNS = 26;
    public static readonly int ROWS = 20;
    public static readonly Vector2 INGAME_TILE_SIZE = new Vector2(0.2f, 0.2f);
    /// <summary>
    /// The playfield in world units: 0.2 × 26 = 5.2 wide and 0.2 × 20 = 4 high.
    /// </summary>
    public static readonly float WIDTH = (INGAME_TILE_SIZE.x * COLUMNS);
    public static readonly float HEIGHT = (INGAME_TILE_SIZE.y * ROWS);
    
    public static readonly float TRANSITION_TIME = 0.4f;
    public static readonly float LEVEL_NAME_TIME = 1.65f;
    public static readonly float INPUT_HOLD_TIME = 0.28f;
    
    public static readonly float BALL_DEFAULT_SPEED = 1.1f;
    public static readonly float BALL_SLOW_SPEED = 0.8f;
    public static readonly int MAX_ACTIVE_BALLS = 2;
    public static readonly int EDITOR_BALL = 4;
    public static readonly int MAX_DEATHS_BEFORE_SLOWDOWN = 4;
    public static readonly int NUMBER_OF_TAGS = 8;
    public static readonly int NUM_STARS = 5;
    
    public static readonly int SHARED_CREDITS = 999;
    public static readonly int SHARED_CREDITS_LITE = 5;
    public static readonly int INTERSTITIAL_FREQUENCY = 0;
    
    public static bool MusicEnabled = true;
    public static bool SoundEnabled = true;
    public static bool AdsEnabled = false;
    public static int LevelsPlayedSinceLastAd = 0;
    
    public static readonly string IOS_BUY_URL = "http://itunes.apple.com/us/app/ichi/id507985242?ls=1&mt=8";
    public static readonly string IOS_GIFT_URL = "http://itunes.apple.com/us/app/ichi/id507985242?ls=1&mt=8";
    public static readonly string ANDROID_BUY_URL = "https://play.google.com/store/apps/details?id=com.gartevia.ichi";
    public static readonly string ANDROID_GIFT_URL = "https://play.google.com/store/apps/details?id=com.gartevia.ichi";
    
    /// <summary>
    /// Returns its argument unchanged; scale_factor is not applied here.
    /// </summary>
    public static int Scale(int size)
	{
		return size;
	}
    
    public static void SetResolution()
	{
		// Recomputed only when called, so a later change in screen size needs another call.
		// Example: 960×640 gives an aspect of 1.5 and a scale_factor of 640 / 640 = 1.
		screen_resolution = (float)Screen.width / (float)Screen.height;
		scale_factor = (float)Screen.height / 640;
	}
	
	public static Vector2 TopLeft(float orthographicSize, float x, float y)
	{
		// Sets the aspect ratio on first use, as BottomRight does.
		if(screen_resolution == 0f)
			SetResolution();
		
		// With orthographic size 5 and aspect 1.5 this gives (-7.5 + x, 5 + y): half the view
		// width left of and half the view height above the offset point.
		return new Vector2(0 - (orthographicSize * screen_resolution) + x, orthographicSize + y);
	}
	
	public static Vector2 BottomRight(float orthographicSize, float x, float y)
	{
		if(screen_resolution == 0f)
			SetResolution();
		
		return new Vector2((orthographicSize * screen_resolution) + x, 0 - orthographicSize + y);
	}
	
	public static Vector2 ScreenSize(float orthographicSize, float x, float y)
	{
		// The x and y offsets cancel, so size 5 and aspect 1.5 give (15, -10); y comes out
		// negative because the top edge is subtracted from the bottom one.
		return BottomRight(orthographicSize, x, y) - TopLeft(orthographicSize, x, y);
	}
}
