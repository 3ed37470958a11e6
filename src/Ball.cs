/*
 * Drives one ball on a grid level. Each in-game frame it moves the ball a step in one of four
 * directions. It then tests the ball against the edges of the play area, the lines in GameManager,
 * and the five grid cells around it. The ball may then reverse, turn, split, teleport, collect a
 * ring, press a button, break a block or die. Update sets the order of these steps.
 * previousPosition, previousCollision, collidingWithWall and justCollided carry state between
 * steps: where a bounce returns to, which object to skip once, and a short cooldown after a change
 * of heading. Outside play the ball stands still and is drawn as an arrow showing its direction.
 */
using UnityEngine;
using System.Collections.Generic;

//Main class for ball objects
public class Ball : MonoBehaviour
{
    //Variables needed at runtime
    private Entity entityComponent;
    /// <summary>
    /// Child object named "trail". It emits while the ball is not drawing a line, and
    /// HandleMovement moves it onto the ball every step.
    /// </summary>
    private GameObject particleObject;
    /// <summary>
    /// Child object named "trail2". It emits in place of the first trail while drawingLine is true.
    /// </summary>
    private GameObject particleObject2;
    /// <summary>
    /// Material taken from the renderer in Awake. All texture swaps between BALL, BALL_WITH_LINE
    /// and UP_ARROW are made on it.
    /// </summary>
    private Material localMaterial;
    /// <summary>
    /// Last position the ball returns to on a bounce. HandleMovement only refreshes it while
    /// collidingWithWall is zero, so during a wall overlap it keeps the older value.
    /// </summary>
    private Vector2 previousPosition;
    /// <summary>
    /// Collision half-extent of the ball, taken from the Entity's CollisionSize. The box, line and
    /// edge tests add it to the obstacle's own size or bounds.
    /// </summary>
    private float size;
    private float speed;
    /// <summary>
    /// Set by ResetMovementVars after a reverse or turn. While it is true, the edge and cell tests
    /// are skipped and the ball's own line is ignored, until collisionTimer passes its limit.
    /// </summary>
    private bool justCollided;
    /// <summary>
    /// Counts edge and wall hits found since the last HandleEntityCollision, which resets it to
    /// zero at its start.
    /// </summary>
    private int collidingWithWall;
    /// <summary>
    /// Object that HandleEntityCollision skips, so the ball is not handled twice by the same object
    /// in a row. Null means nothing is skipped.
    /// </summary>
    private GameObject previousCollision;
    /// <summary>
    /// Scratch references for the cell scan. They are set per cell and cleared after each one.
    /// </summary>
    private Entity tempEntity;
    private UpDown tempUpDown;
    /// <summary>
    /// Ball spawned by a splitter during the current scan. It is added to LevelSystem.LevelObjects
    /// once the scan ends, then cleared.
    /// </summary>
    private GameObject newBall;
    private GameObject newParticle;
    private GameObject lineObject;
    /// <summary>
    /// Loop index and current item for the pass over GameManager.Instance.LineObjects.
    /// </summary>
    private int lineIter;
    private GameObject levelObject;
    /// <summary>
    /// Offsets of the grid cell being checked, each from -1 to 1 around the ball's own cell.
    /// </summary>
    private int xIter;
    private int yIter;
    /// <summary>
    /// Line attached to this ball. HandleLineCollision reads it for every line checked without
    /// testing for null, so it has to be set before in-game frames run.
    /// </summary>
    private Line currentLine;
    private Line previousLine;
    /// <summary>
    /// True while the ball overlaps a triangle, rotator or teleport that is not a lowered up-down.
    /// It is recomputed only when HandleEntityCollision runs, so it keeps its last value during the
    /// cooldown.
    /// </summary>
    private bool lineDrawingBlocked;
    private bool drawingLine;
    /// <summary>
    /// Makes HandleLineDrawing set the grey texture only once. ResetMaterial acts only when this is
    /// true.
    /// </summary>
    private bool materialIsGrey;
    /// <summary>
    /// Cooldown timer that runs while justCollided holds. Its limit is the value passed in Awake.
    /// </summary>
    private Timer collisionTimer;
    /// <summary>
    /// Write-only. The splitter code uses it so a newly spawned ball skips the splitter it came
    /// from.
    /// </summary>
    public GameObject PreviousCollision
    {
        set { previousCollision = value; }
    }

    public Line CurrentLine
    {
        get { return currentLine; }
        set { currentLine = value; }
    }

    /// <summary>
    /// Line the ball used before. Reset stops it fading and drawing along with the current line.
    /// </summary>
    public Line PreviousLine
    {
        get { return previousLine; }
        set { previousLine = value; }
    }

    /// <summary>
    /// Read-only view of whether an object under the ball blocks line drawing.
    /// </summary>
    public bool LineDrawingBlocked
    {
        get { return lineDrawingBlocked; }
    }

    public bool DrawingLine
    {
        get { return drawingLine; }
        set { drawingLine = value; }
    }
    //Use this for initialization
    void Awake()
    {
        
        //Initialize component references
        entityComponent = GetComponent<Entity>();

        //Initialize particle systems
        particleObject = transform.FindChild("trail").gameObject;
        // Both trail children must exist on the prefab. FindChild returns null for a missing name,
        // and the .gameObject access would then fail.
        particleObject2 = transform.FindChild("trail2").gameObject;

        //Initialize material reference
        localMaterial = this.renderer.material;

        //Initialize moving attributes
        speed = GlobalData.BALL_DEFAULT_SPEED;
        // Must come after entityComponent is fetched, because it reads that component's
        // CollisionSize.
        size = entityComponent.CollisionSize;
        justCollided = false;
        collidingWithWall = 0;

        // Cooldown timer created in the stopped state. Update starts it only while justCollided is
        // set.
        collisionTimer = new Timer(0.005f);
        collisionTimer.Initialize();
        collisionTimer.SetStart(false);

        //Line data
        drawingLine = false;
        lineDrawingBlocked = false;
        materialIsGrey = false;

        // Registers with GameManager: a free line is attached to this ball, and the ball joins
        // BallObjects, whose count the splitter compares with MAX_ACTIVE_BALLS. Unity runs Awake
        // during Instantiate, so a ball spawned by a splitter is counted at once.
        GameManager.Instance.FindFreeLineAndAttach(this.gameObject);

        GameManager.Instance.BallObjects.Add(this.gameObject);
    }

