using UnityEngine;

/// <summary>
/// Popup from the shared levels menu. Asks for a level code or a user name to search for.
/// </summary>
public class CodePopup : Menu
{
    #region Variables
    private GUIQuad search;
    private GUIQuad close;
    private GUIQuad background;
    /// <summary>A dash line prefab.</summary>
    private GameObject dash;

    /// <summary>Subdivisions of the button boundaries horizontally.</summary>
    private int horizontal = 10;
    /// <summary>Subdivisions of the button boundaries vertically.</summary>
    private int vertical = 2;
    /// <summary>Subdivisions of the popup background horizontally.</summary>
    private int horizontalBG = 23;
    /// <summary>Subdivisions of the popup background vertically.</summary>
    private int verticalBG = 10;
    /// <summary>The code or name that was entered.</summary>
    private string code = string.Empty;
    /// <summary>
    /// Results of a search are loaded into this array by the database call in Close; it must be set
    /// through CodeList before a search runs.
    /// </summary>
    private ServerLevel[] codeList;
    /// <summary>The GameObject that holds all of the popup's elements.</summary>
    private GameObject codePopup;
    #endregion

    #region Properties
    public ServerLevel[] CodeList
    {
        set { codeList = value; }
    }
    /// <summary>The code or name that was searched for.</summary>
    public string Code
    {
        get { return code; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Initializes the popup.
    /// </summary>
    public override void Init(MenuManager _manager)
    {
        manager = _manager;

        // Make the menu holder object and set it's menu component.
        codePopup = new GameObject();
        codePopup.name = "codePopup";
        // Set the popup to be a child of the object that holds all the popups.
        codePopup.transform.parent = manager.PopupHolder.transform;

        // Caps the entered code or name at 15 characters; UpdateCode drops any further keys.
        keyLimit = 15;

        InitPrefabs();
        
        // Set the viewport of the camera's y bounds, so it fits the aspect ratio.
        UpdateScreen();

        search = InitButton(codePopup.transform, search, quadPrefab, new Vector3(1.22f, -0.7f, 0f), errorPopupItemDepth, horizontal, vertical, 1.0f, 1.0f, true, "SEARCH");
        AddText(search.transform.position, "SEARCH", "Search", GlobalData.Scale(34), GUIItem.NormalTextColor, search.transform);

        close = InitButton(codePopup.transform, close, quadPrefab, new Vector3(-1.22f, -0.7f, 0f), errorPopupItemDepth, horizontal, vertical, 1.0f, 1.0f, true, "CLOSE");
        AddText(close.transform.position, "CLOSE", "Close", GlobalData.Scale(34), GUIItem.NormalTextColor, close.transform);

        // Make the pop-up's background.
        InitPopupBackground(codePopup.transform, horizontalBG, verticalBG, errorPopupBackgroundDepth);
        GUIQuads.Add(background = GUIItem.AddBackgroundSquare(codePopup, 0));
        SetPositionMiddle(0.5f, 0.5f, 100, 100, background);
        background.Depth = backgroundDepth;

        InitTextField(codePopup, 1);
        textField.SetPosition(textField.transform.position + new Vector3(0.0f, 0.4f, 0.0f));
        textField.Depth = errorPopupItemDepth;
        AddTextFieldText();

        // The dash line is a separate object, not a GUIQuad, so Enable and Disable toggle it by
        // hand.
        dash = (GameObject)Instantiate(Resources.Load("Prefabs/GUI/DashLineSmall"));
        dash.transform.position = popup.transform.position - new Vector3(0f, 0.2f, 0.5f);
        dash.transform.parent = codePopup.transform;

        AddText(popup.transform.position + new Vector3(0f, 0.9f, 0f), "ENTER", "Enter code or Name:", GlobalData.Scale(34), GUIItem.NormalTextColor, popup.transform);
    }

    /// <summary>
    /// Updates the popup.
    /// </summary>
    public override void Update()
    {
        // Typed keys are read every frame while the popup is open, before the buttons are checked.
        UpdateCode("CODE");

        if (Input.GetMouseButtonUp(0))
        {
            if (search.MouseTouch(GetPositionFromMouse(Input.mousePosition, errorPopupItemDepth)))
            {
                // Search runs the same path as pressing Enter, so both end the popup and start a
                // lookup.
                Close();
            }
            if (close.MouseTouch(GetPositionFromMouse(Input.mousePosition, errorPopupItemDepth)))
            {
                // Close only dismisses the popup; no search is started and the code field keeps
                // its text.
                manager.CurrentPopup = null;
            }
        }
    }

    /// <summary>
    /// Appends typed characters to the text labelled id, handling backspace and Enter, for this
    /// frame's input only.
    /// </summary>
    public void UpdateCode(string id)
    {
        for (charIterator = 0; charIterator < Input.inputString.Length; charIterator++)
        {
            c = Input.inputString[charIterator];

            // Backspace - remove the last character
            if (c == "\b"[0])
            {
                // Backspace on an empty field does nothing, which keeps Substring from getting a
                // length of -1.
                if (GetTextLength(id) != 0)
                {
                    UpdateText(id, GetText(id).Substring(0, GetTextLength(id) - 1));
                }
            }
            // End of entry
            else if (c == "\n"[0] || c == "\r"[0])
            {
                // Enter or Return submits at once; any characters after it in the same frame are
                // still processed against the closed popup.
                Close();
            }
            else if (c != "'"[0] && c != "\""[0] && c != "\\"[0] && c != "/"[0])
            {
                if (GetText(id).Length < keyLimit)
                {
                    // Only letters, digits and whitespace are kept, so punctuation never reaches
                    // the database query.
                    if (char.IsLetterOrDigit(c) || char.IsWhiteSpace(c))
                    {
                        UpdateText(id, GetText(id) + c);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hands the entered text to the database; exactly four characters count as a level code, any
    /// other length (including empty) is searched as a user name.
    /// </summary>
    private void Close()
    {
        ((SharedLevelsMenu)manager.CurrentMenu).EnableLoadData();
        manager.CurrentPopup = null;
        // The code is read after the popup is cleared but before loading, so the Code property
        // holds what was searched for.
        code = GetText("CODE");
        if (code.Length == 4)
        {
            Database.Instance.LoadCodeLevels(codeList, code, manager.CurrentMenu.CurrentPage);
        }
        else
        {
            Database.Instance.LoadUserIDLevels(codeList, code, manager.CurrentMenu.CurrentPage);
        }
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
