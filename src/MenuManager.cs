using UnityEngine;
using System;

/* Manager for the overall menu system */
public class MenuManager : MonoBehaviour 
{
    /* Members */

    // Singleton Instance
    private static MenuManager instance = null;

    // Menu Management Members
    private Menu currentMenu = null;
    private Menu currentPopup = null;
    private Menu transitionMenu = null;

    // Screen Management
    private string currentMenuName = string.Empty;
    private string currentPopupName = string.Empty;
    private string previousMenuName = string.Empty; 
    private string previousPopupName = string.Empty;
    private string transitionMenuName = string.Empty;

    // Screen Transition Members
    private GameObject transitionQuad;
    private Texture2D transitionTexture1;
    private Texture2D transitionTexture2;
    private Timer transitionTimer;
    private Timer levelNameTimer;
    private Material transitionMaterial;
    /// <summary>
    /// Starting at 4 means the first frames run the wipe-in with an idle timer, so the screen stays
    /// covered until the timer passes its limit.
    /// </summary>
    private int transitionState = 4;

    // GUIQuad Members
    private string levelName = string.Empty;
    private GUITextQuad levelNameQuad;
    private bool fadeInLevelName = false;
    private bool fadeOutLevelName = false;

    // Banner Management
    private Vector2 bannerQuadResolution;
    private Vector3 bannerQuadSize;
    private Vector2 platformResolution;
    private GameObject bannerQuad = null;
    private Material bannerMaterial;

    // Tracked Values
    private Vector2 topLeft;
    private Vector2 screenSize;

    //Menu Holders
    private GameObject menuHolder;
    private GameObject popupHolder;



    /**************************************
       functions
    **************************************/

    /* Properties */

    // Checks singleton
    public static MenuManager Instance
    {
        get
        {
            return instance;
        }
    }

    // Check transition status
    public bool IsTransitioning
    {
        get
        {
            // States 0 to 4 run a transition; Update moves it one step per frame, and 5 is the
            // idle state that StopTransition's caller leaves behind.
            return (transitionState != 5);
        }
    }

    // Holder Object Access
    public GameObject MenuHolder
    {
        get
        {
            return menuHolder;
        }
    }

    public GameObject PopupHolder
    {
        get
        {
            return popupHolder;
        }
    }


    // Access to Screen Management

    // Gets the current menu
    public string CurrentMenuName
    {
        get
        {
            return currentMenuName;
        }
    }

    // Gets the current popup
    public string CurrentPopupName
    {
        get
        {
            return currentPopupName;
        }
    }

    // Gets and sets the previous menu
    // (sets for purposes of forcing transition)
    public string PreviousMenuName
    {
        get
        {
            return previousMenuName;
        }
        set
        {
            previousMenuName = value;
        }        
    }

    // Gets the previous popup
    public string PreviousPopupName
    {
        get
        {
            return previousPopupName;
        }
    }

    // Sets the new current menu
    public Menu CurrentMenu
    {
        get
        {
            return currentMenu;
        }

        set
        {
            // Reset previous menu for future checks
            previousMenuName = currentMenuName;

            if (currentMenu != null)
            {
                // This compares the new menu's type name with the name that was just copied into
                // previousMenuName. Setting the same menu type again therefore skips Disable and
                // keeps it running.
                if (value != null && value.GetType().ToString() != previousMenuName)
                {
                    // Disable old menu
                    currentMenu.Disable();
                }

                // Unload unnecessary assets
                System.GC.Collect();
                Resources.UnloadUnusedAssets();
            }

            // Assign new menu
            currentMenu = value;

            if (currentMenu != null)
            {
                // The type name is the key that the transition and input code compare against
                // strings such as "InGameMenu", so renaming a menu class breaks those checks.
                currentMenuName = value.GetType().ToString();
            }
            else
            {
                currentMenuName = string.Empty;
            }
        }
    }

