using UnityEngine;

/// <summary>
/// Popup that lets the player choose a template to start a new level in the editor.
/// </summary>
public class LevelTemplatePopup : Menu
{
    #region Variables
    private GUIQuad close;
    private GUIQuad background;
    /// <summary>A dash line prefab.</summary>
    private GameObject dash;

    private GUIQuad tempRemoveQuad;

    /// <summary>Subdivisions of the button boundaries horizontally.</summary>
    private int horizontal = 10;
    /// <summary>Subdivisions of the button boundaries vertically.</summary>
    private int vertical = 2;
    /// <summary>Subdivisions of the popup background horizontally.</summary>
    private int horizontalBG = 24;
    /// <summary>Subdivisions of the popup background vertically.</summary>
    private int verticalBG = 16;

    private int vertRemoveIter, horiRemoveIter;
    private int currentRemoveLevel;

    /// <summary>The GameObject that holds all of the popup's elements.</summary>
    private GameObject levelTemplatePopup;
    #endregion

    #region Methods
    /// <summary>
    /// Initializes the popup.
    /// </summary>
    public override void Init(MenuManager _manager)
    {
        manager = _manager;

        // Make the menu holder object and set it's menu component.
        levelTemplatePopup = new GameObject();
        levelTemplatePopup.name = "levelTemplatePopup";
        // Set the popup to be a child of the object that holds all the popups.
        levelTemplatePopup.transform.parent = manager.PopupHolder.transform;

        InitPrefabs();

        // Set the viewport of the camera's y bounds, so it fits the aspect ratio.
        UpdateScreen();

        close = InitButton(levelTemplatePopup.transform, close, quadPrefab, new Vector3(0.0f, -1.33f, 0.0f), errorPopupItemDepth, horizontal, vertical, 1.0f, 1.0f, true, "CLOSE");
        AddText(close.transform.position, "CLOSE", "Close", GlobalData.Scale(34), GUIItem.NormalTextColor, close.transform);

        // Make the pop-up's background.
        InitPopupBackground(levelTemplatePopup.transform, horizontalBG, verticalBG, errorPopupBackgroundDepth);

        // Layout of the template buttons.
        numHorizontal = 3;
        numVertical = 2;
        // The row width scales with the screen ratio against 4:3, so on a 4:3 screen it is 0.325.
        horiWidth = 0.325f / (GlobalData.screen_resolution / 1.3333334f);
        vertHeight = 0.21f;
        vertOffset = 0.333f;
        horiSides = 3;
        vertSides = 3;
        // Six templates in all, a 3 by 2 grid; Update assumes exactly six.
        levelsPerPage = numVertical * numHorizontal;

        GUIQuads.Add(background = GUIItem.AddBackgroundSquare(levelTemplatePopup, 0));
        SetPositionMiddle(0.5f, 0.5f, 100, 100, background);
        background.Depth = backgroundDepth;

        AddText(popup.transform.position + new Vector3(0f, 1.525f, 0f), "CHOOSE", "Choose a level template:", GlobalData.Scale(28), GUIItem.NormalTextColor, popup.transform);

        dash = (GameObject)Instantiate(Resources.Load("Prefabs/GUI/DashLine"));
        dash.transform.position = popup.transform.position - new Vector3(0f, 0.825f, 0.5f);
        dash.transform.parent = levelTemplatePopup.transform;
    }

