/*
 * Shows the result screen after a level is won, with a trophy, the tap count and the level
 * thumbnail, and offers next level, replay and level select. Init builds every quad and text with
 * placeholder content. Enable fills in the trophy, thumbnail and tap count from LevelData and
 * records the result through HandleData and Achievements. Update reacts to a released click on one
 * of the three buttons, and each path stops the score counter. While the popup is up, Enable and
 * Disable switch the in-game menu's options off and back on.
 */
using UnityEngine;

/// <summary>
/// Popup for when a level is won. Shows the trophy, the number of taps and the level thumbnail,
/// with buttons for the next level, replaying and selecting a level.
/// </summary>
public class LevelCompletePopup : Menu
{
    #region Variables
    private GUIQuad next;
    private GUIQuad quit;
    private GUIQuad image;
    private GUIQuad retry;
    private GUIQuad background;
    private GUIQuad cup;
    /// <summary>A dash line prefab.</summary>
    private GameObject dash;

    /// <summary>Subdivisions of the button boundaries horizontally.</summary>
    private int horizontal = 10;
    /// <summary>Subdivisions of the button boundaries vertically.</summary>
    private int vertical = 2;
    /// <summary>Subdivisions of the popup background horizontally.</summary>
    private int horizontalBG = 24;
    /// <summary>Subdivisions of the popup background vertically.</summary>
    private int verticalBG = 18;
    /// <summary>
    /// Trophy textures by rank: index 0 bronze, 1 silver, 2 gold. Enable picks one with the trophy
    /// value minus one.
    /// </summary>
    private Texture2D[] trophies = new Texture2D[3];

    /// <summary>The GameObject that holds all of the popup's elements.</summary>
    private GameObject levelCompletePopup;
    #endregion

    #region Methods
    /// <summary>
    /// Initializes the popup.
    /// </summary>
    public override void Init(MenuManager _manager)
    {
        manager = _manager;

        // Make the menu holder object and set it's menu component.
        levelCompletePopup = new GameObject();
        levelCompletePopup.name = "levelCompletePopup";
        // Set the popup to be a child of the object that holds all the popups.
        levelCompletePopup.transform.parent = manager.PopupHolder.transform;

        InitPrefabs();

        // Set the viewport of the camera's y bounds, so it fits the aspect ratio.
        UpdateScreen();

        // The next line sets the depth of the last entry in GUIQuads, which relies on
        // InitScoreButton adding its quad last.
        InitScoreButton(levelCompletePopup.transform);
        GUIQuads[GUIQuads.Count - 1].Depth = popupItemDepth;

        // Next level sits to the right and Replay to the left at the same height; Select level is
        // centred lower down.
        next = InitButton(levelCompletePopup.transform, next, quadPrefab, new Vector3(1.22f, -0.65f, 0.0f), popupItemDepth, horizontal, vertical, 1.0f, 1.0f, true, "NEXT");
        AddText(next.transform.position, "NEXT", "Next level", GlobalData.Scale(34), GUIItem.NormalTextColor, next.transform);

        retry = InitButton(levelCompletePopup.transform, retry, quadPrefab, new Vector3(-1.22f, -0.65f, 0.0f), popupItemDepth, horizontal, vertical, 1.0f, 1.0f, true, "RETRY");
        AddText(retry.transform.position, "RETRY", "Replay", GlobalData.Scale(34), GUIItem.NormalTextColor, retry.transform);

        quit = InitButton(levelCompletePopup.transform, quit, quadPrefab, new Vector3(0.0f, -1.5f, 0.0f), popupItemDepth, horizontal, vertical, 1.0f, 1.0f, true, "QUIT");
        AddText(quit.transform.position, "QUIT", "Select level", GlobalData.Scale(34), GUIItem.NormalTextColor, quit.transform);


        // Make the pop-up's background.
        InitPopupBackground(levelCompletePopup.transform, horizontalBG, verticalBG, popupBackgroundDepth);

        // Both side counts must be set before InitImageRectangle reads them below.
        horiImageSides = 7;
        vertImageSides = 7;
        GUIQuads.Add(image = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
        image.Init(levelCompletePopup.transform, "image", SetPositionMiddle(0.5f, 0.5f, 6, 9.2f / 2.0f, image));
        // Subtracting a negative y moves up, so the thumbnail sits 1.525 left of and 0.925 above
        // the popup centre.
        InitImageRectangle(image, popup.transform.position - new Vector3(1.525f, -0.925f, 0f), horiImageSides, vertImageSides, image.transform.localScale.x, image.transform.localScale.y);
        image.Depth = popupItemDepth;

        GUIQuads.Add(background = GUIItem.AddBackgroundSquare(levelCompletePopup, 0));
        SetPositionMiddle(0.5f, 0.5f, 100, 100, background);
        background.Depth = backgroundDepth;

        // Make shine.
        GameObject shine;
        // The shine uses the same x and y as the cup and is tinted mid grey at alpha 0.375 to
        // soften it.
        shine = popup.AddChild(childQuadPrefab, (Texture2D)Resources.Load("Textures/Menu/shine"), 18f, new Vector3(-0.9f, 0.9f, 0.5f));
        shine.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.375f));