    // Sets the new current popup
    public Menu CurrentPopup
    {
        get
        {
            return currentPopup;
        }

        set
        {
            // Reset previous popup for future checks
            previousPopupName = currentPopupName;

            if (currentPopup != null)
            {
                // Disable old popup
                currentPopup.Disable();
            }

            // Assign new popup
            currentPopup = value;

            if (currentPopup != null)
            {
                currentPopupName = value.GetType().ToString();
            }
            else
            {
                currentPopupName = string.Empty;
            }
        }
    }


    /* Core */

    // Called before program start
    void Awake() 
	{
        // Assign singleton
        instance = this;

        // Load GUI resources
        GUIItem.LoadResources();

        // Load level resources
        LevelData.LoadResources();
        LevelData.LoadTextAssets();

        // Load font resources
        FontHandler.LoadFonts();

        // Init data handle system
        HandleData.Init();

        // Init trophy system
        TrophyData.InitTrophies();

        // Sets up database through username
        Database.Instance.SetUsername();

        // Init facebook system
        GameManager.Instance.FacebookSystem.Init();

        // Init screen transition
        InitTransition();

        // Init base directories
        HandleData.AddDirectory("Levels");
        HandleData.AddDirectory("LevelInfo");

        // Init holders
        menuHolder = new GameObject("MenuHolder");
        popupHolder = new GameObject("PopupHolder");

        // Init menu objects
        InitMenus();

        // Reset camera
        SetCamera();

        // Initial menu setup
        CurrentPopup = null;
        // InitMenus leaves the last registered menu and popup as current. Clearing them here and
        // then setting the splash menu disables those leftovers.
        CurrentMenu = GetComponent<SplashMenu>();
        // The setter never enables the new menu, so callers must call Enable themselves.
        currentMenu.Enable();
    }

    // Called first update
	void Start() {}



    /* Initializers */


    /* Called to initialize all menus */
    private void InitMenus()
    {
        // Init main menu
        InitMenu(gameObject.AddComponent<SplashMenu>());
        InitMenu(gameObject.AddComponent<MainMenu>());
        InitMenu(gameObject.AddComponent<SharedLevelsMenu>());
        InitMenu(gameObject.AddComponent<GiftMenu>());
        InitMenu(gameObject.AddComponent<UserLevelsMenu>());
		InitMenu(gameObject.AddComponent<LevelSelectMenu>());
		InitMenu(gameObject.AddComponent<CreditsMenu>());

        // Init secondary menus
        InitPopup(gameObject.AddComponent<CodePopup>());
        InitPopup(gameObject.AddComponent<LevelTemplatePopup>());

        // Init level editor manager
        LevelEditorManager.Instance.Init(false);
        InitMenu(LevelEditorManager.Instance.gameObject.GetComponent<LevelEditorMenu>());
        InitPopup(gameObject.AddComponent<SavePopup>());

        // Initialize game manager
        GameManager.Instance.Init(false);
        InitMenu(gameObject.AddComponent<InGameMenu>());
        InitPopup(gameObject.AddComponent<PausePopup>());
        InitPopup(gameObject.AddComponent<LevelCompletePopup>());
        
        // Reset camera
        SetPopupCamera();

        // Init popup menus
        InitPopup(gameObject.AddComponent<UserNamePopup>());
        InitPopup(gameObject.AddComponent<ErrorPopup>());
        InitPopup(gameObject.AddComponent<WaitingPopup>());
        InitPopup(gameObject.AddComponent<MessagePopup>());
        InitPopup(gameObject.AddComponent<PublishPopup>());
        InitPopup(gameObject.AddComponent<RateTagPopup>());
        InitPopup(gameObject.AddComponent<TestCompletePopup>());
    }

    /* Called when initializing a menu */
    private void InitMenu(Menu _menu)
    {
        // Init is called through the property, so it relies on the setter having just stored
        // _menu.
        CurrentMenu = _menu;
        CurrentMenu.Init(this);
    }

    /* Called when initializing a popup */
    private void InitPopup(Menu _popup)
    {
        CurrentPopup = _popup;
        CurrentPopup.Init(this);
    }
    
