/*
 * Shows a paged 5-by-2 grid of levels from a server under five tabs (newest, popular, best rated,
 * last played and codes), with a preview panel for the selected level that also acts as its play
 * button. Enable rebuilds every quad through InitAssets and starts a timer. When the timer
 * expires, Update opens the remembered tab, which clears the grid, spins load icons and asks
 * Database for the current page. Results come back through UpdateLevels, which fills thumbnails
 * and stars, adds a page when the page is full and previews the first level. Clicks are read on
 * mouse release and ignored while loadData is set or a popup is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class SharedLevelsMenu : Menu {

    private GUIQuad preview;
    private GUIQuad previewImage;
    private GUIQuad previewRating;
    private GUIQuad play;
    /// <summary>
    /// Preview panel size in tiles, passed to AddRectangleButton; its click bounds add two tiles in
    /// each direction.
    /// </summary>
    private int horiSidesPreview;
    private int vertSidesPreview;
    private GameObject sharedLevelsMenu;
    /// <summary>
    /// Width of each tab in tiles, in the same order as tabsText and the Tabs.TabsSharedLevel
    /// indices used for tabQuads and tabsActive.
    /// </summary>
    private List<int> horiTabs;
    private List<bool> tabsActive;
    private List<string> tabsText;
    /// <summary>
    /// Index of the raised tab, or -1 before any tab has been opened; UpdateTabs treats -1 as a
    /// request for Newest.
    /// </summary>
    private int tabActive;
    private List<GUIQuad> tabQuads;
    /// <summary>
    /// Running sums for InitTabs, which adds onto them, so InitAssets zeroes them before each
    /// rebuild.
    /// </summary>
    private int totalWidth;
    private float currentTotal;
    private int tabIter;
    /// <summary>
    /// Buffers of ten entries that Database fills with one page of results for each source.
    /// </summary>
    private ServerLevel[] newLevels;
    private ServerLevel[] popularLevels;
    private ServerLevel[] bestRatedLevels;
    private ServerLevel[] codeLevels;
    private ServerLevel[] lastPlayedLevels;
    /// <summary>
    /// IDs of levels started here, newest first and capped at lastPlayedLimit; StartLevel builds
    /// the list and UpdateLevelData sends it joined by newlines.
    /// </summary>
    private List<string> lastPlayedIDs;
    private string lastPlayedLevelIDs;
    private int lastPlayedLimit;
    /// <summary>
    /// While true, Update ignores clicks other than back, and FixedUpdate spins the load icons.
    /// </summary>
    private bool loadData;
    /// <summary>
    /// One-shot delay after Enable before the first tab is loaded.
    /// </summary>
    private Timer updateTimer;
    private List<GUIQuad> ratingQuads;
    private GUIQuad tempRating;
    private GUIQuad[] tags;
    private Vector3 baseTagPosition;
    private GUIQuad downloadsIcon;
    /// <summary>
    /// One load icon for each of the ten grid slots, shared by all pages.
    /// </summary>
    private GUIQuad[] loadIcons;
    private Vector3 loadRotation;
    private Timer rotationTimer;
    /// <summary>
    /// The page on screen, or null while loading or cleared; slot indices of levelQuads index it
    /// directly.
    /// </summary>
    private ServerLevel[] levels;

    public SharedLevelsMenu() {
        horiSidesPreview = 23;
        vertSidesPreview = 6;
        horiTabs = new List<int> { 4, 4, 5, 5, 3 };
        tabsActive = new List<bool> { false, false, false, false, false };
        tabsText = new List<string> { "Newest", "Popular", "Best Rated", "Last Played", "Codes" };
        tabActive = -1;
        tabQuads = new List<GUIQuad>();
        newLevels = new ServerLevel[10];
        popularLevels = new ServerLevel[10];
        bestRatedLevels = new ServerLevel[10];
        codeLevels = new ServerLevel[10];
        lastPlayedLevels = new ServerLevel[10];
        lastPlayedIDs = new List<string>();
        lastPlayedLevelIDs = string.Empty;
        lastPlayedLimit = 10;
        updateTimer = new Timer(GlobalData.TRANSITION_TIME);
        ratingQuads = new List<GUIQuad>();
        tags = new GUIQuad[GlobalData.NUMBER_OF_TAGS];
        baseTagPosition = new Vector3(-1f, 0.705f, -2.5f);
        loadIcons = new GUIQuad[10];
        loadRotation = new Vector3(0f, 0f, 30f);
        rotationTimer = new Timer(0.08f);
    }

    /// <summary>
    /// Lets other code set the loading flag without touching the load icons or rotationTimer.
    /// </summary>
    public bool LoadData {
        set { loadData = value; }
    }

    public override void Init(MenuManager _manager) {
        manager = _manager;
        InitPrefabs();
        numHorizontal = 5;
        numVertical = 2;
        // When GlobalData.screen_resolution equals 800/600 the grid width is 0.615 of the screen,
        // and it shrinks as that value grows.
        horiWidth = 0.615f / (GlobalData.screen_resolution / (800f / 600f));
        vertHeight = 0.205f;
        vertOffset = 0.53f;
        horiSides = 3;
        vertSides = 3;
    }

    public void InitAssets() {
        // Reset so that InitLevelButtons builds all ten thumbnails again and InitTabs starts its
        // sums at zero, since Disable destroyed the old quads.
        previousNumLevels = 0;
        totalWidth = 0;
        currentTotal = 0f;
        sharedLevelsMenu = new GameObject();
        sharedLevelsMenu.name = "sharedLevelsMenu";
        sharedLevelsMenu.transform.parent = manager.MenuHolder.transform;
        UpdateScreen();
        InitArrows(sharedLevelsMenu.transform, 0.12f);
        // ResetPage disables arrowLeft, so it has to run after InitArrows.
        ResetPage();
        InitBackButton(sharedLevelsMenu.transform);
        InitScoreButton(sharedLevelsMenu.transform);
        // The flag is cleared before saving, so a finished shared level is rewarded only once even
        // if this menu is entered again.
        if (LevelData.ServerLevelPlayed) {
            HandleData.AddScore(1);
            LevelData.ServerLevelPlayed = false;
            HandleData.SharedLevelsPlayed++;
            HandleData.SaveGame();
            Achievements.CheckAchievements();
        }
        UpdateScore();
        InitLevelButtons(sharedLevelsMenu.transform);
        InitTabs();
        InitPreview();
        InitBackground(sharedLevelsMenu.transform, backgroundTex);
        guiQuadIterator = 0;
        // One hidden tag quad per tag index; UpdatePreview shows at most two of them.
        while (guiQuadIterator < tags.Length) {
            GUIQuads.Add(tags[guiQuadIterator] = GUIItem.InitTag(guiQuadIterator, 1.2f));
            tags[guiQuadIterator].transform.parent = sharedLevelsMenu.transform;
            tags[guiQuadIterator].Disable();
            guiQuadIterator++;
        }
        if (!updateTimer.Initialized) {
            updateTimer.Initialize();
        }
        // Both timers start stopped; Enable starts updateTimer and EnableLoadData starts
        // rotationTimer.
        updateTimer.SetStart(false);
        if (!rotationTimer.Initialized) {
            rotationTimer.Initialize();
        }
        rotationTimer.SetStart(false);
    }

    private void InitPreview() {
        // PreviewClicked tests clicks against this panel's bounds, so it doubles as the play
        // button.
        GUIQuads.Add(preview = ((GameObject) Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
        GUIItem.AddRectangleButton(horiSidesPreview, vertSidesPreview, preview.gameObject, 1f, 1f, 3, -1);
        preview.SetPosition(
            SetPositionMiddle(0.5f, 0.26f,
                              preview.transform.localScale.x,
                              preview.transform.localScale.y, preview));
        preview.Depth = menuItemDepth;
        preview.transform.parent = sharedLevelsMenu.transform;
        preview.SetBoundsScale(new Vector3(horiSidesPreview + 2, vertSidesPreview + 2, 0f));
        preview.GetComponent<GUIQuad>().Material.SetColor("_TintColor", GUIItem.NO_COLOR);
        InitImageRectangle(preview, 5, 5, 6f, 4.6f);
        // InitImageRectangle appends to imageQuads, so the last entry is the image just made.
        previewImage = imageQuads[imageQuads.Count - 1];
        previewImage.Depth = imageItemDepth;
        previewImage.SetPosition(preview.transform.position - new Vector3(1.725f, -0.025f, 0f));
        InitTextField(preview.gameObject, 1);
        textField.SetPosition(textField.transform.position + new Vector3(0.681f, 0.369f, 0f));
        textField.Depth = imageItemDepth;
        textField.SetScale(new Vector3(1.124f, 1.155f, 0f));
        AddTextFieldText(new Vector3(1.6f, -0.15f, 0f), new Vector3(1.6f, 0.145f, 0f), new Vector3(1.15f, 0.145f, 0f));
        GUIQuads.Add(play = ((GameObject) Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
        play.Init(preview.transform, "playIcon",
                  (Texture2D) Resources.Load("Textures/LevelEditor/test"),
                  SetPositionMiddle(0.5f, 0.5f,
                                    3f, 3f, play));
        play.SetPosition(textField.transform.position + new Vector3(1.4f, 0f, 0f));
        play.Depth = imageItemDepth - 0.25f;
        GUIQuads.Add(previewRating = GUIItem.InitStars(5, true));
        previewRating.SetPosition(preview.transform.position + new Vector3(-0.26f, -0.14f, 0f));
        previewRating.transform.parent = preview.transform;
        previewRating.SetScale(new Vector3(1.5f, 1.5f, 1f));
        previewRating.Depth = menuItemDepth - 0.5f;
        previewRating.GetComponent<Stars>().Depth = menuItemDepth - 0.5f;
        // Stars stay hidden until a level is previewed.
        previewRating.renderer.enabled = false;
        GUIQuads.Add(downloadsIcon = ((GameObject) Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
        downloadsIcon.Init(preview.transform, "downloadsIcon",
                           (Texture2D) Resources.Load("Textures/Menu/downloads"),
                           SetPositionMiddle(0.5f, 0.5f,
                                             1.2f, 1.2f, downloadsIcon));
        downloadsIcon.SetPosition(preview.transform.position - new Vector3(-2.2f, 0.14f, 0f));
        downloadsIcon.Depth = imageItemDepth;
        // The Downloads text starts empty and is anchored on its right, so the count grows
        // leftwards from its fixed right edge.
        AddText(preview.transform.position,
                "Downloads", string.Empty,
                GlobalData.Scale(34), GUIItem.NormalTextColor, preview.transform);
        UpdateText("Downloads", preview.transform.position - new Vector3(-2.025f, 0.14f, 0f));
        UpdateText("Downloads", TextAnchor.MiddleRight);
    }

    private void InitTabs() {
        // totalWidth is the tab row in tiles: tab widths plus one tile between neighbours,
        // 4+4+5+5+3+4 = 25.
        for (horiIter = 0; horiIter < horiTabs.Count; horiIter++) {
            totalWidth += horiTabs[horiIter] + (horiIter > 0 ? 1 : 0);
        }
        for (horiIter = 0; horiIter < horiTabs.Count; horiIter++) {
            if (horiIter > 0) {
                // Neighbouring tab centres lie half of both widths plus two tiles apart; for
                // widths 4 and 5 that is 4 + 2 + 0.5 = 6.5, giving centres at 0, 6, 12.5, 19.5 and
                // 25.5.
                currentTotal += horiTabs[horiIter - 1] + 2 + (horiTabs[horiIter] - horiTabs[horiIter - 1]) * 0.5f;
            }
            GUIQuads.Add(tempLevelQuad = ((GameObject) Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
            GUIItem.AddTabButton(horiTabs[horiIter], vertSides,
                                 tempLevelQuad.gameObject, 1f, 1f, 0, 2);
            // x begins at the margin that centres totalWidth on screen, adds the centre offset
            // converted to a screen fraction, then small fixed and per-tab shifts.
            tempLevelQuad.SetPosition(
                SetPositionMiddle((1f - totalWidth * GlobalData.INGAME_TILE_SIZE.x / screenSize.x) * 0.5f
                                  + currentTotal * GlobalData.INGAME_TILE_SIZE.x / screenSize.x - 0.028f + 0.015f * horiIter, 1f,
                                  tempLevelQuad.transform.localScale.x,
                                  tempLevelQuad.transform.localScale.y, tempLevelQuad));
            tempLevelQuad.Depth = menuItemDepth;
            tempLevelQuad.transform.parent = sharedLevelsMenu.transform;
            tempLevelQuad.SetBoundsScale(new Vector3(horiTabs[horiIter] + 2, vertSides + 1, 0f));
            tabQuads.Add(tempLevelQuad);
            // Each tab's text uses its label as key, which UpdateTabs and DisableTabActive rely on
            // to recolour and move it.
            AddText(tempLevelQuad.transform.position + new Vector3(0f, 0.2f, 0f),
                    tabsText[horiIter], tabsText[horiIter],
                    GlobalData.Scale(24),
                    GUIItem.NormalTextColor, sharedLevelsMenu.transform);
        }
    }

    protected override void InitLevelButtons(Transform parent) {
        // Ten slots per page with the 5-by-2 grid.
        levelsPerPage = numVertical * numHorizontal;
        for (pageIter = 0; pageIter < numPages; pageIter++) {
            for (vertIter = 0; vertIter < numVertical; vertIter++) {
                for (horiIter = 0; horiIter < numHorizontal; horiIter++) {
                    currentLevel = horiIter + numHorizontal * vertIter + numHorizontal * numVertical * pageIter;
                    // Load icons and rating stars are made for the first page only and reused for
                    // every page.
                    if (pageIter == 0) {
                        GUIQuads.Add(tempLevelQuad = ((GameObject) Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
                        tempLevelQuad.transform.localScale = new Vector3(3.5f, 3.5f, 1f);
                        tempLevelQuad.Init(parent, "loadIcon#" + (currentLevel + 1),
                                           (Texture2D) Resources.Load("Textures/Menu/loadicon1"),
                                           SetPositionMiddle(
                                               (1f - horiWidth) * 0.5f + (numHorizontal > 1 ? horiWidth / (numHorizontal - 1) : 0) * horiIter,
                                               vertOffset + vertHeight/(numVertical - 1) * vertIter,
                                               tempLevelQuad.transform.localScale.x,
                                               tempLevelQuad.transform.localScale.y, tempLevelQuad));
                        tempLevelQuad.Depth = menuItemDepth;
                        loadIcons[currentLevel] = tempLevelQuad;
                        GUIQuads.Add(tempRating = GUIItem.InitStars(5, true));
                        tempRating.SetPosition(tempLevelQuad.transform.position + new Vector3(-0.02f, -0.3f, 0f));
                        tempRating.transform.parent = parent;
                        tempRating.renderer.enabled = false;
                        tempRating.SetScale(new Vector3(0.8f, 0.8f, 1f));
                        tempRating.Depth = menuItemDepth - 0.5f;
                        tempRating.GetComponent<Stars>().Depth = menuItemDepth - 0.5f;
                        tempRating.Disable();
                        ratingQuads.Add(tempRating);
                    }
                    // Only thumbnails not built yet are made, from previousNumLevels up to
                    // numLevels; after InitAssets that is slots 0 to 9.
                    if (currentLevel < numLevels && currentLevel >= previousNumLevels) {
                        GUIQuads.Add(tempLevelQuad = ((GameObject) Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
                        tempLevelQuad.transform.localScale = new Vector3(3f, 2.3f, 1f);
                        GUIItem.AddRectangleButton(horiSides, vertSides,
                                                   tempLevelQuad.gameObject, 3f, 2.3f, 0, 3);
                        tempLevelQuad.Init(parent, "thumbnail", (Texture2D)null,
                                           SetPositionMiddle(
                                               (1f - horiWidth) * 0.5f + (numHorizontal > 1 ? horiWidth / (numHorizontal - 1) : 0) * horiIter,
                                               vertOffset + vertHeight/(numVertical - 1) * vertIter,
                                               tempLevelQuad.transform.localScale.x,
                                               tempLevelQuad.transform.localScale.y, tempLevelQuad));
                        tempLevelQuad.Depth = menuItemDepth;
                        tempLevelQuad.SetBoundsScale(new Vector3(horiSides + 2, vertSides + 2, 0f));
                        tempLevelQuad.Disable();
                        levelQuads.Add(tempLevelQuad);
                        tempLevelQuad.renderer.enabled = false;
                    }
                }
            }
        }
        previousNumLevels = numLevels;
        UpdateLevelQuads();
    }

    /// <summary>
    /// Takes a page of results, or null to clear the grid and preview. With a page it stops the
    /// load animation and decides whether a next page exists; in both cases it then shows or hides
    /// each slot by whether its entry is null.
    /// </summary>
    public void UpdateLevels(ServerLevel[] _levels) {
        if (_levels != null) {
            loadData = false;
            rotationTimer.SetStart(false);
            // levelsPerPage is numHorizontal * numVertical, set in InitLevelButtons, so it must run
            // before this; loadIcons holds ten entries, matching the 5x2 grid.
            for (levelIter = 0; levelIter < levelsPerPage; levelIter++) {
                loadIcons[levelIter].Disable();
            }
            // A null tenth entry means the page came back short, so no next page exists; Last
            // Played never pages. _levels must hold at least ten entries.
            if (_levels[9] == null || tabActive == (int) Tabs.TabsSharedLevel.LAST_PLAYED) {
                arrowRight.Disable();
            } else {
                arrowRight.Enable();
                // Only a full last page adds a page; reloading an earlier one does not.
                if (currentPage == numPages - 1) {
                    // Example: on page 0 with numLevels 10, a full page makes numLevels 20 and
                    // numPages 2, so the right arrow can move on.
                    numLevels += 10;
                    numPages = Mathf.CeilToInt((float) numLevels/(float) (numHorizontal*numVertical));
                }
            }
        } else {
            UpdateText("Rating", string.Empty);
            UpdateText("Downloads", string.Empty);
            UpdateText("LevelName", string.Empty);
            UpdateText("UserName", string.Empty);
            UpdateText("By", string.Empty);
            guiQuadIterator = 0;
            while (guiQuadIterator < tags.Length) {
                tags[guiQuadIterator].Disable();
                guiQuadIterator++;
            }
            previewImage.renderer.enabled = false;
            previewRating.GetComponent<Stars>().Rating = 0f;
            for (levelIter = 0; levelIter < levelsPerPage; levelIter++) {
                levelQuads[levelIter].renderer.enabled = false;
                levelQuads[levelIter].HighlightChilds(false);
            }
        }
        levels = _levels;
        // Every slot is enabled first, then its thumbnail and stars are shown only where levels
        // has a non-null entry.
        for (levelIter = 0; levelIter < levelQuads.Count; levelIter++) {
            levelQuads[levelIter].Enable();
            if (levels != null) {
                if (levelIter < levels.Length) {
                    if (levels[levelIter] != null) {
                        EnableLevelQuad(levelIter);
                    } else {
                        DisableLevelQuad(levelIter);
                    }
                } else {
                    DisableLevelQuad(levelIter);
                }
            } else {
                DisableLevelQuad(levelIter);
            }
        }
        // The first slot becomes the selection; UpdatePreview does nothing if levels[0] is null.
        levelClicked = 0;
        if (levels != null && levels.Length > 0) {
            UpdatePreview(levels[0]);
        }
    }

    /// <summary>
    /// Acts on slot levelIter, which the loop in UpdateLevels sets before calling, filling its
    /// thumbnail and star rating from levels.
    /// </summary>
    private void EnableLevelQuad(int i) {
        levelQuads[levelIter].SetTexture(levels[levelIter].Thumb);
        levelQuads[levelIter].renderer.enabled = true;
        ratingQuads[levelIter].Enable();
        ratingQuads[levelIter].GetComponent<Stars>().Rating = levels[levelIter].Rating;
    }

    /// <summary>
    /// The bounds checks let it run for any levelIter the caller has set.
    /// </summary>
    private void DisableLevelQuad(int i) {
        if (levelIter < levelQuads.Count) {
            levelQuads[levelIter].renderer.enabled = false;
        }
        if (levelIter < ratingQuads.Count) {
            ratingQuads[levelIter].Disable();
        }
    }

    /// <summary>
    /// Paging reloads the active tab for the new page; the left arrow is hidden on page 0 and the
    /// right arrow is shown again when leaving the last page.
    /// </summary>
    public override void ArrowsClicked() {
        if (arrowLeft.MouseTouch(GetPositionFromMouse(Input.mousePosition, menuItemDepth))) {
            if (currentPage == numPages - 1) {
                arrowRight.Enable();
            }
            currentPage--;
            if (tabActive != (int) Tabs.TabsSharedLevel.CODES) {
                UpdateLevelData(tabActive);
            } else {
                LoadCodeLevels();
            }
            if (currentPage == 0) {
                arrowLeft.Disable();
            }
        }
        // Moving right is allowed only while a further page is known, which needs UpdateLevels to
        // have received a full page.
        if (arrowRight.MouseTouch(GetPositionFromMouse(Input.mousePosition, menuItemDepth)) && currentPage < numPages - 1) {
            if (currentPage == 0) {
                arrowLeft.Enable();
            }
            currentPage++;
            if (tabActive != (int) Tabs.TabsSharedLevel.CODES) {
                UpdateLevelData(tabActive);
            } else {
                LoadCodeLevels();
            }
        }
    }

    /// <summary>
    /// Highlights the slot in levelClicked and fills the preview with the level's texts, image,
    /// stars and up to two tags, so levelClicked must already name that slot.
    /// </summary>
    public void UpdatePreview(ServerLevel level) {
        if (level != null) {
            if (previousClicked != -1 && previousClicked != levelClicked) {
                levelQuads[previousClicked].HighlightChilds(false);
            }
            levelQuads[levelClicked].HighlightChilds(true);
            textField.Enable();
            UpdateText("LevelName", level.LevelName);
            UpdateText("UserName", level.UserID);
            UpdateText("By", "By:");
            UpdateText("Rating", level.Rating.ToString());
            UpdateText("Downloads", level.Downloads.ToString());
            previewImage.Enable();
            previewImage.SetTexture(level.Thumb);
            previewImage.renderer.enabled = true;
            previewImage.Material.SetColor("_TintColor", GUIItem.NORMAL_COLOR);
            previewRating.Enable();
            previewRating.GetComponent<Stars>().Rating = level.Rating;
            downloadsIcon.Enable();
            play.Enable();
            guiQuadIterator = 0;
            while (guiQuadIterator < tags.Length) {
                tags[guiQuadIterator].Disable();
                guiQuadIterator++;
            }
            // Tags holds two tag indices, -1 for none; the first tag's centre is moved half its
            // width (tiles times tile size) right so its left edge sits at baseTagPosition.
            if (level.Tags[0] > -1) {
                tags[level.Tags[0]].Enable();
                tags[level.Tags[0]].transform.position = baseTagPosition +
                    new Vector3(tags[level.Tags[0]].transform.localScale.x * 0.5f * GlobalData.INGAME_TILE_SIZE.x,
                                0f, 0f);
            }
            // The second tag starts 0.025 to the right of the first: its centre is half of both
            // widths plus that gap from the first centre.
            if (level.Tags[1] > -1) {
                tags[level.Tags[1]].Enable();
                tags[level.Tags[1]].transform.position = tags[level.Tags[0]].transform.position +
                    new Vector3((tags[level.Tags[0]].transform.localScale.x +
                                 tags[level.Tags[1]].transform.localScale.x) * 0.5f * GlobalData.INGAME_TILE_SIZE.x + 0.025f, 0f, 0f);
            }
        }
    }

    public override void Update() {
        // Fires once TRANSITION_TIME after Enable; on a first visit tabActive is -1, so UpdateTabs
        // opens Newest.
        if (updateTimer.GetStart() && updateTimer.ExceedsLimit(true)) {
            if (tabActive == (int) Tabs.TabsSharedLevel.CODES) {
                LoadCodeLevels();
            } else {
                UpdateTabs(tabActive);
            }
            updateTimer.SetStart(false);
        }
        if (manager.CurrentPopup == null) {
            if (Input.GetMouseButtonUp(0)) {
                // The back button is checked even while loading, so the menu can be left during a
                // request.
                BackToMainMenu();
                if (!loadData) {
                    ArrowsClicked();
                    // A click on the preview panel starts the selected level instead of changing
                    // the selection.
                    if (PreviewClicked()) {
                        StartLevel();
                    } else {
                        if (levelClicked != -1) {
                            previousClicked = levelClicked;
                        }
                        levelClicked = LevelClicked();
                        // A click that picks no level keeps the one the preview shows.
                        if (levelClicked == -1 || levels == null || levels[levelClicked] == null) {
                            levelClicked = previousClicked;
                        }
                        // The preview is refreshed only when the selection changed, so clicking
                        // the same thumbnail again does nothing.
                        if (levels != null && levelClicked != -1 && levelClicked < numLevels && levelClicked != previousClicked) {
                            UpdatePreview(levels[levelClicked]);
                        }
                    }
                    TabClicked();
                }
                base.Update();
            }
            BackToAndroid();
        }
    }

    /// <summary>
    /// Returns the first slot whose bounds contain the mouse, or -1.
    /// </summary>
    public override int LevelClicked() {
        for (levelIter = 0; levelIter < levelQuads.Count; levelIter++) {
            if (levelQuads[levelIter].MouseTouch(GetPositionFromMouse(Input.mousePosition, menuItemDepth))) {
                return levelIter;
            }
        }
        return -1;
    }

    public void FixedUpdate() {
        // Turns each load icon 30 degrees about z every 0.08 seconds of fixed time while loading.
        if (loadData && rotationTimer.ExceedsLimit(true)) {
            for (levelIter = 0; levelIter < levelsPerPage; levelIter++) {
                loadIcons[levelIter].transform.Rotate(loadRotation);
            }
        }
    }

    /// <summary>
    /// Playing needs a credit or unlocked sharing; otherwise the lite build goes to GiftMenu and
    /// other builds show the buy popup.
    /// </summary>
    private void StartLevel() {
        if (levels != null) {
            if (HandleData.SharedCredits > 0 || HandleData.SharedUnlocked) {
                LevelData.ConvertStringToLevel(levels[levelClicked].LevelData);
                // An ID already listed keeps its place; a new one goes to the front and, once
                // there are eleven, the oldest at index 10 is dropped.
                if (!lastPlayedIDs.Contains(levels[levelClicked].LevelID)) {
                    lastPlayedIDs.Insert(0, levels[levelClicked].LevelID);
                    if (lastPlayedIDs.Count > lastPlayedLimit) {
                        lastPlayedIDs.RemoveAt(lastPlayedLimit);
                    }
                }
                // A download is reported only for levels by another user and only when this player
                // has a user name.
                if (levels[levelClicked].UserID != HandleData.UserName && HandleData.UserName != string.Empty) {
                    Database.Instance.DownloadLevel(levels[levelClicked].LevelID, false);
                }
                // SharedCredits is decremented on every start that passes the check above.
                HandleData.SharedCredits--;
                HandleData.SaveGame();
                LevelData.CurrentServerLevel = levels[levelClicked];
                LevelData.CurrentLevel = -1;
                manager.StartTransition(manager.gameObject.GetComponent<InGameMenu>());
            } else {
                if (GlobalData.isLiteVersion) {
                    ToMenu(manager.GetComponent<GiftMenu>());
                } else {
                    manager.CurrentPopup = manager.GetComponent<MessagePopup>();
                    manager.CurrentPopup.Enable();
                    manager.GetComponent<MessagePopup>().InitBuySharedMessage();
                }
            }
        }
    }

    /// <summary>
    /// Lowers the active tab by 0.2, restores the normal text colour and keeps its label 0.2 above
    /// the tab; UpdateTabs does the reverse.
    /// </summary>
    private void DisableTabActive() {
        tabsActive[tabActive] = false;
        tabQuads[tabActive].SetPosition(tabQuads[tabActive].transform.position - new Vector3(0f, 0.2f, 0f));
        tabQuads[tabActive].HighlightChilds(false);
        UpdateText(tabsText[tabActive], GUIItem.NormalTextColor);
        UpdateText(tabsText[tabActive], tabQuads[tabActive].transform.position + new Vector3(0f, 0.2f, 0f));
    }

    private void UpdateTabs(int index) {
        ResetPage();
        // After Disable and Enable the tabs are rebuilt unraised while tabActive still holds the
        // last tab; skipping DisableTabActive when index equals tabActive keeps the fresh tab from
        // being lowered before it is raised.
        if (tabActive != -1) {
            if (tabActive != index) {
                DisableTabActive();
            }
        } else {
            // No tab opened yet, so Newest is opened whatever index was passed.
            index = (int) Tabs.TabsSharedLevel.NEWEST;
        }
        tabsActive[index] = true;
        tabActive = index;
        tabQuads[tabActive].SetPosition(tabQuads[tabActive].transform.position + new Vector3(0f, 0.2f, 0f));
        tabQuads[tabActive].HighlightChilds(true);
        UpdateText(tabsText[tabActive], Color.white);
        UpdateText(tabsText[tabActive], tabQuads[tabActive].transform.position + new Vector3(0f, 0.2f, 0f));
        UpdateLevelData(index);
    }

    /// <summary>
    /// Reloads the current page of the active tab.
    /// </summary>
    public void UpdateCurrent() {
        if (tabActive != (int) Tabs.TabsSharedLevel.CODES) {
            UpdateLevelData(tabActive);
        } else {
            LoadCodeLevels();
        }
    }

    private void UpdateLevelData(int index) {
        // The Codes tab waits for an entry in the code popup, so no load animation starts here.
        if (index != (int) Tabs.TabsSharedLevel.CODES) {
            EnableLoadData();
        }
        switch (index) {
            case (int) Tabs.TabsSharedLevel.NEWEST:
                Database.Instance.LoadNewestLevels(newLevels, currentPage);
                break;
            case (int) Tabs.TabsSharedLevel.POPULAR:
                Database.Instance.LoadPopularLevels(popularLevels, currentPage);
                break;
            case (int) Tabs.TabsSharedLevel.BEST_RATED:
                Database.Instance.LoadBestRatedLevels(bestRatedLevels, currentPage);
                break;
            case (int) Tabs.TabsSharedLevel.LAST_PLAYED:
                if (lastPlayedIDs.Count > 0) {
                    lastPlayedLevelIDs = string.Empty;
                    // IDs are joined newest first, each followed by a newline, so two IDs give
                    // ID1, newline, ID2, newline.
                    for (levelIter = 0; levelIter < lastPlayedIDs.Count; levelIter++) {
                        lastPlayedLevelIDs += lastPlayedIDs[levelIter];
                        lastPlayedLevelIDs += "\n";
                    }
                    Database.Instance.PreloadLevels(lastPlayedLevelIDs, lastPlayedLevels);
                } else {
                    // Nothing played yet: clear the grid without a request.
                    ResetLoadData();
                }
                break;
            case (int) Tabs.TabsSharedLevel.CODES:
                // Clears the grid and opens the code popup, which gets codeLevels as its result
                // buffer.
                UpdateLevels(null);
                EnableCodePopup();
                break;
        }
    }

    /// <summary>
    /// A four-character entry is looked up as a level code and any other non-empty entry as a user
    /// ID; an empty entry sends no request.
    /// </summary>
    private void LoadCodeLevels() {
        EnableLoadData();
        if (manager.GetComponent<CodePopup>().Code != string.Empty) {
            if (manager.GetComponent<CodePopup>().Code.Length == 4) {
                Database.Instance.LoadCodeLevels(codeLevels, manager.GetComponent<CodePopup>().Code, currentPage);
            } else {
                Database.Instance.LoadUserIDLevels(codeLevels, manager.GetComponent<CodePopup>().Code, currentPage);
            }
        }
    }

    /// <summary>
    /// With sharing unlocked the credit count is not shown.
    /// </summary>
    public void UnlockShared() {
        UpdateText("SHARED_CREDITS", string.Empty);
    }

    public void AddCredits() {
        UpdateText("SHARED_CREDITS", HandleData.SharedCredits + " credits left!");
    }

    /// <summary>
    /// Clears the grid and preview, blocks clicks and starts the spinning icons until UpdateLevels
    /// receives a page or ResetLoadData is called.
    /// </summary>
    public void EnableLoadData() {
        UpdateLevels(null);
        loadData = true;
        rotationTimer.SetStart(true);
        for (levelIter = 0; levelIter < levelsPerPage; levelIter++) {
            loadIcons[levelIter].Enable();
        }
    }

    public void ResetLoadData() {
        UpdateLevels(null);
        loadData = false;
        rotationTimer.SetStart(false);
        for (levelIter = 0; levelIter < levelsPerPage; levelIter++) {
            loadIcons[levelIter].Disable();
        }
    }

    /// <summary>
    /// Setting CurrentPopup makes Update ignore clicks until the popup is closed.
    /// </summary>
    private void EnableCodePopup() {
        manager.CurrentPopup = GetComponent<CodePopup>();
        manager.GetComponent<CodePopup>().CodeList = codeLevels;
        manager.CurrentPopup.Enable();
    }

    private void TabClicked() {
        // Clicking another tab switches to it and loads its first page; clicking Codes while it is
        // active reopens the code popup from page 0.
        for (tabIter = 0; tabIter < tabQuads.Count; tabIter++) {
            if (tabQuads[tabIter].MouseTouch(GetPositionFromMouse(Input.mousePosition, menuItemDepth))) {
                if (tabActive != tabIter) {
                    UpdateTabs(tabIter);
                } else if (tabIter == (int) Tabs.TabsSharedLevel.CODES) { //Codes
                    ResetPage();
                    EnableCodePopup();
                }
            }
        }
    }

    /// <summary>
    /// Back to one page of ten; UpdateLevels adds pages as full pages arrive.
    /// </summary>
    private void ResetPage() {
        currentPage = 0;
        numLevels = 10;
        numPages = Mathf.CeilToInt((float) numLevels/(float) (numHorizontal*numVertical));
        arrowLeft.Disable();
    }

    private bool PreviewClicked() {
        if (preview.MouseTouch(GetPositionFromMouse(Input.mousePosition, menuItemDepth))) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rebuilds every quad because Disable destroyed them, clears the grid and starts updateTimer
    /// so the first request goes out after the transition time.
    /// </summary>
    public override void Enable() {
        InitAssets();
        // currentPage is 0 after InitAssets, so this covers slots 0 to 9.
        for (levelIter = currentPage * levelsPerPage; levelIter < (currentPage + 1) * levelsPerPage; levelIter++) {
            if (levelIter < levelQuads.Count) {
                levelQuads[levelIter].Enable();
                if (levelIter < levelTextQuads.Count) {
                    levelTextQuads[levelIter].Enable();
                }
                if (levelIter < imageQuads.Count) {
                    imageQuads[levelIter].Enable();
                }
            }
        }
        UpdateLevels(null);
        levelClicked = 0;
        updateTimer.Reset();
        updateTimer.SetLimit(GlobalData.TRANSITION_TIME);
        updateTimer.SetStart(true);
        // Credits are refreshed only in the full build while sharing is not unlocked.
        if (!HandleData.SharedUnlocked && !GlobalData.isLiteVersion) {
            HandleData.UpdateSharedCredits();
        }
        enabled = true;
    }

    /// <summary>
    /// Lowers the active tab before destroying everything under the menu root; the tab and rating
    /// lists are cleared because InitAssets adds fresh quads to them.
    /// </summary>
    public override void Disable() {
        if (tabActive != -1) {
            DisableTabActive();
        }
        DestroyAssets(sharedLevelsMenu);
        tabQuads.Clear();
        ratingQuads.Clear();
        enabled = false;
    }

}
