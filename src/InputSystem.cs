/*
 * Turns mouse button 0 and the space key into in-game actions each frame: a short press and
 * release counts as a tap that signals every rotator and each unlinked up-down object, while
 * holding past the hold timer's limit makes the active balls start drawing lines until release. A
 * Timer started on press and stopped on release tells the two apart, and the drawingLine flag
 * keeps the hold action to once per press. The R key resets the level. MenuManager turns
 * InputEnabled off when a screen transition starts and back on when it stops, so nothing here runs
 * mid-transition.
 */
using UnityEngine;

/* Main input controller for game */
public class InputSystem : MonoBehaviour
{
    /* Members */
    private bool inputEnabled = true;
    /// <summary>
    /// True from the moment a hold starts balls drawing until the release that breaks their lines
    /// or game over; it stops the hold branch from restarting the drawing on every frame the button
    /// stays down.
    /// </summary>
    private bool drawingLine = false;
    /// <summary>
    /// Measures how long the current press has lasted; it only runs between a press and the next
    /// release.
    /// </summary>
    private Timer inputTimer;
    private GameObject levelObject;
    /// <summary>
    /// Loop index shared by Update and IsBallDrawing, together with levelObject, so IsBallDrawing
    /// must not be called from inside one of Update's loops.
    /// </summary>
    private int objectIter;
    private Vector3 lineStartPosition;
    /// <summary>
    /// Set each in-game frame; when the press lands on an on-screen option of the in-game menu, all
    /// tap and hold handling is skipped for that frame.
    /// </summary>
    private bool optionTouched = false;



    /**************************************
       functions
    **************************************/

    /* Properties */

    // gets and sets input enabled
    public bool InputEnabled
    {
        get
        {
            return inputEnabled;
        }

        set
        {
            inputEnabled = value;
        }
    }



    /* Core */

    // Called before program start (after level data instantiation)
    void Awake ()
    {
        // setup to not draw lines initially
        drawingLine = false;

        // setup input press hold timer...
        inputTimer = new Timer(GlobalData.INPUT_HOLD_TIME);
        inputTimer.HardInitialize(gameObject.GetComponent<TimerSystem>());
        // Left stopped so no hold is measured until the first press.
        inputTimer.SetStart(false);
	}