    //Update is called once per frame
    void Update()
    {
        //If we're not playing, stop movement and adjust material to scale
        if (GameManager.Instance.CurrentGameState != GameManager.GameState.INGAME)
        {
            // Any state other than INGAME freezes the ball and stops both trails from emitting,
            // without disabling the emitters.
            speed = 0;
            StopParticleEmitter();

            // In the editor the ball is drawn as an up arrow at scale 4.2, turned 90 degrees per
            // direction step. For example, direction value 2 gives a z angle of 180. The texture
            // comparison means this is done once, not every frame.
            if (GameManager.Instance.CurrentGameState == GameManager.GameState.EDITOR)
            {
                if (this.renderer)
                {
                    if (localMaterial.mainTexture != LevelData.Materials[(int)LevelData.Texture.UP_ARROW].mainTexture)
                    {
                        localMaterial.mainTexture = LevelData.Materials[(int)LevelData.Texture.UP_ARROW].mainTexture;
                        transform.localScale = new Vector3(4.2f, 4.2f, 1);
                        transform.eulerAngles = new Vector3(0, 180, 90 * (int)entityComponent.CurrentDirection);
                    }
                }
            }

        }
        //Handle movement
        else
        {
            // LevelStarted splits INGAME into the running level and the view before the start.
            if (GameManager.Instance.LevelStarted)
            {
                // Once Deaths is above MAX_DEATHS_BEFORE_SLOWDOWN the ball uses the slow speed.
                // Death raises Deaths by one each time.
                if (GameManager.Instance.Deaths > GlobalData.MAX_DEATHS_BEFORE_SLOWDOWN)
                {
                    speed = GlobalData.BALL_SLOW_SPEED;
                }
                else
                {
                    speed = GlobalData.BALL_DEFAULT_SPEED;
                }

                EnableParticleEmitter();

                if (this.renderer)
                {
                    // Sets materialIsGrey first so that ResetMaterial really switches back to the
                    // BALL texture and 0.6 scale when leaving the arrow view.
                    if (localMaterial.mainTexture != LevelData.Materials[(int)LevelData.Texture.BALL].mainTexture)
                    {
                        materialIsGrey = true;
                        ResetMaterial();
                    }
                }

                // Gives the sprite a random z angle every frame. Movement reads the Entity
                // direction, not this rotation, so this changes only how the ball looks.
                transform.eulerAngles = new Vector3(0, 180, Random.Range(0f, 360f));
            }
            else
            {
                // Before the level starts, the ball stands still as an arrow showing its start
                // direction, with both emitters disabled.
                speed = 0;
                DisableParticleEmitter();

                if (this.renderer)
                {
                    if (localMaterial.mainTexture != LevelData.Materials[(int)LevelData.Texture.UP_ARROW].mainTexture)
                    {
                        localMaterial.mainTexture = LevelData.Materials[(int)LevelData.Texture.UP_ARROW].mainTexture;
                        transform.localScale = new Vector3(4.2f, 4.2f, 1);
                        transform.eulerAngles = new Vector3(0, 180, 90 * (int)entityComponent.CurrentDirection);
                    }
                }
            }

            // The order matters. Movement runs before the collision tests, which read the new
            // position and may restore previousPosition. A reverse from the line test sets
            // justCollided, which skips the edge and cell tests in the same frame. The second
            // justCollided check skips the cell test after an edge bounce.
            HandleLineDrawing();
            HandleMovement();
            HandleLineCollision();

            if (!justCollided)
            {
                HandleWallCollision();
            }

            if (!justCollided)
            {
                HandleEntityCollision();
            }


            // The cooldown timer runs while justCollided is set. When ExceedsLimit reports true,
            // the flag is cleared and the timer stopped, so the next frame checks edges and cells
            // again.
            if (justCollided)
            {
                collisionTimer.SetStart(true);
                if (collisionTimer.ExceedsLimit(true))
                {
                    justCollided = false;
                    collisionTimer.SetStart(false);
                }
            }
        }
    }

    void OnDestroy()
    {
        // Releases the timer and takes the ball out of GameManager's BallObjects, so the ball
        // count checked by the splitter no longer includes it.
        collisionTimer.Remove();

        if (GameManager.Instance.BallObjects.Contains(this.gameObject))
        {
            GameManager.Instance.BallObjects.Remove(this.gameObject);
        }
    }


