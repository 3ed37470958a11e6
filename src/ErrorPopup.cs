/*
 * Shows one error message with a single dismiss button inside the shared popup frame. Init builds
 * the holder object, the button, the background and two text entries keyed "ERROR" and
 * "ERROR_BUTTON". SetError swaps both texts for the chosen error and remembers it, and Update
 * reads that stored error when the button is released to decide what happens beyond closing.
 * Enable redoes the layout for the current screen before the popup is shown.
 */
using UnityEngine;

/// <summary>
/// Popup that shows an error message and a button to continue.
/// </summary>
public class ErrorPopup : Menu
{
    #region Variables
    private GUIQuad error;
    private GUIQuad background;
    private GameObject errorPopup;

    /// <summary>Subdivisions of the button boundaries horizontally.</summary>
    private int horizontal = 10;
    /// <summary>Subdivisions of the button boundaries vertically.</summary>
    private int vertical = 2;
    /// <summary>Subdivisions of the popup background horizontally.</summary>
    private int horizontalBG = 23;
    /// <summary>Subdivisions of the popup background vertically.</summary>
    private int verticalBG = 9;

    /// <summary>
    /// Message written into the "ERROR" text for each error; the "\n" in the download message
    /// splits it over two lines.
    /// </summary>
    private string publishFailedText = "Could not connect to database.";
    private string downloadFailedText = "Could not connect to database \n or code is incorrect.";
    private string rateFailedText = "Could not connect to database.";
    private string deleteFailedText = "Could not connect to database.";
    private string noInternetText = "Could not connect to database";
    private string notFoundText = "User or level was not found";
    private string appStoreFailedText = "Did not receive a response from Apple App store.";
    private string noBillingText = "This device does not support in-app billing.";

    /// <summary>
    /// Label written onto the single button for each error; it names where the click leads,
    /// matching the extra step Update takes for that error.
    /// </summary>
    private string publishFailedButtonText = "Back to editor";
    private string downloadFailedButtonText = "Continue";
    private string rateFailedButtonText = "Continue";
    private string deleteFailedButtonText = "Continue";
    private string noInternetButtonText = "Back to menu";
    private string notFoundButtonText = "Close";
    private string appStoreFailedButtonText = "Close";
    private string noBillingButtonText = "Close";

    /// <summary>
    /// The errors SetError can show. Update and SetError each switch over every member, so a new
    /// member needs a case in both, or its texts stay as they were and clicking its button leaves
    /// the popup open.
    /// </summary>
    public enum Error
    {
        PUBLISH_FAILED,
        DOWNLOAD_FAILED,
        DELETE_FAILED,
        RATE_FAILED,
        NO_INTERNET,
        NOT_FOUND,
        APPSTORE_FAILED,
        NO_BILLING,
    }

    /// <summary>The error currently shown.</summary>
    private Error errorMsg;
    #endregion

    #region Methods
    /// <summary>
    /// Initializes the popup.
    /// </summary>
    public override void Init(MenuManager _manager)
    {
        // The manager is stored first because PopupHolder is read from it just below.
        manager = _manager;

        // Make the menu holder object and set it's menu component.
        errorPopup = new GameObject();
        errorPopup.name = "errorPopup";
        // Set the popup to be a child of the object that holds all the popups.
        errorPopup.transform.parent = manager.PopupHolder.transform;

        InitPrefabs();

        // Set the viewport of the camera's y bounds, so it fits the aspect ratio.
        UpdateScreen();

        // The button sits 0.6 units below the popup centre, and Enable applies the same offset
        // after re-centring. Its text "ERROR_BUTTON" reads "Close" until SetError changes it.
        error = InitButton(errorPopup.transform, error, quadPrefab, new Vector3(0.0f, -0.6f, 0.0f), errorPopupItemDepth, horizontal, vertical, 1.0f, 1.0f, true, "ERROR");
        AddText(error.transform.position, "ERROR_BUTTON", "Close", GlobalData.Scale(34), GUIItem.NormalTextColor, error.transform);

        // Make the pop-up's background.
        InitPopupBackground(errorPopup.transform, horizontalBG, verticalBG, errorPopupBackgroundDepth);
        // Full-screen background square added to GUIQuads and centred with SetPositionMiddle,
        // drawn at backgroundDepth behind the frame.
        GUIQuads.Add(background = GUIItem.AddBackgroundSquare(errorPopup, 0));
        SetPositionMiddle(0.5f, 0.5f, 100, 100, background);
        background.Depth = backgroundDepth;

        // Message text is parented to the popup frame 0.25 units above its centre, and reads
        // "Error" until SetError replaces it.
        AddText(popup.transform.position + new Vector3(0f, 0.25f, 0f), "ERROR", "Error", GlobalData.Scale(34), GUIItem.NormalTextColor, popup.transform);
    }

