/*
 * Draws the trail a ball leaves as it moves: a two-point LineRenderer runs from where drawing
 * started to a point that eases toward the ball, with a cap quad at each end. AttachBall binds the
 * line to one ball, StartDrawing begins the trail and Draw updates it every frame. KillDrawing
 * ends it at once, and KillDrawingAndFade ends it over a short fade; both ask GameManager for
 * another free line for the ball. The fade timer's started flag doubles as the fading state, and
 * Vector3.zero in lineStartPosition means no start point is set.
 */
using UnityEngine;

public class Line : MonoBehaviour
{
   GameObject ballObject;
   Ball ball;

   float zLevel = -3.5f;

   Vector3 lineStartPosition, lineEndPosition;
   LineRenderer lineRenderer;
   int vertexCount;

   GameObject capStart, capEnd;

   /// <summary>
   /// Awake and StopFading leave this timer stopped with its time at the limit, which IsFading
   /// reads as not fading.
   /// </summary>
   Timer lineFadeOutTimer;

   GameObject levelObject;
   int objectIter;
   Entity tempEntity;

   bool lineHorizontal;

   float percentage;

   Vector2 tempScale;
   
   public Vector3 LineStartPosition
   {
      get { return lineStartPosition; }
      set { lineStartPosition = value; }
   }

   public Vector3 LineEndPosition
   {
      get { return lineEndPosition; }
      set { lineEndPosition = value; }
   }

   public int VertexCount
   {
      get { return vertexCount; }
   }

   /// <summary>
   /// Creates the components and both caps. The caps sit parked at (-100,-100,-100) whenever the
   /// line is hidden.
   /// </summary>
   void Awake()
   {
      lineFadeOutTimer = new Timer( 0.25f );
      lineFadeOutTimer.Initialize();
      lineFadeOutTimer.SetStart( false );
      lineFadeOutTimer.SetTime( lineFadeOutTimer.GetLimit() );
      
      gameObject.AddComponent<LineRenderer>();
      gameObject.AddComponent<Entity>();
      lineRenderer = GetComponent<LineRenderer>();
      lineRenderer.material = ( Material )Resources.Load( "Materials/Objects/line" );
      lineRenderer.SetWidth( 0.08f, 0.08f );
      
      capStart = ( GameObject )Instantiate( LevelData.QuadPrefab );
      capStart.renderer.material = ( Material )Resources.Load( "Materials/Objects/line nub" );
      capStart.transform.position = new Vector3( -100.0f, -100.0f, -100.0f );
      capStart.transform.eulerAngles = new Vector3( 0.0f, 180.0f, 0.0f );
      capStart.transform.localScale = new Vector3( 0.4f, 0.4f, 1.0f );
      // Setting transform.parent keeps the world position, so the cap stays at the parking point
      // after reparenting.
      capStart.transform.parent = gameObject.transform;
      capStart.name = "capStart";

      capEnd = ( GameObject )Instantiate( LevelData.QuadPrefab );
      capEnd.renderer.material = ( Material )Resources.Load( "Materials/Objects/line nub" );
      capEnd.transform.position = new Vector3( -100.0f, -100.0f, -100.0f );
      capEnd.transform.eulerAngles = new Vector3( 0.0f, 180.0f, 0.0f );
      capEnd.transform.localScale = new Vector3( 0.4f, 0.4f, 1.0f );
      capEnd.transform.parent = gameObject.transform;
      capEnd.name = "capEnd";
      
      GetComponent<Entity>().CurrentDirection = Entity.Direction.NORTH;
      
      lineHorizontal = false;
   }

   void Update()
   {
      Draw();
   }