    //Handle things needed for line drawing
    private void HandleLineDrawing()
    {
        //If we're drawing
        if (drawingLine)
        {
            //Set material to grey
            if (!materialIsGrey)
            {
                // While a line is drawn, the BALL_WITH_LINE texture is shown and the second trail
                // emits instead of the first. materialIsGrey stops the texture being set again
                // each frame.
                if (this.renderer)
                {
                    localMaterial.mainTexture = LevelData.Materials[(int)LevelData.Texture.BALL_WITH_LINE].mainTexture;
                }
                materialIsGrey = true;
            }

            if (particleObject.GetComponent<ParticleEmitter>())
                particleObject.GetComponent<ParticleEmitter>().emit = false;

            if (particleObject2.GetComponent<ParticleEmitter>())
                particleObject2.GetComponent<ParticleEmitter>().emit = true;
        }
        //Reset material to white
        else
        {
            // When not drawing, ResetMaterial restores the texture only if it was marked grey. The
            // first trail then emits and the second stops.
            ResetMaterial();
            if (particleObject.GetComponent<ParticleEmitter>())
                particleObject.GetComponent<ParticleEmitter>().emit = true;

            if (particleObject2.GetComponent<ParticleEmitter>())
                particleObject2.GetComponent<ParticleEmitter>().emit = false;
        }
    }

    //Take care of movement
    private void HandleMovement()
    {
        // previousPosition is refreshed only when the last cell scan found no wall contact. While
        // the ball overlaps a wall, it keeps a position from before the overlap, which a bounce
        // then returns to.
        if (collidingWithWall == 0)
        {
            previousPosition = transform.position;
        }

        // Step length is speed times frame time, so a speed of 0 leaves the ball where it is.
        Move(speed * Time.deltaTime);
        transform.position = new Vector3(transform.position.x, transform.position.y, -3); // Force z value to prevent the ball from appearing below the background when it walks through walls

        // Both trail children are placed on the ball's final position for this frame.
        particleObject.transform.position = transform.position;
        particleObject2.transform.position = transform.position;
    }

    //Move specified distance in the ball's direction
    private void Move(float distance)
    {
        // Moves along a single axis, with y growing toward NORTH. A direction value outside the
        // four cases leaves the position unchanged.
        switch (entityComponent.CurrentDirection)
        {
            case Entity.Direction.NORTH:
                transform.position += new Vector3(0, distance, 0); break;
            case Entity.Direction.EAST:
                transform.position += new Vector3(distance, 0, 0); break;
            case Entity.Direction.SOUTH:
                transform.position += new Vector3(0, -distance, 0); break;
            case Entity.Direction.WEST:
                transform.position += new Vector3(-distance, 0, 0); break;
        }
    }

    //Check to see if we collided into a wall and handle it
    private void HandleWallCollision()
    {
        // The four tests check the edges of the play area: x below -0.15 + size, x above 5.15 -
        // size, y below -3.95 + size, and y above 0.15 - size. Each MovingTowards target lies past
        // its edge, so only a ball heading outward is reversed and returned to previousPosition.
        // For example, with size 0.1 and x at -0.06, a WEST ball reverses but an EAST ball does
        // not.
        if (transform.position.x < -0.15f + size)
        {
            if (MovingTowards(new Vector2(-1f, transform.position.y)))
            {
                collidingWithWall++;
                Reverse();
                transform.position = previousPosition;
                previousCollision = null;
            }
        }
        if (transform.position.x > 5.15f - size)
        {
            if (MovingTowards(new Vector2(6f, transform.position.y)))
            {
                collidingWithWall++;
                Reverse();
                transform.position = previousPosition;
                previousCollision = null;
            }
        }
        if (transform.position.y < -3.95f + size)
        {
            if (MovingTowards(new Vector2(transform.position.x, -4f)))
            {
                collidingWithWall++;
                Reverse();
                transform.position = previousPosition;
                previousCollision = null;
            }
        }
        if (transform.position.y > 0.15f - size)
        {
            if (MovingTowards(new Vector2(transform.position.x, 1f)))
            {
                collidingWithWall++;
                Reverse();
                transform.position = previousPosition;
                previousCollision = null;
            }
        }
    }

