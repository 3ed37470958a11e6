/*
 * Shows a modal popup with a rotating load icon while the game waits on an in-app purchase or a
 * server request. Enable puts it in the store-waiting state with waitingForServer false, and
 * PublishLevel or DeleteLevel must be called after Enable to flag a server wait and change the
 * text. Update turns the icon while either wait holds and closes the popup once neither does.
 */
using UnityEngine;

    public class WaitingPopup : Menu
    {
        GUIQuad background;
        GameObject waitingPopup;

        int horizontalBG = 23;
        int verticalBG = 9;

        /// <summary>
        /// Set true only by DeleteLevel or PublishLevel and reset by Enable; while it is false and
        /// no purchase is pending, Update closes the popup.
        /// </summary>
        bool waitingForServer = false;

        GUIQuad loadIcon;
        Vector3 loadRotation = new Vector3(0.0f, 0.0f, 30.0f);
        /// <summary>
        /// Each time the 0.08 limit is exceeded, the icon turns 30 degrees about z, so twelve steps
        /// make a full turn.
        /// </summary>
        Timer rotationTimer = new Timer(0.08f);


        public WaitingPopup()
        {

        }

        public override void Init(MenuManager _manager)
        {
            // Generate gameobject and addchild to the manager
            manager = _manager;

            waitingPopup = new GameObject();
            waitingPopup.name = "waitingPopup";
            waitingPopup.transform.parent = manager.PopupHolder.transform;

            // Initialize prefabs
            InitPrefabs();

            UpdateScreen();

            InitPopupBackground(waitingPopup.transform, horizontalBG, verticalBG, errorPopupBackgroundDepth);


            // Initialize background
            GUIQuads.Add(background = GUIItem.AddBackgroundSquare(waitingPopup, 0));
            SetPositionMiddle(0.5f, 0.5f, 100f, 100f, background);
            background.Depth = backgroundDepth;

            // Initialize waiting text
            AddText(popup.transform.position + new Vector3(0.0f, 0.3f,0.0f), "WAITING", "Waiting", GlobalData.Scale(34), GUIItem.NormalTextColor, popup.transform);
            // Initialize loading icon
            GUIQuads.Add(loadIcon = ((GameObject)GameObject.Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
            loadIcon.transform.localScale = new Vector3(4.5f, 4.5f, 1f);
            loadIcon.Init(popup.transform, "loadIcon", (Texture2D)Resources.Load("Textures/Menu/loadicon1"), new Vector3(0.0f, -0.45f, 0.0f));
            loadIcon.Depth = errorPopupItemDepth;
            rotationTimer.Initialize();
            // The timer stays stopped until Enable starts it, so the icon does not turn before the
            // popup is shown.
            rotationTimer.SetStart(false);
        }

        public void DeleteLevel()
        {
            waitingForServer = true;
            UpdateText("WAITING", "Removing level from server...");
        }

        public void PublishLevel()
        {
            waitingForServer = true;
            UpdateText("WAITING", "Uploading level to the server...");
        }

        public override void Update()
        {
            // The purchase check comes first, so a pending purchase keeps the popup open and
            // spinning even when no server wait is flagged.
            if (!GameManager.Instance.InAppPurchaseSystem.Waiting)
            {
                if (!waitingForServer)
                {
                    rotationTimer.SetStart(false);
                    manager.CurrentPopup = null;
                }
                else if (rotationTimer.ExceedsLimit(true))
                {
                    loadIcon.transform.Rotate(loadRotation);
                }
            }
            else if (rotationTimer.ExceedsLimit(true))
            {
                loadIcon.transform.Rotate(loadRotation);
            }
        }

		public override void Enable ()
		{
		    UpdateScreen();

		    popup.SetPosition(SetPositionMiddle(0.5f, 0.5f, 1.0f, 1.0f, popup));
		    popup.Depth = errorPopupBackgroundDepth;

            UpdateText("WAITING", popup.transform.position + new Vector3(0.0f, 0.3f, 0.0f));
		
		    rotationTimer.Reset();
            rotationTimer.SetStart(true);
            
            UpdateText("WAITING", "Waiting for *mumble* Store\nPlease be patient...");
		    // This overwrites any earlier PublishLevel or DeleteLevel state, which is why those
		    // must follow Enable.
		    waitingForServer = false;

            base.Enable();
		}
    }