        trophies[0] = (Texture2D)Resources.Load("Textures/Menu/score_cup_bronze");
        trophies[1] = (Texture2D)Resources.Load("Textures/Menu/score_cup_silver");
        trophies[2] = (Texture2D)Resources.Load("Textures/Menu/score_cup_gold");
        // The cup starts out bronze, and Enable swaps in the earned trophy each time.
        cup = popup.AddQuadChild(quadPrefab, trophies[0], 5f, new Vector3(-0.9f, 0.9f, 0.75f));
        
        AddText(popup.transform.position + new Vector3(0.9f, 1.6f, -1f), "CLEARED", "Level cleared!", GlobalData.Scale(34), GUIItem.NormalTextColor, popup.transform);

        // The "X" is a placeholder that Enable replaces with the real tap count.
        AddText(popup.transform.position + new Vector3(0.9f, 0.2f, -1f), "TAPS", "You did it in X taps!", GlobalData.Scale(30), GUIItem.NormalTextColor, popup.transform);

        // The dash line is parented to the holder, and Enable and Disable show and hide it
        // directly.
        dash = (GameObject)Instantiate(Resources.Load("Prefabs/GUI/DashLine"));
        dash.transform.position = popup.transform.position - new Vector3(0f, 0.1f, 0.5f);
        dash.transform.parent = levelCompletePopup.transform;
    }

    /// <summary>
    /// Updates the popup.
    /// </summary>
    public override void Update()
    {
        // Look for button input.
        if (Input.GetMouseButtonUp(0))
        {
            if (next.MouseTouch(GetPositionFromMouse(Input.mousePosition, popupItemDepth)))
            {
                // On the last level, for example index 9 of 10 assets, it jumps to the final page
                // of level select. Otherwise it loads the next asset, for example index 4 becomes
                // 5, and returns to the game.
                if (LevelData.CurrentLevel == LevelData.TextAssets.Length - 1)
                {
                    currentPage = numPages;
                    ToMenu(manager.GetComponent<LevelSelectMenu>());
                }
                // Otherwise, just go to the next level.
                else if (LevelData.CurrentLevel + 1 < LevelData.TextAssets.Length)
                {
                    LevelData.CurrentLevel++;
                    LevelData.ConvertTextAssetToLevel(LevelData.TextAssets[LevelData.CurrentLevel]);
                    ToMenu(manager.GetComponent<InGameMenu>());
                }
                // The score animation is stopped whichever branch was taken.
                ScoreText.TextQuad.GetComponent<ScoreAnimation>().StopCounting();
            }
            if (retry.MouseTouch(GetPositionFromMouse(Input.mousePosition, popupItemDepth)))
            {
                // Replay closes the popup before resetting, so the same level restarts in the
                // current menu.
                manager.CurrentPopup = null;
                GameManager.Instance.LevelSystem.ResetLevel();
                ScoreText.TextQuad.GetComponent<ScoreAnimation>().StopCounting();
            }
            if (quit.MouseTouch(GetPositionFromMouse(Input.mousePosition, popupItemDepth)))
            {
                ToMenu(manager.GetComponent <LevelSelectMenu>());
                ScoreText.TextQuad.GetComponent<ScoreAnimation>().StopCounting();
            }
        }
    }

    public override void Enable()
    {
        // Options of the in-game menu stay off while the result is shown, and Disable turns them
        // back on.
        if (manager.CurrentMenuName == "InGameMenu")
        {
            ((InGameMenu)manager.CurrentMenu).DisableOptions();
        }
        // GetTrophy must return 1 to 3 here; for example 3 gives index 2, the gold cup.
        cup.SetTexture(trophies[TrophyData.GetTrophy(LevelData.CurrentLevel, LevelData.ClickCount) - 1]);
        image.SetTexture(LevelData.TempThumb);
        // The played state is saved with the same trophy value that picked the cup.
        HandleData.SetLevelPlayed(LevelData.CurrentLevel, TrophyData.GetTrophy(LevelData.CurrentLevel, LevelData.ClickCount));
        // For example, a ClickCount of 12 gives "You did it in 12 taps!".
        UpdateText("TAPS", "You did it in " + LevelData.ClickCount + " taps!");
        
        Achievements.CheckAchievements();
        Achievements.UpdateScore();

        // This counts every time the popup is enabled, which means every level won.
        GlobalData.LevelsPlayedSinceLastAd++;
        dash.active = true;

        // The banner is hidden only when both the lite flag and the ads flag are set.
        if (GlobalData.isLiteVersion && GlobalData.AdsEnabled)
        {
            GameManager.Instance.AdvertSystem.HideBanner();
        }
        base.Enable();
    }

    public override void Disable()
    {
        // Mirrors Enable: turns the in-game options back on and hides the dash before the base
        // Disable.
        if (manager.CurrentMenuName == "InGameMenu")
        {
            ((InGameMenu)manager.CurrentMenu).EnableOptions();
        }
        dash.active = false;
        base.Disable();
    }
    #endregion
}
