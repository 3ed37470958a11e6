/*
 * Connects a button tile to the level objects it controls and draws an L-shaped link to each one:
 * a horizontal quad along the button's row and a vertical quad along the object's column.
 * linkedObjects, horizontalLines and verticalLines are parallel lists matched by index. Each
 * AddLinkedObject call therefore needs one DrawLink or NoLink call to keep the lists in step.
 * Pressing the button toggles every linked object's UpDown and greys the button out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Button : MonoBehaviour
{
   GameObject line;
   Vector2 scale;
   Vector2 position;

   List<GameObject> linkedObjects = new List<GameObject>();
   /// <summary>
   /// Entry i holds the quad drawn for linkedObjects[i], or null when NoLink was used for that
   /// object.
   /// </summary>
   List<GameObject> horizontalLines = new List<GameObject>();
   List<GameObject> verticalLines = new List<GameObject>();

   int iterator;
   bool used;

   int linksIterator;

   /// <summary>
   /// Setting true greys the button through Entity.MakeHidden(true), and false restores the normal
   /// tint, so an Entity must sit on the same object.
   /// </summary>
   public bool Used
   {
      get { return used; }
      set
      {
         used = value;
         if ( used )
         {
            GetComponent<Entity>().MakeHidden( true );
         }
         else
         {
            GetComponent<Entity>().MakeVisible();
         }
      }
   }

   public List<GameObject> LinkedObjects
   {
      get { return linkedObjects; }
   }

   public void AddLinkedObject( GameObject obj )
   {
      linkedObjects.Add( obj );
   }

   /// <summary>
   /// obj must be in linkedObjects, because an absent obj gives IndexOf -1 and the list indexer
   /// throws. The quads are destroyed and their slots removed while obj is still in linkedObjects,
   /// since each of those steps finds its index with IndexOf.
   /// </summary>
   public void RemoveLinkedObject( GameObject obj )
   {
      if ( horizontalLines[linkedObjects.IndexOf( obj )] != null )
      {
         Destroy( horizontalLines[linkedObjects.IndexOf( obj )] );
      }
      if ( verticalLines[linkedObjects.IndexOf( obj )] != null )
      {
         Destroy( verticalLines[linkedObjects.IndexOf( obj )] );
      }
      horizontalLines.RemoveAt( linkedObjects.IndexOf( obj ) );
      verticalLines.RemoveAt( linkedObjects.IndexOf( obj ) );

      linkedObjects.Remove( obj );
   }

   /// <summary>
   /// Every linked object needs an UpDown. Each one is toggled once, so a single press raises
   /// lowered objects and lowers raised ones.
   /// </summary>
   public void SignalPress()
   {
      linksIterator = 0;
      while ( linksIterator < linkedObjects.Count )
      {
         linkedObjects[linksIterator].GetComponent<UpDown>().SignalUpDown();
         linksIterator++;
      }

      Used = true;
   }

   /// <summary>
   /// Null slots keep the three lists aligned for a linked object that has no drawn link, and
   /// UpdateLinks skips them.
   /// </summary>
   public void NoLink()
   {
      horizontalLines.Add(null);
      verticalLines.Add(null);
   }

   /// <summary>
   /// Positions are grid cells passed to LevelSystem.GetLocation. Each quad is centred on the
   /// midpoint of its leg and stretched to the leg's length in cells, and its texture is tiled the
   /// same number of times. Example: a button at (2,5) and an object at (6,1) give a horizontal
   /// quad centred on cell (4,5) with length 4, and a vertical quad centred on cell (6,3) with
   /// length 4.
   /// </summary>
   public void DrawLink( Vector2 buttonPosition, Vector2 objectPosition )
   {
      line = ( GameObject )Instantiate( LevelData.QuadPrefab );
      line.name = "horizontal_link_from_(" + (int)buttonPosition.x + "," + (int)buttonPosition.y + ")_to_(" + (int)objectPosition.x + "," + (int)objectPosition.y + ")";
      line.transform.parent = GameManager.Instance.LevelSystem.LevelObjectsGrid.transform;
      // The sum is cast to int before halving, so an odd span rounds down: x values 2 and 5 give
      // cell 3.
      position = GameManager.Instance.LevelSystem.GetLocation( (int)( buttonPosition.x + objectPosition.x ) / 2, (int)buttonPosition.y ) + new Vector2( 0.1f, -0.1f );
      line.transform.position = new Vector3( position.x, position.y, -0.9f );
      line.transform.localScale = new Vector3( (int)Mathf.Abs( buttonPosition.x - objectPosition.x ), 1.0f, 1.0f );
      line.renderer.material = ( Material )Resources.Load( "Materials/Objects/link" );
      scale = new Vector2( Mathf.Abs( buttonPosition.x - objectPosition.x ), 1.0f );
      line.renderer.material.SetTextureScale( "_MainTex", scale );
      horizontalLines.Add(line);

      line = ( GameObject )Instantiate( LevelData.QuadPrefab );
      line.name = "vertical_link_from_(" + (int)buttonPosition.x + "," + (int)buttonPosition.y + ")_to_(" + (int)objectPosition.x + "," + (int)objectPosition.y + ")";
      line.transform.parent = GameManager.Instance.LevelSystem.LevelObjectsGrid.transform;
      position = GameManager.Instance.LevelSystem.GetLocation( (int)objectPosition.x, (int)( buttonPosition.y + objectPosition.y ) / 2 ) + new Vector2( 0.1f, -0.1f );
      line.transform.position = new Vector3( position.x, position.y, -0.9f );
      line.transform.localScale = new Vector3( (int)Mathf.Abs( buttonPosition.y - objectPosition.y ), 1.0f, 1.0f );
      // The 90 degree turn about z makes the quad's stretched x axis run vertically.
      line.transform.eulerAngles = new Vector3( 0, 180.0f, 90.0f );
      line.renderer.material = ( Material )Resources.Load( "Materials/Objects/link" );
      scale = new Vector2( Mathf.Abs( buttonPosition.y - objectPosition.y ), 1.0f );
      line.renderer.material.SetTextureScale( "_MainTex", scale );
      verticalLines.Add(line);
   }

   /// <summary>
   /// Rebuilds both quads of every drawn link from the current Entity IDs of the button and its
   /// targets. ID index (0,1) takes the place of x and index (0,0) the place of y from DrawLink, so
   /// the same midpoint, length and integer-halving rules apply.
   /// </summary>
   public void UpdateLinks()
   {
      for ( iterator = 0; iterator < linkedObjects.Count; iterator++ )
      {
         if ( horizontalLines[iterator] != null )
         {
            position = GameManager.Instance.LevelSystem.GetLocation( ( GetComponent<Entity>().ID.GetIndex( 0, 1 ) + linkedObjects[iterator].GetComponent<Entity>().ID.GetIndex( 0, 1 ) ) / 2, GetComponent<Entity>().ID.GetIndex( 0, 0 ) ) + new Vector2( 0.1f, -0.1f );
            horizontalLines[iterator].transform.position = new Vector3( position.x, position.y, -0.9f );
            horizontalLines[iterator].transform.localScale = new Vector3( (int)Mathf.Abs( GetComponent<Entity>().ID.GetIndex( 0, 1 ) - linkedObjects[iterator].GetComponent<Entity>().ID.GetIndex( 0, 1 ) ), 1.0f, 1.0f );
            scale = new Vector2( Mathf.Abs( GetComponent<Entity>().ID.GetIndex( 0, 1 ) - linkedObjects[iterator].GetComponent<Entity>().ID.GetIndex( 0, 1 ) ), 1.0f );
            horizontalLines[iterator].renderer.material.SetTextureScale( "_MainTex", scale );
         }
         if ( verticalLines[iterator] != null )
         {
            position = GameManager.Instance.LevelSystem.GetLocation( linkedObjects[iterator].GetComponent<Entity>().ID.GetIndex( 0, 1 ), ( GetComponent<Entity>().ID.GetIndex( 0, 0 ) + linkedObjects[iterator].GetComponent<Entity>().ID.GetIndex( 0, 0 ) ) / 2 ) + new Vector2( 0.1f, -0.1f );
            verticalLines[iterator].transform.position = new Vector3( position.x, position.y, -0.9f );
            verticalLines[iterator].transform.localScale = new Vector3( (int)Mathf.Abs( GetComponent<Entity>().ID.GetIndex( 0, 0 ) - linkedObjects[iterator].GetComponent<Entity>().ID.GetIndex( 0, 0 ) ), 1.0f, 1.0f );
            verticalLines[iterator].transform.eulerAngles = new Vector3( 0, 180.0f, 90.0f );
            scale = new Vector2( Mathf.Abs( GetComponent<Entity>().ID.GetIndex( 0, 0 ) - linkedObjects[iterator].GetComponent<Entity>().ID.GetIndex( 0, 0 ) ), 1.0f );
            verticalLines[iterator].renderer.material.SetTextureScale( "_MainTex", scale );
         }
      }
   }
}