    /// <summary>
    /// Builds one thumbnail button per template, row by row, so button index equals template index.
    /// </summary>
    protected override void InitLevelButtons(Transform parent)
    {
        for (vertIter = 0; vertIter < numVertical; vertIter++)
        {
            for (horiIter = 0; horiIter < numHorizontal; horiIter++)
            {
                // Index runs across each row first, e.g. row 1, column 2 gives 2 + 3 * 1 = 5.
                currentLevel = horiIter + numHorizontal * vertIter;
                GUIQuads.Add(tempLevelQuad = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
                tempLevelQuad.transform.localScale = new Vector3(3, 2.3f, 1);
                GUIItem.AddRectangleButton(horiSides, vertSides, tempLevelQuad.gameObject, 3, 2.3f, 0, 3);
                // Columns are spread evenly across horiWidth; rows are spaced by vertHeight, which
                // would divide by zero with only one row.
                tempLevelQuad.Init(parent, "thumbnail", GameManager.Instance.ThumbnailSystem.GetThumbnail(LevelData.TemplateTextAssets[currentLevel].text, false, false), SetPositionMiddle((1f - horiWidth) * 0.5f + ((numHorizontal > 1) ? (horiWidth) / (numHorizontal - 1f) : 0) * horiIter, vertOffset + vertHeight / (float)(numVertical - 1) * vertIter, tempLevelQuad.transform.localScale.x, tempLevelQuad.transform.localScale.y, tempLevelQuad));
                tempLevelQuad.Depth = errorPopupItemDepth;
                tempLevelQuad.SetBoundsScale(new Vector3(horiSides + 2, vertSides + 2, 0));
                // Buttons are made hidden and shown later with the popup.
                tempLevelQuad.Disable();
                levelQuads.Add(tempLevelQuad);
            }
        }
        // Thumbnails are generated here, so a collection runs right after to free the temporary
        // memory.
        System.GC.Collect();
    }

    /// <summary>
    /// Destroys the template buttons and their generated textures and materials, which are not
    /// freed with the objects themselves.
    /// </summary>
    public void RemoveLevelButtons()
    {
        for (vertRemoveIter = 0; vertRemoveIter < numVertical; vertRemoveIter++)
        {
            for (horiRemoveIter = 0; horiRemoveIter < numHorizontal; horiRemoveIter++)
            {
                currentRemoveLevel = horiRemoveIter + numHorizontal * vertRemoveIter;
                // Skips indexes not built yet, so calling this before the buttons exist is
                // harmless.
                if (levelQuads.Count > currentRemoveLevel)
                {
                    tempRemoveQuad = levelQuads[currentRemoveLevel];
                    GUIQuads.Remove(tempRemoveQuad);
                    // Texture, then material, then object: each is reached through the one after
                    // it, so the order matters.
                    DestroyImmediate(tempRemoveQuad.Material.mainTexture);
                    DestroyImmediate(tempRemoveQuad.Material);
                    DestroyImmediate(tempRemoveQuad.gameObject);
                }
            }
        }
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        // The list is emptied last, after every quad in it has been destroyed.
        levelQuads.Clear();
    }

    /// <summary>
    /// Updates the popup.
    /// </summary>
    public override void Update()
    {
        // Look for template select input.
        if (Input.GetMouseButtonUp(0))
        {
            // Assumes six buttons exist; PreInitLevelButtons must have run, or this indexing
            // throws.
            for (levelIter = 0; levelIter < 6; levelIter++)
            {
                if (levelQuads[levelIter].MouseTouch(GetPositionFromMouse(Input.mousePosition, errorPopupItemDepth)))
                {
                    // The chosen template index is stored before switching, so the editor can load
                    // it.
                    LevelData.CurrentTemplate = levelIter;
                    ToMenu(LevelEditorManager.Instance.gameObject.GetComponent<LevelEditorMenu>());
                }
            }
            if (close.MouseTouch(GetPositionFromMouse(Input.mousePosition, errorPopupItemDepth)))
            {
                manager.CurrentPopup = null;
            }
        }
    }

    /// <summary>
    /// Lets the template buttons be built ahead of time, outside Init, once template assets are
    /// loaded.
    /// </summary>
    public void PreInitLevelButtons()
    {
        InitLevelButtons(levelTemplatePopup.transform);
    }

    public override void Enable()
    {
        dash.active = true;
        base.Enable();
    }

    public override void Disable()
    {
        dash.active = false;
        base.Disable();
    }
    #endregion
}