    /* Called when initializing transition */
    private void InitTransition()
    {
        // Init quad
        transitionQuad = (GameObject)Instantiate(LevelData.QuadPrefab);
        transitionQuad.name = "screen transition";

        // Set quad to face backwards
        transitionQuad.transform.eulerAngles = new Vector3(0, 180, 0);

        // Update screen tracking
        UpdateScreen();

        // Init tracked starting values
        transitionQuad.transform.position = SetPositionMiddle(0.5f, 0.5f, -8, Camera.main.aspect * 25, 25, transitionQuad);

        // Init textures
        transitionTexture1 = (Texture2D)Resources.Load("Textures/Effects/sketchfade");
        transitionTexture2 = (Texture2D)Resources.Load("Textures/Effects/sketchfade_invert");

        // Init material
        transitionQuad.renderer.material = (Material)Resources.Load("Materials/transition");
        transitionMaterial = transitionQuad.renderer.material;
        transitionMaterial.mainTexture = transitionTexture1;
        // A cutoff of 1 hides the quad; the wipe lowers the cutoff to reveal the sketch texture.
        transitionMaterial.SetFloat("_Cutoff", 1);

        // Init fade timer
        transitionTimer = new Timer(GlobalData.TRANSITION_TIME);
        transitionTimer.Initialize();
        // Setting the time to the limit makes the timer read as already expired until Reset is
        // called.
        transitionTimer.SetTime(GlobalData.TRANSITION_TIME);

        // Init level word timer
        levelNameTimer = new Timer(GlobalData.LEVEL_NAME_TIME);
        levelNameTimer.Initialize();
        levelNameTimer.SetTime(GlobalData.LEVEL_NAME_TIME);

        // Init level name text quad
        levelNameQuad = new GUITextQuad("LevelName", string.Empty, SetPositionMiddle(0.5f, 0.5f, -8, 1, 1, null),
                    GlobalData.Scale(46), GUIItem.TextPrefab, Color.white);
    }



    /* Update */

    // Called every frame
    void Update()
    {
        // Update screen transition
        UpdateTransition();

        // Update level name text
        if (fadeInLevelName == true)
        {
            if (levelNameQuad.GetAlpha() < 1)
            {
                levelNameQuad.SetAlpha(levelNameQuad.GetAlpha() + 0.1f);
            }
            // Ten steps of 0.1 may not land exactly on 1 in floating point. This test relies on
            // SetAlpha clamping the value, which is not shown, and otherwise the fade-in never
            // ends.
            if (levelNameQuad.GetAlpha() == 1)
            {
                fadeInLevelName = false;
            }
        }
        else if (fadeOutLevelName == true)
        {
            if (levelNameQuad.GetAlpha() > 0)
            {
                levelNameQuad.SetAlpha(levelNameQuad.GetAlpha() - 0.1f);
            }
            // Likewise, the fade-out only stops and disables the quad if the alpha reaches exactly
            // 0.
            if (levelNameQuad.GetAlpha() == 0)
            {
                fadeOutLevelName = false;
                levelNameQuad.Disable();
            }
        }

    }



    /* Banner Fucntions */


    /* Checks to see if temp banner is visible */
    public bool IsTempBannerVisible()
    {
        return false;
    }

    /* Called to create and show temp banner */
    public void ShowTempBanner()
    {
        
    }

    /* Called to disable temp banner */
    public void HideTempBanner()
    {
       
    }