   /// <summary>
   /// Following the ball and fading are checked separately, so both can run in the same frame.
   /// </summary>
   public void Draw()
   {
      if ( ball != null )
      {
         if ( ball.DrawingLine )
         {
            // While the end lags more than 0.15 units behind the ball, it moves 13% of the
            // remaining gap each frame, and the line fades in proportion to that gap over the
            // whole length. Example: with the start at x 0, the ball at x 2 and the end at x 1,
            // the end moves to 1.13. The gap of 0.87 over 2 gives 0.435, so alpha is 0.5 - 0.435 =
            // 0.065. Within 0.15 the end snaps to the ball at full alpha 0.5.
            if ( Vector3.Distance( lineEndPosition, new Vector3( ballObject.transform.position.x, ballObject.transform.position.y, zLevel ) ) > 0.15f )
            {
               lineEndPosition = Vector3.Lerp( lineEndPosition, new Vector3( ballObject.transform.position.x, ballObject.transform.position.y, zLevel ), 0.13f );

               percentage = Vector3.Distance( lineEndPosition, new Vector3( ballObject.transform.position.x, ballObject.transform.position.y, zLevel ) ) / Vector3.Distance( lineStartPosition, new Vector3( ballObject.transform.position.x, ballObject.transform.position.y, zLevel ) );

               lineRenderer.material.SetColor( "_TintColor", new Color( 0.5f, 0.5f, 0.5f, 0.5f - percentage ) );
               capStart.renderer.material.SetColor( "_TintColor", new Color( 0.5f, 0.5f, 0.5f, 0.5f - percentage ) );
               capEnd.renderer.material.SetColor( "_TintColor", new Color( 0.5f, 0.5f, 0.5f, 0.5f - percentage ) );
            }
            else
            {
               lineEndPosition = new Vector3( ballObject.transform.position.x, ballObject.transform.position.y, zLevel );

               lineRenderer.material.SetColor( "_TintColor", new Color( 0.5f, 0.5f, 0.5f, 0.5f ) );
               capStart.renderer.material.SetColor( "_TintColor", new Color( 0.5f, 0.5f, 0.5f, 0.5f ) );
               capEnd.renderer.material.SetColor( "_TintColor", new Color( 0.5f, 0.5f, 0.5f, 0.5f ) );
            }
            lineRenderer.SetPosition( 1, new Vector3( lineEndPosition.x, lineEndPosition.y, zLevel ) );
            capEnd.transform.position = new Vector3( lineEndPosition.x, lineEndPosition.y, zLevel );
            // Texture tiling is the line's extent along its own axis divided by 0.1, so the
            // texture repeats every 0.1 world units. StartDrawing picks the axis through
            // lineHorizontal.
            if ( lineHorizontal )
            {
               tempScale = new Vector2( lineRenderer.bounds.size.x / 0.1f, 1.0f );
            }
            else
            {
               tempScale = new Vector2( lineRenderer.bounds.size.y / 0.1f, 1.0f );
            }
            lineRenderer.material.SetTextureScale( "_MainTex", tempScale );
         }
      }
      if ( IsFading )
      {
         // Once the timer passes its limit, the line is cleared, the caps are parked and the timer
         // is stopped, which ends IsFading. Until then alpha falls linearly from 0.5 to 0, so
         // halfway through the fade it is 0.25.
         if ( lineFadeOutTimer.ExceedsLimit(false) )
         {
            lineRenderer.SetVertexCount( 0 );
            capStart.transform.position = new Vector3( -100.0f, -100.0f, -100.0f );
            capEnd.transform.position = new Vector3( -100.0f, -100.0f, -100.0f );
            vertexCount = 0;
            lineFadeOutTimer.SetStart(false);
         }
         else
         {
            lineRenderer.material.SetColor( "_TintColor", new Color( 0.5f, 0.5f, 0.5f, 0.5f - 0.5f * lineFadeOutTimer.GetTime() / lineFadeOutTimer.GetLimit() ) );
            capStart.renderer.material.SetColor( "_TintColor", new Color( 0.5f, 0.5f, 0.5f, 0.5f - 0.5f * lineFadeOutTimer.GetTime() / lineFadeOutTimer.GetLimit() ) );
            capEnd.renderer.material.SetColor( "_TintColor", new Color( 0.5f, 0.5f, 0.5f, 0.5f - 0.5f * lineFadeOutTimer.GetTime() / lineFadeOutTimer.GetLimit() ) );
         }
      }
   }