    // Called every frame
    void Update()
    {
        // input enabler
        if (inputEnabled == true)
        {
            // Key presses
            if (MenuManager.Instance.CurrentPopup == null)
            {
                // Reset level
                if (GameManager.Instance.CurrentGameState == GameManager.GameState.GAMEOVER ||
                    GameManager.Instance.CurrentGameState == GameManager.GameState.INGAME)
                {
                    // R resets the level in play or after game over, but not while the game
                    // manager's popup timer is running.
                    if (Input.GetKeyDown(KeyCode.R) && !GameManager.Instance.PopupTimer.GetStart())
                    {
                        GameManager.Instance.LevelSystem.ResetLevel();
                    }
                }

                // Pressing while level is active
                if (GameManager.Instance.CurrentGameState == GameManager.GameState.INGAME)
                {
                    // Check for touched option first
                    optionTouched = false;
                    // The option check casts the current menu to InGameMenu, so it is skipped in
                    // editor mode and optionTouched stays false there.
                    if (GameManager.Instance.LevelSystem.EditorMode == false)
                    {
                        optionTouched = ((InGameMenu)MenuManager.Instance.CurrentMenu).OptionTouched();
                    }

                    // Check for last line
                    if(optionTouched == false)
                    {
                        // Check for level click or draw line release
                        if (Input.GetKeyUp(KeyCode.Space) || Input.GetMouseButtonUp(0))
                        {
                            // Need to finish start up background transition first
                            if (GameManager.Instance.LevelStarted == false)
                            {
                                // The first release after entering a level only ends the start-up
                                // transition; it is not counted as a tap, and the rest of the
                                // release handling waits for the next release.
                                GameManager.Instance.LevelStarted = true;
                            }

                            // Level start sequence finished
                            else
                            {
                                // Check if timer has exceeded held click limit
                                if (inputTimer.ExceedsLimit(false) == false)
                                {
                                    // Increment click count
                                    LevelData.ClickCount++;
                                    // The on-screen counter is refreshed only when the previous
                                    // menu is LevelSelectMenu; MenuManager writes that name back
                                    // when an in-game level is replayed, so this still holds on a
                                    // restart.
                                    if (MenuManager.Instance.PreviousMenuName == "LevelSelectMenu" &&
                                        MenuManager.Instance.CurrentMenuName == "InGameMenu")
                                    {
                                        // Update number displayed
                                        ((InGameMenu)MenuManager.Instance.CurrentMenu).UpdateClickCount(LevelData.ClickCount);
                                    }

                                    // Storage data
                                    HandleData.TotalTaps++;

                                    // Activate rotator objects
                                    objectIter = 0;
                                    // Walks every rotator in the level; null entries and objects
                                    // without a Rotator are skipped.
                                    while (objectIter < GameManager.Instance.LevelSystem.RotatorObjects.Count)
                                    {
                                        levelObject = GameManager.Instance.LevelSystem.RotatorObjects[objectIter];
                                        if (levelObject != null && levelObject.GetComponent<Rotator>())
                                        {
                                            levelObject.GetComponent<Rotator>().SignalRotate();

                                            // Play rotator sound
                                            if (AudioManager.Instance.SoundIsPlaying("ObjectRotate"))
                                            {
                                                // Stopping before playing restarts the sound for
                                                // each rotator signalled instead of layering a
                                                // second play over the first.
                                                AudioManager.Instance.StopSound("ObjectRotate");
                                            }
                                            AudioManager.Instance.PlaySound("ObjectRotate");
                                        }

                                        objectIter++;
                                    }

                                    // updownobject (if not linked)
                                    objectIter = 0;
                                    while (objectIter < GameManager.Instance.LevelSystem.UpDownObjects.Count)
                                    {
                                        levelObject = GameManager.Instance.LevelSystem.UpDownObjects[objectIter];
                                        // Linked up-down objects are left alone here; only
                                        // unlinked ones respond to the tap.
                                        if (levelObject != null && levelObject.GetComponent<UpDown>() &&
                                            levelObject.GetComponent<UpDown>().Linked == false)
                                        {
                                            levelObject.GetComponent<UpDown>().SignalUpDown();

                                            // Play rotator sound
                                            if (AudioManager.Instance.SoundIsPlaying("ObjectUpDown"))
                                            {
                                                AudioManager.Instance.StopSound("ObjectUpDown");
                                            }
                                            AudioManager.Instance.PlaySound("ObjectUpDown");
                                        }

                                        objectIter++;
                                    }

                                    // Call to line collisions for missed lines
                                    GameManager.Instance.CheckLineCollisions();
                                }

                                // Reset input hold timer
                                inputTimer.Reset();
                                // Reached on every release after the level has started, whether it
                                // ended a tap or a hold, so the timer is idle until the next
                                // press.
                                inputTimer.SetStart(false);

                                // Check if balls are drawing lines
                                if (drawingLine == true)
                                {
                                    objectIter = 0;
                                    // Only the first ActiveBallObjects entries of BallObjects are
                                    // visited; with ActiveBallObjects at 2 that is indices 0 and
                                    // 1, whatever the array length.
                                    while (objectIter < GameManager.Instance.ActiveBallObjects)
                                    {
                                        levelObject = GameManager.Instance.BallObjects[objectIter];
                                        if (levelObject != null && levelObject.GetComponent<Ball>() &&
                                            levelObject.GetComponent<Ball>().DrawingLine == true)
                                        {
                                            // Ends the line of each ball still drawing; balls that
                                            // are not drawing are skipped.
                                            levelObject.GetComponent<Ball>().CurrentLine.BreakDrawing();
                                        }

                                        objectIter++;
                                    }

                                    // Disable loop sound
                                    AudioManager.Instance.StopSound("BallDrawLine");
                                    drawingLine = false;
                                }
                            }
                        }

                        // Force stop sound if no balls are drawing still
                        if (AudioManager.Instance.SoundIsPlaying("BallDrawLine") && IsBallDrawing() == false)
                        {
                            // Stops the looping sound once no active ball reports DrawingLine,
                            // even while drawingLine itself is still true.
                            AudioManager.Instance.StopSound("BallDrawLine");
                        }

                        // Check for level clicks -after- start background transition
                        if (GameManager.Instance.LevelStarted == true)
                        {
                            // Start time hold check
                            if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
                            {
                                // Each press restarts the hold measurement from zero.
                                inputTimer.Reset();
                                inputTimer.SetStart(true);
                            }
                            
                            // Check for draw line command input
                            if (Input.GetKey(KeyCode.Space) || Input.GetMouseButton(0))
                            {
                                // Runs once per hold: after the timer passes its limit,
                                // drawingLine turns true and blocks this branch until a release or
                                // game over clears it.
                                if (inputTimer.ExceedsLimit(false) == true && drawingLine == false)
                                {
                                    // Reset all lines except the start
                                    GameManager.Instance.ResetAllLines(true);

                                    // Activate draw line command
                                    objectIter = 0;
                                    while (objectIter < GameManager.Instance.ActiveBallObjects)
                                    {
                                        levelObject = GameManager.Instance.BallObjects[objectIter];
                                        if (levelObject != null && levelObject.GetComponent<Ball>()
                                            && levelObject.GetComponent<Ball>().LineDrawingBlocked == false)
                                        {
                                            // Each eligible ball drops its current line and is
                                            // attached to a free one before drawing starts;
                                            // CurrentLine is read again afterwards, so
                                            // StartDrawing goes to whatever line the attach call
                                            // left on the ball.
                                            levelObject.GetComponent<Ball>().CurrentLine.DetachBall();
                                            GameManager.Instance.FindFreeLineAndAttach(levelObject);
                                            levelObject.GetComponent<Ball>().CurrentLine.StartDrawing();
                                        }

                                        objectIter++;
                                    }

                                    // Enable loop sound
                                    AudioManager.Instance.PlaySound("BallDrawLine");
                                    // Set after the loop so the release branch knows to break the
                                    // lines and stop this sound.
                                    drawingLine = true;
                                }
                            }
                        }
                    }
                }
            }

            // Draw line control
            if (GameManager.Instance.CurrentGameState == GameManager.GameState.GAMEOVER)
            {
                // Force disable drawing
                drawingLine = false;

                // Disable loop sound
                if (AudioManager.Instance.SoundIsPlaying("BallDrawLine"))
                {
                    // The game-over check sits outside the popup test, so drawing is cleared and
                    // the loop sound stopped even while a popup is open.
                    AudioManager.Instance.StopSound("BallDrawLine");
                }
            }
        }
    }

    /* Called to check if any ball objects are drawing lines */
    private bool IsBallDrawing()
    {
        // Overwrites the shared objectIter and levelObject; Update only calls this outside its own
        // loops.
        objectIter = 0;
        while(objectIter < GameManager.Instance.ActiveBallObjects)
        {
            levelObject = GameManager.Instance.BallObjects[objectIter];
            if (levelObject != null && levelObject.GetComponent<Ball>() &&
                levelObject.GetComponent<Ball>().DrawingLine == true)
            {
                // Returns at the first active ball that is drawing; with no active balls the loop
                // does not run and the result is false.
                return true;
            }

            objectIter++;
        }
        return false;
    }
}