    /* Called when a transition is initiated */
    public void StartTransition(Menu _transitionMenu)
    {
        // Restarting at state 0 aborts any transition already in progress.
        transitionState = 0;
        transitionTimer.Reset();
        transitionTimer.SetStart(true);

        // Hold on to passed menu
        transitionMenu = _transitionMenu;

        // Assign transition screen name
        if (transitionMenu != null)
        {
            transitionMenuName = transitionMenu.GetType().ToString();
        }
        else
        {
            transitionMenuName = string.Empty;
        }

        // Rid input
        GameManager.Instance.InputSystem.InputEnabled = false;

        // Audio Handle
        if (transitionMenuName == "InGameMenu")
        {
            AudioManager.Instance.FadeSoundOut("MusicEditor");
            AudioManager.Instance.FadeSoundOut("MusicMenu");
        }
        if (transitionMenuName == "LevelEditorMenu")
        {
            AudioManager.Instance.FadeSoundOut("MusicMenu");
            AudioManager.Instance.FadeSoundOut("MusicIngame1");
            AudioManager.Instance.FadeSoundOut("MusicIngame2");
        }
        if (transitionMenuName == "UserLevelsMenu")
        {
            AudioManager.Instance.FadeSoundOut("MusicEditor");
        }
        if (transitionMenuName == "MainMenu")
        {
            // Just to be safe...
            AudioManager.Instance.FadeSoundOut("MusicIngame1");
            AudioManager.Instance.FadeSoundOut("MusicIngame2");
            AudioManager.Instance.FadeSoundOut("MusicEditor");
        }
    }