   /// <summary>
   /// Only splitters, teleports and triangles that have an UpDown and are raised count. An object
   /// hits when its centre lies inside the line's bounding box widened by the object's
   /// CollisionSize on x and y. The loop continues after a hit, and KillDrawingAndFade's
   /// started-timer check keeps a running fade from restarting on later hits.
   /// </summary>
   public void CheckCollisionWithLevelObjects()
   {
      for ( objectIter = 0; objectIter < GameManager.Instance.LevelSystem.LevelObjects.Count; objectIter++ )
      {
         levelObject = GameManager.Instance.LevelSystem.LevelObjects[objectIter];
         if ( levelObject != null )
         {
            tempEntity = levelObject.GetComponent<Entity>();
            if ( tempEntity != null )
            {
               if ( tempEntity.Type == Entity.EntityType.SPLITTER || tempEntity.Type == Entity.EntityType.TELEPORT1 || tempEntity.Type == Entity.EntityType.TELEPORT2 || tempEntity.Type == Entity.EntityType.TELEPORT3 || tempEntity.Type == Entity.EntityType.TRIANGLE )
               {
                  if ( tempEntity.GetComponent<UpDown>() && tempEntity.GetComponent<UpDown>().Up )
                  {
                     if ( levelObject.transform.position.x >= lineRenderer.bounds.min.x - tempEntity.CollisionSize && levelObject.transform.position.x <= lineRenderer.bounds.max.x + tempEntity.CollisionSize )
                     {
                        if ( levelObject.transform.position.y >= lineRenderer.bounds.min.y - tempEntity.CollisionSize && levelObject.transform.position.y <= lineRenderer.bounds.max.y + tempEntity.CollisionSize )
                        {
                           KillDrawingAndFade();
                        }
                     }
                  }
               }
            }
         }
      }
   }

   /// <summary>
   /// Needs an attached ball. A preset LineStartPosition is kept; otherwise the start is the ball's
   /// current position. Both vertices begin at the start, so the line grows from zero length, and
   /// the ball's previous line starts fading.
   /// </summary>
   public void StartDrawing()
   {
      StopFading();
      ball.DrawingLine = true;
      if ( ball.PreviousLine != null )
      {
         ball.PreviousLine.KillDrawingAndFade();
      }
      if ( lineStartPosition == Vector3.zero )
      {
         lineStartPosition = new Vector3( ballObject.transform.position.x, ballObject.transform.position.y, zLevel );
      }
      lineEndPosition = lineStartPosition;
      lineRenderer.SetVertexCount(2);
      vertexCount = 2;
      lineRenderer.SetPosition( 0, new Vector3( lineStartPosition.x, lineStartPosition.y, zLevel ) );
      lineRenderer.SetPosition( 1, new Vector3( lineStartPosition.x, lineStartPosition.y, zLevel ) );
      GetComponent<Entity>().CurrentDirection = ballObject.GetComponent<Entity>().CurrentDirection;
      // NORTH and SOUTH give a vertical line and EAST and WEST a horizontal one, which picks the
      // axis Draw uses for texture tiling.
      if ( ballObject.GetComponent<Entity>().CurrentDirection == Entity.Direction.NORTH || ballObject.GetComponent<Entity>().CurrentDirection == Entity.Direction.SOUTH )
      {
         lineHorizontal = false;
      }
      else
      {
         lineHorizontal = true;
      }

      capStart.transform.position = new Vector3( lineStartPosition.x, lineStartPosition.y, zLevel );
      capEnd.transform.position = new Vector3( lineStartPosition.x, lineStartPosition.y, zLevel );
      // The start and end caps get z rotations 180 degrees apart, so they face opposite ways along
      // the line. The direction of travel decides which cap gets which rotation.
      if ( lineHorizontal )
      {
         if ( GetComponent<Entity>().CurrentDirection == Entity.Direction.EAST )
         {
            capStart.transform.eulerAngles = new Vector3( 0.0f, 180.0f, 270.0f );
            capEnd.transform.eulerAngles = new Vector3( 0.0f, 180.0f, 90.0f );
         }
         else
         {
            capStart.transform.eulerAngles = new Vector3( 0.0f, 180.0f, 90.0f );
            capEnd.transform.eulerAngles = new Vector3( 0.0f, 180.0f, 270.0f );
         }
      }
      else
      {
         if ( GetComponent<Entity>().CurrentDirection == Entity.Direction.NORTH )
         {
            capStart.transform.eulerAngles = new Vector3( 0.0f, 180.0f, 180.0f );
            capEnd.transform.eulerAngles = new Vector3( 0.0f, 180.0f, 0.0f );
         }
         else
         {
            capStart.transform.eulerAngles = new Vector3( 0.0f, 180.0f, 0.0f );
            capEnd.transform.eulerAngles = new Vector3( 0.0f, 180.0f, 180.0f );
         }
      }
   }