    //Adjust direction when we collide with a line
    private void HandleLineCollision()
    {
        //Check to see if we collide with a line (and handle its direction)
        for (lineIter = 0; lineIter < GameManager.Instance.LineObjects.Count; lineIter++)
        {
            // Lines are read from GameManager's shared list each frame, and null entries are
            // skipped.
            lineObject = GameManager.Instance.LineObjects[lineIter];
            if (lineObject != null)
            {
                //ignore line if it's fading
                if (lineObject.GetComponent<Line>().IsFading)
                {
                    // Fading lines are passed through without a collision.
                    continue;
                }

                //Ignore if the line is our current line and we are drawing
                if (lineObject == currentLine.transform.gameObject && (drawingLine || justCollided))
                {
                    // The ball's own line is ignored while it is being drawn or during the
                    // cooldown, so the ball does not hit the line it is laying down.
                    continue;
                }
                // A hit needs two things: the ball's position lies inside the line renderer's
                // bounds grown by size on every side, and the ball is heading toward the center of
                // those bounds.
                Bounds lineBounds = lineObject.GetComponent<LineRenderer>().bounds;
                if (transform.position.x >= lineBounds.min.x - size)
                {
                    if (transform.position.x <= lineBounds.max.x + size)
                    {
                        if (transform.position.y >= lineBounds.min.y - size)
                        {
                            if (transform.position.y <= lineBounds.max.y + size)
                            {
                                if (MovingTowards(lineBounds.center))
                                {
                                    // A horizontal line (direction EAST or WEST) reverses only
                                    // NORTH or SOUTH balls, and a vertical line reverses only EAST
                                    // or WEST balls. A ball moving along the line is not reversed,
                                    // but the line is still stopped and faded below.
                                    if (lineObject.GetComponent<Entity>().CurrentDirection == Entity.Direction.EAST || lineObject.GetComponent<Entity>().CurrentDirection == Entity.Direction.WEST)
                                    {
                                        if (entityComponent.CurrentDirection == Entity.Direction.NORTH || entityComponent.CurrentDirection == Entity.Direction.SOUTH)
                                        {
                                            Reverse();
                                            transform.position = previousPosition;
                                            previousCollision = null;
                                        }
                                    }
                                    //Handle vertical lines which we should bump into
                                    else if (entityComponent.CurrentDirection == Entity.Direction.EAST || entityComponent.CurrentDirection == Entity.Direction.WEST)
                                    {
                                        Reverse();
                                        transform.position = previousPosition;
                                        previousCollision = null;
                                    }
                                    // Every line the ball runs into stops drawing and fades,
                                    // whether or not the ball bounced, so later frames skip it.
                                    lineObject.GetComponent<Line>().KillDrawingAndFade();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    //Check collision for entities other than walls and lines
    private void HandleEntityCollision()
    {
        // Both flags are rebuilt by this scan, starting from zero and false.
        collidingWithWall = 0;
        lineDrawingBlocked = false;

        // Column and row of the ball's cell in the level grid.
        Vector2 arrayPosition = GetArrayPosition();

        //Check the items around the ball's current position (to avoid checking every item in the array)
        for (xIter = -1; xIter <= 1; xIter++)
        {
            for (yIter = -1; yIter <= 1; yIter++)
            {
                //Skip the 4 corners
                if (xIter == -1 && yIter == -1)
                {
                    continue;
                }
                if (xIter == -1 && yIter == 1)
                {
                    continue;
                }
                if (xIter == 1 && yIter == -1)
                {
                    continue;
                }
                if (xIter == 1 && yIter == 1)
                {
                    continue;
                }

                // Only the ball's own cell and its four edge neighbours are checked, five cells in
                // all. Each cell must lie within columns 0 to COLUMNS - 1 and rows 0 to ROWS - 1.
                if (arrayPosition.x + xIter >= 0 && arrayPosition.x + xIter <= GlobalData.COLUMNS - 1 && arrayPosition.y + yIter >= 0 && arrayPosition.y + yIter <= GlobalData.ROWS - 1)
                {
                    // GetObject takes the row first and the column second.
                    levelObject = GameManager.Instance.LevelSystem.LevelGameObjects.GetObject((int)(arrayPosition.y + yIter), (int)(arrayPosition.x + xIter));
                    if (levelObject != null)
                    {
                        // Inactive objects are ignored.
                        if (levelObject.gameObject.active)
                        {
                            tempEntity = levelObject.GetComponent<Entity>();
                            tempUpDown = levelObject.GetComponent<UpDown>();

                            if (tempEntity != null)
                            {
                                //Check for walls and line drawing blockers

                                //Checking for walls is special because we need to see if we are moving towards them
                                if (tempEntity.Type == Entity.EntityType.WALL)
                                {
                                    // Wall contact is counted even when this wall is
                                    // previousCollision. That keeps HandleMovement from refreshing
                                    // previousPosition while the overlap lasts.
                                    if (CheckBoxCollision(levelObject, tempEntity.CollisionSize) && MovingTowards(levelObject))
                                    {
                                        collidingWithWall++;
                                    }
                                }

                                //We can only collide with line blockers which are up if we are not an up-down travolator
                                if (tempEntity.Type == Entity.EntityType.TRIANGLE ||
                                    tempEntity.Type == Entity.EntityType.ROTATOR ||
                                    tempEntity.Type == Entity.EntityType.TELEPORT1 ||
                                    tempEntity.Type == Entity.EntityType.TELEPORT2 ||
                                    tempEntity.Type == Entity.EntityType.TELEPORT3)
                                {
                                    // Overlapping a triangle, rotator or teleport blocks line
                                    // drawing, unless the object has an UpDown component that is
                                    // down.
                                    if ((CheckBoxCollision(levelObject, tempEntity.CollisionSize)))
                                    {
                                        if (tempUpDown)
                                        {
                                            if (tempUpDown.Up)
                                            {
                                                lineDrawingBlocked = true;
                                            }
                                        }
                                        else
                                        {
                                            lineDrawingBlocked = true;
                                        }
                                    }
                                }

                                //Don't check the same item twice (so we don't get caught between two walls)
                                if (levelObject != previousCollision)
                                {
                                    //Ignore all non-collidable up-down travolators
                                    //If one is blocked and we move towards it, cool it down and let us collide
                                    if (tempUpDown)
                                    {
                                        // Up-down objects that are down are skipped. A raised one
                                        // that is cooled collides normally. A raised one not yet
                                        // cooled is cooled and collided with only when the ball is
                                        // heading toward it.
                                        if (tempUpDown.Up)
                                        {
                                            if (tempUpDown.Cooled)
                                            {
                                                EntityCollisionCheck(levelObject, tempEntity);
                                            }
                                            else
                                            {
                                                if (MovingTowards(levelObject))
                                                {
                                                    tempUpDown.Cool();
                                                    EntityCollisionCheck(levelObject, tempEntity);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Objects without UpDown always go to
                                        // EntityCollisionCheck, which decides what to do by their
                                        // type.
                                        EntityCollisionCheck(levelObject, tempEntity);
                                    }
                                }
                            }
                            // Scratch references are cleared after each cell.
                            tempEntity = null;
                            tempUpDown = null;
                        }
                        levelObject = null;
                    }
                }
            }
        }

        // A ball spawned by a splitter in this scan is added to LevelSystem.LevelObjects once the
        // scan ends. The splitter code has already cleared newBall if the list held it.
        if (newBall != null)
        {
            GameManager.Instance.LevelSystem.LevelObjects.Add(newBall);
            newBall = null;
        }
    }

    //This is called in the above function during iterations through the level
    private void EntityCollisionCheck(GameObject obj, Entity tempEntity)
    {
        // Dispatches on the object's type, and unlisted types do nothing. Each case tests overlap
        // again with its own shape: a box for blocks, a circle for rings and buttons, and a
        // half-box for triangle turns.
        switch (tempEntity.Type)
        {
            //Reverse direction if we hit a wall
            //Ignore wall if it's behind us
            case Entity.EntityType.WALL:
                {
                    // A wall is bounced off only when the ball heads toward its center.
                    // previousCollision then makes the next scan skip it.
                    if (CheckBoxCollision(obj, tempEntity.CollisionSize))
                    {
                        if (MovingTowards(obj))
                        {
                            transform.position = previousPosition;
                            Reverse();
                            previousCollision = obj;
                        }
                    }
                    break;
                }
            //Bounce off of line blockers if we are pointing at them
            case Entity.EntityType.ROTATOR:
            case Entity.EntityType.TRIANGLE:
                {
                    if (CheckBoxCollision(obj, tempEntity.CollisionSize))
                    {
                        // A ball drawing a line breaks that line when it heads into a rotator or
                        // triangle, even if it then turns rather than bounces.
                        if (drawingLine)
                        {
                            if (MovingTowards(obj))
                            {
                                currentLine.BreakDrawing();
                            }
                        }

                        // The difference between the two direction values picks the face that was
                        // hit. For example, triangle 1 and ball 0 give 1, a right turn; triangle 3
                        // and ball 0 give 3, a bounce; triangle 2 and ball 0 give 2, a left turn.
                        // Pairs such as -3 and 1 both appear because direction values wrap from 3
                        // to 0.
                        switch ((int)(tempEntity.CurrentDirection) - (int)(entityComponent.CurrentDirection))
                        {
                            //Bounce back off the flat sides
                            case -1:
                            case 0:
                            case 3:
                                if (CheckBoxCollision(obj, tempEntity.CollisionSize))
                                {
                                    if (MovingTowards(obj))
                                    {
                                        transform.position = previousPosition;
                                        Reverse();
                                        previousCollision = obj;
                                    }
                                }
                                break;
                            //Turn the ball right if we are colliding with the left portion of a triangle
                            case -3:
                            case 1:
                                // The turn waits until the ball is in the half of the box past the
                                // center in its direction of travel. The ball is then snapped to
                                // the center, turned, and ResetMovementVars breaks the line and
                                // starts the cooldown.
                                if (CheckTriangleCollision(obj, tempEntity.CollisionSize))
                                {
                                    transform.position = obj.transform.position;
                                    TurnRight();
                                    ResetMovementVars();
                                    previousCollision = obj;
                                }
                                break;
                            //Turn the ball left if we are colliding with the right portion of the triangle
                            case -2:
                            case 2:
                                if (CheckTriangleCollision(obj, tempEntity.CollisionSize))
                                {
                                    transform.position = obj.transform.position;
                                    TurnLeft();
                                    ResetMovementVars();
                                    previousCollision = obj;
                                }
                                break;
                        }
                    }
                    break;
                }
            //Collect the ring and disable it
            case Entity.EntityType.RING:
                {
                    // On contact the ball snaps to the ring's center, a collect particle is
                    // requested, and the ring is handed to LevelSystem.DisableAtNextOpportunity.
                    if (CheckCircleCollision(obj, tempEntity.CollisionSize))
                    {
                        GameManager.Instance.ParticlePoolSystem.RequestParticle(ParticlePoolSystem.ParticleType.RING_COLLECT, obj.transform.position, obj.transform.eulerAngles);
                        transform.position = obj.transform.position;
                        GameManager.Instance.LevelSystem.DisableAtNextOpportunity(obj);
                        AudioManager.Instance.PlayRandomSound(new string[] { "Ring1", "Ring2", "Ring3" });
                    }
                    break;
                }
            //Die if you collide with a death block
            case Entity.EntityType.SPIKES:
                {
                    // Spikes kill the ball. previousCollision keeps later scans from calling Death
                    // again for the same spikes while they still overlap.
                    if (CheckBoxCollision(obj, tempEntity.CollisionSize))
                    {
                        Death();
                        previousCollision = obj;
                    }
                    break;
                }
            //Break a breakble block
            case Entity.EntityType.BREAKABLE_BLOCK:
                {
                    if (CheckBoxCollision(obj, tempEntity.CollisionSize))
                    {
                        // A child named smudge is moved under DynamicObjects before the block is
                        // queued for disabling, so it no longer sits under the block.
                        if (obj.transform.FindChild("smudge") != null)
                        {
                            obj.transform.FindChild("smudge").parent = GameManager.Instance.LevelSystem.DynamicObjects.transform;
                        }

                        GameManager.Instance.ParticlePoolSystem.RequestParticle(ParticlePoolSystem.ParticleType.BLOCK_EXPLOSION, obj.transform.position, obj.transform.eulerAngles);
                        transform.position = previousPosition;
                        // The ball bounces back off the block, and previousCollision is cleared
                        // rather than set to the block.
                        Reverse();
                        previousCollision = null;
                        GameManager.Instance.LevelSystem.DisableAtNextOpportunity(obj);
                        AudioManager.Instance.PlaySound("BreakableBreak");
                    }
                    break;
                }
            //Split the ball into two when entering from the open side, unless too many balls are active; otherwise bounce back
            case Entity.EntityType.SPLITTER:
                {
                    if (CheckBoxCollision(obj, tempEntity.CollisionSize))
                    {
                        // Differences of -1 or 3 mean the ball enters from the open side. For
                        // example, splitter 3 with ball 0 gives 3, and splitter 0 with ball 1
                        // gives -1. Any other difference bounces the ball back.
                        switch ((int)(tempEntity.CurrentDirection) - (int)(entityComponent.CurrentDirection))
                        {
                            //Entering from the open side splits the ball
                            case -1:
                            case 3:
                                {
                                    // The ball's line is broken if it is being drawn, or its
                                    // positions are reset otherwise, before the split.
                                    if (drawingLine)
                                    {
                                        currentLine.BreakDrawing();
                                    }
                                    else
                                    {
                                        currentLine.ResetLinePositions();
                                    }

                                    // A split needs fewer than MAX_ACTIVE_BALLS registered balls;
                                    // otherwise the ball just bounces back.
                                    if (GameManager.Instance.BallObjects.Count < GlobalData.MAX_ACTIVE_BALLS)
                                    {
                                        // The new ball copies the current direction, starts at the
                                        // splitter's center, turns left and steps 0.15 out, and
                                        // skips this splitter through PreviousCollision.
                                        newBall = (GameObject)Instantiate(LevelData.LevelPrefabs[GlobalData.EDITOR_BALL]);
                                        newBall.GetComponent<Entity>().CurrentDirection = entityComponent.CurrentDirection;
                                        newBall.transform.position = obj.transform.position;

                                        newBall.GetComponent<Ball>().DisableParticleEmitter();

                                        newBall.GetComponent<Ball>().TurnLeft();
                                        newBall.GetComponent<Ball>().Move(0.15f);
                                        newBall.GetComponent<Ball>().PreviousCollision = obj;

                                        // A spawned ball without a parent is placed under
                                        // DynamicObjects.
                                        if (newBall.transform.parent == null)
                                        {
                                            newBall.transform.parent = GameManager.Instance.LevelSystem.DynamicObjects.transform;
                                        }

                                        // If the new ball is already in LevelObjects, clearing
                                        // newBall stops it being added a second time after the
                                        // scan.
                                        if (GameManager.Instance.LevelSystem.LevelObjects.Contains(newBall))
                                        {
                                            newBall = null;
                                        }

                                        DisableParticleEmitter();
                                        transform.position = obj.transform.position;
                                        // The original ball turns right and steps 0.15 from the
                                        // center, leaving opposite to the new ball and at right
                                        // angles to the entry direction. TurnLeft and TurnRight do
                                        // not call ResetMovementVars, so a split starts no
                                        // cooldown.
                                        TurnRight();
                                        Move(0.15f);
                                        previousCollision = obj;
                                        AudioManager.Instance.PlaySound("BallSplit");
                                    }
                                    else
                                    {
                                        transform.position = previousPosition;
                                        Reverse();
                                        previousCollision = obj;
                                        AudioManager.Instance.PlaySound("BallBounce");
                                    }
                                    break;
                                }
                            //Bounce back from any other side
                            default:
                                {
                                    transform.position = previousPosition;
                                    Reverse();
                                    previousCollision = obj;
                                    AudioManager.Instance.PlaySound("BallBounce");
                                    break;
                                }
                        }
                    }
                    break;
                }
            //Teleport the ball to the new location on a teleport, also break the line
            case Entity.EntityType.TELEPORT1:
            case Entity.EntityType.TELEPORT2:
            case Entity.EntityType.TELEPORT3:
                {
                    if (CheckBoxCollision(obj, tempEntity.CollisionSize))
                    {
                        if (drawingLine)
                        {
                            currentLine.BreakDrawing();
                        }

                        DisableParticleEmitter();
                        // The ball appears at the twin teleport and steps 0.15 along its heading.
                        // Setting previousCollision to the twin keeps the twin from sending it
                        // straight back. Refreshing previousPosition makes a later bounce return
                        // here rather than to the entry teleport.
                        transform.position = obj.GetComponent<Teleport>().Twin.transform.position;
                        Move(0.15f);
                        previousCollision = obj.GetComponent<Teleport>().Twin;
                        previousPosition = transform.position;

                        // Line positions are reset after the jump when a line is attached.
                        if (currentLine != null)
                        {
                            currentLine.ResetLinePositions();
                        }

                        AudioManager.Instance.PlayRandomSound(new string[] { "Teleport1", "Teleport3", "Teleport4" });
                    }
                    break;
                }
            //Handle button pressing
            case Entity.EntityType.BUTTON:
                {
                    if (CheckCircleCollision(obj, tempEntity.CollisionSize))
                    {
                        // A button works once: only an unused button is pressed. previousCollision
                        // keeps the scan from handling it again right away.
                        if (obj.GetComponent<Button>().Used == false)
                        {
                            obj.GetComponent<Button>().SignalPress();
                            previousCollision = obj;
                            AudioManager.Instance.PlaySound("ObjectButton");
                        }
                    }
                    break;
                }
        }
    }

    //Check for box collision without regard to directions
    private bool CheckBoxCollision(GameObject obj, float objectSize)
    {
        // Axis-aligned test with a half-extent of objectSize + size on both axes, edges included.
        // For example, objectSize 0.25 and size 0.1 give a hit when the ball is within 0.35 of the
        // object's center on both x and y.
        if (transform.position.y >= obj.transform.position.y - (objectSize + size))
        {
            if (transform.position.y <= obj.transform.position.y + (objectSize + size))
            {
                if (transform.position.x >= obj.transform.position.x - (objectSize + size))
                {
                    if (transform.position.x <= obj.transform.position.x + (objectSize + size))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    //Check for triangle collision based on the ball's direction
    private bool CheckTriangleCollision(GameObject obj, float objectSize)
    {
        // Selects the half of the box past the object's center in the ball's direction of travel.
        // A direction outside the four cases returns false.
        switch (entityComponent.CurrentDirection)
        {
            case Entity.Direction.NORTH:
                return CheckNorthBoxCollision(obj, objectSize);
            case Entity.Direction.EAST:
                return CheckEastBoxCollision(obj, objectSize);
            case Entity.Direction.SOUTH:
                return CheckSouthBoxCollision(obj, objectSize);
            case Entity.Direction.WEST:
                return CheckWestBoxCollision(obj, objectSize);
        }

        return false;
    }

    //These functions are all part of the system to check for triangle collisions
    private bool CheckNorthBoxCollision(GameObject obj, float objectSize)
    {
        // North half: the ball is at or above the center, at most objectSize + size above it, and
        // within that distance on x.
        if (transform.position.y >= obj.transform.position.y)
        {
            if (transform.position.y <= obj.transform.position.y + (objectSize + size))
            {
                if (transform.position.x >= obj.transform.position.x - (objectSize + size))
                {
                    if (transform.position.x <= obj.transform.position.x + (objectSize + size))
                    {
                        return true;
                    }
                }
            }

        }

        return false;
    }

    /// <summary>
    /// South half: the ball is at or below the center, at most objectSize + size below it, and
    /// within that distance on x.
    /// </summary>
    private bool CheckSouthBoxCollision(GameObject obj, float objectSize)
    {
        if (transform.position.y >= obj.transform.position.y - (objectSize + size))
        {
            if (transform.position.y <= obj.transform.position.y)
            {
                if (transform.position.x >= obj.transform.position.x - (objectSize + size))
                {
                    if (transform.position.x <= obj.transform.position.x + (objectSize + size))
                    {
                        return true;
                    }
                }
            }

        }

        return false;
    }

    /// <summary>
    /// East half: the ball is at or right of the center, at most objectSize + size to the right,
    /// and within that distance on y.
    /// </summary>
    private bool CheckEastBoxCollision(GameObject obj, float objectSize)
    {
        if (transform.position.y >= obj.transform.position.y - (objectSize + size))
        {
            if (transform.position.y <= obj.transform.position.y + (objectSize + size))
            {
                if (transform.position.x >= obj.transform.position.x)
                {
                    if (transform.position.x <= obj.transform.position.x + (objectSize + size))
                    {
                        return true;
                    }
                }
            }

        }

        return false;
    }

    /// <summary>
    /// West half: the ball is at or left of the center, at most objectSize + size to the left, and
    /// within that distance on y.
    /// </summary>
    private bool CheckWestBoxCollision(GameObject obj, float objectSize)
    {
        if (transform.position.y >= obj.transform.position.y - (objectSize + size))
        {
            if (transform.position.y <= obj.transform.position.y + (objectSize + size))
            {
                if (transform.position.x >= obj.transform.position.x - (objectSize + size))
                {
                    if (transform.position.x <= obj.transform.position.x)
                    {
                        return true;
                    }
                }
            }

        }

        return false;
    }

    //Checks for circle collision between us and a ring
    private bool CheckCircleCollision(GameObject obj, float objectRadius)
    {
        // Tests three points along this frame's step: start, midpoint and end. A ring passed
        // within one frame is still caught. Only the ring's radius is used; the ball's size is not
        // added.
        if (Vector2.Distance(obj.transform.position, previousPosition) <= objectRadius)
        {
            return true;
        }
        if (Vector2.Distance(obj.transform.position, (previousPosition + (Vector2)transform.position) / 2) <= objectRadius)
        {
            return true;
        }
        if (Vector2.Distance(obj.transform.position, transform.position) <= objectRadius)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Compares against the object's center.
    /// </summary>
    private bool MovingTowards(GameObject obj)
    {
        return MovingTowards(obj.transform.position);
    }

    //Handles checking whether we are moving towards an item for deciding whether to wall bump
    private bool MovingTowards(Vector2 position)
    {
        // True when the target is level with or ahead of the ball along its heading; the other
        // axis is ignored. For example, a NORTH ball at y -2 counts as moving toward y -1.5 and
        // toward y -2, but not toward y -2.5.
        switch (entityComponent.CurrentDirection)
        {
            case Entity.Direction.NORTH:
                if (transform.position.y <= position.y)
                    return true;
                break;
            case Entity.Direction.SOUTH:
                if (transform.position.y >= position.y)
                    return true;
                break;
            case Entity.Direction.EAST:
                if (transform.position.x <= position.x)
                    return true;
                break;
            case Entity.Direction.WEST:
                if (transform.position.x >= position.x)
                    return true;
                break;
        }
        return false;
    }

    //The following handle turning, reversing, and line breaking
    public void Reverse()
    {
        // Adds 2 and wraps by 4: value 3 becomes 5 and then 1, and value 1 becomes 3.
        // ResetMovementVars then deals with the line and starts the cooldown.
        entityComponent.CurrentDirection = entityComponent.CurrentDirection + 2;

        if ((int)entityComponent.CurrentDirection > 3)
        {
            entityComponent.CurrentDirection = entityComponent.CurrentDirection - 4;
        }
        ResetMovementVars();
        AudioManager.Instance.PlaySound("BallBounce");
    }

    public void TurnLeft()
    {
        // Subtracts 1 and wraps below 0 to WEST. Unlike Reverse, it does no line reset and starts
        // no cooldown, so callers call ResetMovementVars themselves where they need it.
        entityComponent.CurrentDirection = entityComponent.CurrentDirection - 1;

        if ((int)entityComponent.CurrentDirection < 0)
        {
            entityComponent.CurrentDirection = Entity.Direction.WEST;
        }
        AudioManager.Instance.PlaySound("BallBounce");
    }

    public void TurnRight()
    {
        // Adds 1 and wraps above 3 to NORTH, with no line reset or cooldown.
        entityComponent.CurrentDirection = entityComponent.CurrentDirection + 1;

        if ((int)entityComponent.CurrentDirection > 3)
        {
            entityComponent.CurrentDirection = Entity.Direction.NORTH;
        }
        AudioManager.Instance.PlaySound("BallBounce");
    }

    //Reset stuff after changing direction
    private void ResetMovementVars()
    {
        // Any change of heading ends the current line: a line being drawn is broken, then its
        // positions are reset, and justCollided starts the cooldown.
        if (drawingLine)
        {
            currentLine.BreakDrawing();
        }
        currentLine.ResetLinePositions();
        justCollided = true;
    }

    //Handle ball resetting
    public void Reset()
    {
        // Returns the ball to how it looks before play: both lines stop fading and drawing, the
        // renderer is shown, the normal texture comes back, and the trails are cleared and
        // disabled.
        drawingLine = false;
        if (previousLine != null)
        {
            previousLine.StopFading();
            previousLine.KillDrawing();
        }

        if (currentLine != null)
        {
            currentLine.StopFading();
            currentLine.KillDrawing();
        }
        this.renderer.enabled = true;
        ResetMaterial();
        ClearParticles();
        DisableParticleEmitter();
    }

    //Handle stuff we need when we die
    private void Death()
    {
        GameManager.Instance.ParticlePoolSystem.RequestParticle(ParticlePoolSystem.ParticleType.PLAYER_DEATH, transform.position, transform.eulerAngles);
        // The renderer is hidden. The object itself is only queued for disabling when other balls
        // remain.
        this.renderer.enabled = false;
        StopParticleEmitter();
        AudioManager.Instance.PlayRandomSound(new string[] { "BallDeath1", "BallDeath2" });

        // With more than one active ball, only this ball is removed, after its line is broken or
        // reset. The last ball dying switches the game to GAMEOVER. Deaths goes up in both cases.
        if (GameManager.Instance.ActiveBallObjects > 1)
        {
            //Delete current line
            if (drawingLine)
            {
                currentLine.BreakDrawing();
            }
            else
            {
                currentLine.ResetLinePositions();
            }

            //Delete ball
            GameManager.Instance.LevelSystem.DisableAtNextOpportunity(this.gameObject);
        }
        else
        {
            GameManager.Instance.CurrentGameState = GameManager.GameState.GAMEOVER;
        }

        GameManager.Instance.Deaths++;
    }

    //If we have been grey but it has been detected that we should not be grey, reset to white
    private void ResetMaterial()
    {
        // Restores the BALL texture and 0.6 scale only when materialIsGrey is set. The flag is
        // cleared even when there is no renderer.
        if (materialIsGrey)
        {
            if (this.renderer)
            {
                localMaterial.mainTexture = LevelData.Materials[(int)LevelData.Texture.BALL].mainTexture;
                transform.localScale = new Vector3(.6f, .6f, 1.0f);
            }
            materialIsGrey = false;
        }
    }

    //Handle stopping/starting/clearing particle emitters
    private void StopParticleEmitter()
    {
        // Stopping turns off emission but leaves the emitter components enabled.
        // DisableParticleEmitter also sets enabled to false, and EnableParticleEmitter turns both
        // back on.
        if (this.particleObject.GetComponent<ParticleEmitter>())
        {
            this.particleObject.GetComponent<ParticleEmitter>().emit = false;
        }
        if (this.particleObject2.GetComponent<ParticleEmitter>())
        {
            this.particleObject2.GetComponent<ParticleEmitter>().emit = false;
        }
    }

    //For disabling particle system completely
    private void DisableParticleEmitter()
    {
        if (this.particleObject.GetComponent<ParticleEmitter>())
        {
            this.particleObject.GetComponent<ParticleEmitter>().emit = false;
            this.particleObject.GetComponent<ParticleEmitter>().enabled = false;
        }
        if (this.particleObject2.GetComponent<ParticleEmitter>())
        {
            this.particleObject2.GetComponent<ParticleEmitter>().emit = false;
            this.particleObject2.GetComponent<ParticleEmitter>().enabled = false;
        }
    }

    //Remove any remaining particles
    private void ClearParticles()
    {
        if (this.particleObject.GetComponent<ParticleEmitter>())
        {
            this.particleObject.GetComponent<ParticleEmitter>().ClearParticles();
        }
        if (this.particleObject2.GetComponent<ParticleEmitter>())
        {
            this.particleObject2.GetComponent<ParticleEmitter>().ClearParticles();
        }
    }

    //Toggle particles back on
    private void EnableParticleEmitter()
    {
        if (this.particleObject.GetComponent<ParticleEmitter>())
        {
            this.particleObject.GetComponent<ParticleEmitter>().emit = true;
            this.particleObject.GetComponent<ParticleEmitter>().enabled = true;
        }
        if (this.particleObject2.GetComponent<ParticleEmitter>())
        {
            this.particleObject2.GetComponent<ParticleEmitter>().emit = true;
            this.particleObject2.GetComponent<ParticleEmitter>().enabled = true;
        }
    }

    //Useful for working on the array
    private Vector2 GetArrayPosition()
    {
        // Column is x divided by WIDTH and scaled to COLUMNS; row is -y divided by HEIGHT and
        // scaled to ROWS. The int cast truncates both toward zero, so rows grow as y goes more
        // negative. For example, x at half of WIDTH gives column COLUMNS / 2, and y at minus half
        // of HEIGHT gives row ROWS / 2, both truncated.
        return new Vector2((int)(transform.position.x / GlobalData.WIDTH * GlobalData.COLUMNS), (int)(-((transform.position.y / GlobalData.HEIGHT) * GlobalData.ROWS)));
    }
}