    /* Called during a transition */
    private void UpdateTransition()
    {
        // Update state
        switch (transitionState)
        {
            // Start fade out
            case 0:

                // Start fade out timer
                transitionTimer.Reset();
                transitionTimer.SetStart(true);

                // Set first transition texture
                transitionMaterial.mainTexture = transitionTexture1;

                // Update alpha after fade
                transitionMaterial.SetFloat("_Cutoff", 1f - transitionTimer.GetPercentage());

                // Update screen information
                UpdateScreen();

                // Slam the transition to the screen
                transitionQuad.transform.position = SetPositionMiddle(0.5f, 0.5f, -8, Camera.main.aspect * 25, 25, transitionQuad);

                // Update existing banner position
                if (bannerQuad != null)
                {
                    bannerQuad.transform.position = SetPositionMiddle(0.5f, bannerQuadSize.z, -7, bannerQuadSize.x, bannerQuadSize.y, bannerQuad);
                }

                // The step to state 1 happens in the same frame, so state 0 lasts for only one
                // Update call.
                transitionState++;
                break;

            // Mid transition
            case 1:

                // Update alpha after fade
                transitionMaterial.SetFloat("_Cutoff", 1f - transitionTimer.GetPercentage());

                // Check if done transitioning
                if (transitionTimer.ExceedsLimit(true))
                {
                    // Transition to new menu
                    transitionMaterial.SetFloat("_Cutoff", 0);
                    transitionState++;

                    // Preset level name
                    if (transitionMenu != null)
                    {
                        if (transitionMenuName == "InGameMenu")
                        {
                            // Reset level name timer
                            levelNameTimer.Reset();

                            if (LevelData.CurrentLevel != -1)
                            {
                                // Levels are stored from index 0 and shown from 1, so index 4 is
                                // displayed as "Level 5".
                                levelName = "Level " + (LevelData.CurrentLevel+1) + 
                                                    "\n'" + LevelData.LevelNames[LevelData.CurrentLevel] + "'";
                            }
                            else if (LevelData.CurrentServerLevel != null)
                            {
                                levelName = "'" + LevelData.CurrentServerLevel.LevelName +
                                                     "'\nby " + LevelData.CurrentServerLevel.UserID;
                            }
                            else
                            {
                                // Clear level name text
                                levelName = string.Empty;
                                levelNameQuad.UpdateText(string.Empty);

                                // Disable text
                                levelNameQuad.Disable();

                                // Reset level name timer
                                levelNameTimer.SetTime(GlobalData.LEVEL_NAME_TIME);

                                // Disable showing level name
                                fadeInLevelName = false;
                                fadeOutLevelName = false;
                            }

                            // Plop into position
                            levelNameQuad.UpdateText(levelName, SetPositionMiddle(0.5f, 0.5f, -8, 1, 1, null));

                            // Slowly update quad
                            levelNameQuad.Enable();
                            fadeInLevelName = true;
                            fadeOutLevelName = false;
                        }
                        else if (transitionMenuName == "LevelSelectMenu")
                        {
                            // Reset level name timer
                            levelNameTimer.Reset();

                            // Clear level name text
                            levelName = "Loading...";
                    
                            // Snap into position
                            levelNameQuad.UpdateText(levelName, SetPositionMiddle(0.5f, 0.5f, -8, 1, 1, null));

                            // Immediately update alpha value
                            levelNameQuad.Enable();
                            fadeInLevelName = true;
                            fadeOutLevelName = false;
                        }

                        // Or disable text quad (outside of ingame transition)
                        else
                        {
                            // Clear level name text
                            levelName = string.Empty;
                            levelNameQuad.UpdateText(string.Empty);

                            // Disable text
                            levelNameQuad.Disable();

                            // Reset level name timer
                            levelNameTimer.SetTime(GlobalData.LEVEL_NAME_TIME);

                            // Disable showing level name
                            fadeInLevelName = false;
                            fadeOutLevelName = false;
                        }
                    }
                    else
                    {
                        // Clear level name text
                        levelName = string.Empty;
                        levelNameQuad.UpdateText(string.Empty);

                        // Disable text
                        levelNameQuad.Disable();

                        // Reset level name timer
                        levelNameTimer.SetTime(GlobalData.LEVEL_NAME_TIME);
                    }

                    // Start level name timer
                    levelNameTimer.SetStart(true);
                }
                break;

            // Continue displaying level name
            case 2:
                // The switch waits for both the name display time and any music fade started in
                // StartTransition to finish.
                if (levelNameTimer.ExceedsLimit(true) && AudioManager.Instance.IsFading == false)
                {
                    // Stop level name timer
                    levelNameTimer.SetStart(false);

                    // Slowly update alpha
                    fadeOutLevelName = true;

                    // Init level select menu
                    CurrentPopup = null;
                    SetCamera();
                    if (transitionMenuName == "InGameMenu")
                    {
                        GameManager.Instance.Init(true);
                    }

                    if (transitionMenu != null)
                    {
                        CurrentMenu = transitionMenu;

                        // The setter does not disable the menu when moving from InGameMenu to
                        // InGameMenu, such as when replaying a level. It is left enabled and only
                        // its click count is reset.
                        if (previousMenuName == "InGameMenu" && currentMenuName == "InGameMenu")
                        {
                            // Reset clicks in level
                            ((InGameMenu)currentMenu).UpdateClickCount(0);

                            // Move from popup menu overlay to fool next check
                            previousMenuName = "LevelSelectMenu";
                        }
                        else
                        {
                            CurrentMenu.Enable();
                        }
                    }

                    // Start testing level
                    if (transitionMenuName == "LevelEditorMenu")
                    {
                        if (LevelData.CurrentTemplate != -1)
                        {
                            GetComponent<UserLevelsMenu>().StartTemplate();
                        }
                        else
                        {
                            GetComponent<UserLevelsMenu>().StartLevel();
                        }
                    }

                    // Testing (automatically load editor)
                    else if (transitionMenuName == string.Empty && GameManager.Instance.LevelSystem.EditorMode == true)
                    {
                        // Move to the publish screen
                        if (((LevelEditorMenu)CurrentMenu).PublishMode == false)
                        {
                            ((LevelEditorMenu)CurrentMenu).ActivatePublishMode();
                        }

                            // Go back to level editor
                        else
                        {
                            ((LevelEditorMenu)CurrentMenu).BackToLevelEditor();
                        }
                    }

                    // Update screen information
                    UpdateScreen();

                    // Slam the transition to the screen
                    transitionQuad.transform.position = SetPositionMiddle(0.5f, 0.5f, -8, Camera.main.aspect * 25, 25, transitionQuad);

                    // Update existing banner position
                    if (bannerQuad != null)
                    {
                        bannerQuad.transform.position = SetPositionMiddle(0.5f, bannerQuadSize.z, -7, bannerQuadSize.x, bannerQuadSize.y, bannerQuad);
                    }
                    transitionState++;


                    // Snap into position
                    levelNameQuad.UpdateText(levelName, SetPositionMiddle(0.5f, 0.5f, -8, 1, 1, null));
                }

                // Fadeout level name early
                else if (transitionMenuName != "LevelSelectMenu" &&
                    levelNameTimer.GetTime() > GlobalData.LEVEL_NAME_TIME - 0.4f &&
                    fadeOutLevelName == false && levelNameQuad.TextQuad.active == true
                    && levelNameQuad.GetAlpha() == 1)
                {
                    // Slowly update alpha
                    fadeOutLevelName = true;
                }
                break;

            // Start fadein
            case 3:

                // Start fade out timer
                transitionTimer.Reset();
                transitionTimer.SetStart(true);

                // Set second transition texture
                transitionMaterial.mainTexture = transitionTexture2;

                // Update alpha after fade
                transitionMaterial.SetFloat("_Cutoff", transitionTimer.GetPercentage());

                transitionState++;
                break;

            // Mid transition
            case 4:

                // Check if material has been disabled (BUGFIX: floating point exception)
                if (transitionMaterial != null)
                {
                    // Update alpha after fade
                    transitionMaterial.SetFloat("_Cutoff", transitionTimer.GetPercentage());

                    // Check if done transitioning
                    if (transitionTimer.ExceedsLimit(true))
                    {
                        // Transition finished
                        transitionState++;
                        StopTransition();
                        GameManager.Instance.TriggerMusic();
                    }
                }
                break;
        }
    }