    /// <summary>
    /// Updates the popup.
    /// </summary>
    public override void Update()
    {
        // Acts only on the frame the left mouse button is released, and only when the release
        // point hits the button.
        if (Input.GetMouseButtonUp(0))
        {
            if (error.MouseTouch(GetPositionFromMouse(Input.mousePosition, errorPopupItemDepth)))
            {
                // Every case first clears CurrentPopup to close this popup. PUBLISH_FAILED then
                // returns to the editor and needs the current menu to be a LevelEditorMenu,
                // because otherwise the cast throws InvalidCastException. NO_INTERNET then goes
                // back to the main menu.
                switch (errorMsg)
                {
                    case Error.PUBLISH_FAILED:
                        manager.CurrentPopup = null;
                        ((LevelEditorMenu)MenuManager.Instance.CurrentMenu).BackToLevelEditor();
                        break;
                    case Error.DOWNLOAD_FAILED:
                        manager.CurrentPopup = null;
                        break;
                    case Error.DELETE_FAILED:
                        manager.CurrentPopup = null;
                        break;
                    case Error.RATE_FAILED:
                        manager.CurrentPopup = null;
                        break;
                    case Error.NO_INTERNET:
                        manager.CurrentPopup = null;
                        BackToMainMenu();
                        break;
                    case Error.NOT_FOUND:
                        manager.CurrentPopup = null;
                        break;
                    case Error.APPSTORE_FAILED:
                        manager.CurrentPopup = null;
                        break;
                    case Error.NO_BILLING:
                        manager.CurrentPopup = null;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Call before showing the popup: it stores the error that Update switches on and rewrites both
    /// texts. If it is never called, errorMsg keeps its default PUBLISH_FAILED while the texts
    /// still read "Error" and "Close".
    /// </summary>
    public void SetError(Error _errorMsg)
    {
        errorMsg = _errorMsg;
        switch (errorMsg)
        {
            case Error.PUBLISH_FAILED:
                UpdateText("ERROR", publishFailedText);
                UpdateText("ERROR_BUTTON", publishFailedButtonText);
                break;
            case Error.DOWNLOAD_FAILED:
                UpdateText("ERROR", downloadFailedText);
                UpdateText("ERROR_BUTTON", downloadFailedButtonText);
                break;
            case Error.RATE_FAILED:
                UpdateText("ERROR", rateFailedText);
                UpdateText("ERROR_BUTTON", rateFailedButtonText);
                break;
            case Error.DELETE_FAILED:
                UpdateText("ERROR", deleteFailedText);
                UpdateText("ERROR_BUTTON", deleteFailedButtonText);
                break;
            case Error.NO_INTERNET:
                UpdateText("ERROR", noInternetText);
                UpdateText("ERROR_BUTTON", noInternetButtonText);
                break;
            case Error.NOT_FOUND:
                UpdateText("ERROR", notFoundText);
                UpdateText("ERROR_BUTTON", notFoundButtonText);
                break;
            case Error.APPSTORE_FAILED:
                UpdateText("ERROR", appStoreFailedText);
                UpdateText("ERROR_BUTTON", appStoreFailedButtonText);
                break;
            case Error.NO_BILLING:
                UpdateText("ERROR", noBillingText);
                UpdateText("ERROR_BUTTON", noBillingButtonText);
                break;
        }
    }

    public override void Enable()
    {
        // Screen metrics are refreshed first so the re-centring below uses the current aspect
        // ratio.
        UpdateScreen();

        // The frame and the button are both re-centred, and then the button is moved back down by
        // the same 0.6 used in Init.
        popup.SetPosition(SetPositionMiddle(0.5f, 0.5f, 1, 1, popup));
        error.SetPosition(SetPositionMiddle(0.5f, 0.5f, 1, 1, error));
        error.SetPosition(error.transform.position + new Vector3(0.0f, -0.6f, 0.0f));
        error.Depth = errorPopupItemDepth;
        popup.Depth = errorPopupBackgroundDepth;

        // The bounds scale is the button subdivisions plus two in each direction: 10 + 2 = 12 by 2
        // + 2 = 4.
        error.SetBoundsScale(new Vector3(horizontal + 2, vertical + 2, 1));

        // Both texts are moved to follow the repositioned frame and button, using the same 0.25
        // offset as Init.
        UpdateText("ERROR", popup.transform.position + new Vector3(0f, 0.25f, 0f));
        UpdateText("ERROR_BUTTON", error.transform.position);

        // The base Enable runs last, after all positions and depths are set.
        base.Enable();
    }
    #endregion
}