   /// <summary>
   /// Freezes the line where the ball is now instead of fading it. The vertices stay set and the
   /// ball stays attached but stops drawing. The start and end are cleared, so the next
   /// StartDrawing begins from the ball again.
   /// </summary>
   public void BreakDrawing()
   {
      if ( lineStartPosition != Vector3.zero )
      {
         lineRenderer.SetVertexCount( 2 );
         vertexCount = 2;
         lineRenderer.SetPosition( 1, new Vector3( ballObject.transform.position.x, ballObject.transform.position.y, zLevel ) );
         capEnd.transform.position = new Vector3( ballObject.transform.position.x, ballObject.transform.position.y, zLevel );

         lineRenderer.material.SetColor( "_TintColor", new Color( 0.5f, 0.5f, 0.5f, 0.5f ) );
         lineStartPosition = Vector3.zero;
      }

      ball.DrawingLine = false;

      ResetLinePositions();
   }

   /// <summary>
   /// The ball is handed to another free line before DetachBall clears this line's references. The
   /// line is then hidden at once by dropping its vertices and parking the caps.
   /// </summary>
   public void KillDrawing()
   {
      if ( ball != null )
      {
         ball.DrawingLine = false;
         GameManager.Instance.FindFreeLineAndAttach( ballObject );
      }
      DetachBall();
      ResetLinePositions();

      lineRenderer.SetVertexCount(0);
      capStart.transform.position = new Vector3( -100.0f, -100.0f, -100.0f );
      capEnd.transform.position = new Vector3( -100.0f, -100.0f, -100.0f );
      vertexCount = 0;
   }

   /// <summary>
   /// Does the same hand-off as KillDrawing, but the vertices stay until Draw's fade finishes, and
   /// a fade already running is not restarted.
   /// </summary>
   public void KillDrawingAndFade()
   {
      if ( ball != null )
      {
         ball.DrawingLine = false;
         GameManager.Instance.FindFreeLineAndAttach( ballObject );
      }
      DetachBall();
      ResetLinePositions();
      
      if ( !lineFadeOutTimer.GetStart() )
      {
         lineFadeOutTimer.Reset();
         lineFadeOutTimer.SetStart( true );
      }
   }

   public void ResetLinePositions()
   {
      lineStartPosition = Vector3.zero;
      lineEndPosition = Vector3.zero;
   }

   public bool HasBall()
   {
      if ( ballObject != null )
      {
         return true;
      }
      return false;
   }

   /// <summary>
   /// If the ball was on a different line, that line is stored as PreviousLine so the next
   /// StartDrawing can fade it. This line stays cleared and hidden until drawing starts.
   /// </summary>
   public void AttachBall( GameObject _ballObject )
   {
      ballObject = _ballObject;
      ball = ballObject.GetComponent<Ball>();
      if ( ball.CurrentLine != null && ball.CurrentLine != this )
      {
         ball.PreviousLine = ball.CurrentLine;
      }
      ball.CurrentLine = this;
      ResetLinePositions();

      lineRenderer.SetVertexCount( 0 );
      capStart.transform.position = new Vector3( -100.0f, -100.0f, -100.0f );
      capEnd.transform.position = new Vector3( -100.0f, -100.0f, -100.0f );
      vertexCount = 0;
   }

   public void DetachBall()
   {
      ballObject = null;
      ball = null;
   }

   /// <summary>
   /// True from KillDrawingAndFade until Draw finishes the fade or StopFading is called.
   /// </summary>
   public bool IsFading
   {
      get { return lineFadeOutTimer.GetStart(); }
   }

   public void StopFading()
   {
      lineFadeOutTimer.SetStart( false );
      lineFadeOutTimer.SetTime( lineFadeOutTimer.GetLimit() );
   }
}