    /* Called to stop transitioning */
    private void StopTransition()
    {
        transitionMaterial.SetFloat("_Cutoff", 1);
        transitionTimer.SetStart(false);

        // Allow input
        GameManager.Instance.InputSystem.InputEnabled = true;
    }



    /* Camera */


    /* Called on first setup and when returning from popup to menu */
    public void SetCamera()
    {
        // The popup camera keeps the same orthographic size, so the two cameras differ only in
        // position.
        Camera.main.transform.position = new Vector3(0, 0, -10);
        Camera.main.orthographicSize = 2.5f;
    }

    /* Called when a popup is selected */
    public void SetPopupCamera()
    {
        // The camera is centred on the grid, offset by half a cell. For example, with WIDTH 10 and
        // 5 columns, x = 5 − 1 = 4.
        Camera.main.transform.position = new Vector3(GlobalData.WIDTH * 0.5f - GlobalData.WIDTH / (GlobalData.COLUMNS * 2),
           -(GlobalData.HEIGHT * 0.5f - GlobalData.HEIGHT / (GlobalData.ROWS * 2)), -10);
        Camera.main.orthographicSize = 2.5f;
    }



    /* Misc Functions */


    /* Called to calculate vector for middle screen */
    private Vector3 SetPositionMiddle(float x, float y, float z, float width, float height, GameObject obj)
    {
        if (obj != null)
        {
            // This scales the object as a side effect; passing null only computes the position.
            obj.transform.localScale = new Vector3(width, height, 1);
        }
        // x and y are fractions of the view measured from the top-left corner, so (0.5, 0.5) is
        // the centre of the camera's current view.
        return new Vector3(topLeft.x + screenSize.x * x,
                                   topLeft.y + screenSize.y * y, z);
    }

    /* Called to calculate the topleft */
    private void UpdateScreen()
    {
        // This must be called again after any camera move; otherwise the positions computed
        // afterwards use the old view.
        topLeft = GlobalData.TopLeft(Camera.main.orthographicSize, Camera.main.transform.position.x, Camera.main.transform.position.y);
        screenSize = GlobalData.ScreenSize(Camera.main.orthographicSize, Camera.main.transform.position.x, Camera.main.transform.position.y);
    }

    /* Called to get position from mouse point */
    private Vector3 GetPositionFromMouse(Vector2 mousePosition, float z)
    {
        // Screen y runs upward from the bottom, so it is flipped to a fraction measured down from
        // the top, as GetPosition expects.
        return GetPosition(mousePosition.x / Screen.width, 
                                   (Screen.height - mousePosition.y) / Screen.height, z);
    }

    /* Called to get position from x, y and z */
    private Vector3 GetPosition(float x, float y, float z)
    {
        return new Vector3(topLeft.x + screenSize.x * x,
                            topLeft.y + screenSize.y * y, z);
    }
}
