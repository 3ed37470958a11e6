/*
 * Shared component for grid objects that stores each object's type, facing and grid ID and keeps a
 * bounding box for pointer hit tests. It also switches the tint of the object's own renderer and
 * its direct children between visible, hidden and greyed states. Awake does not create the bounds,
 * so SetBounds must run before SetPosition, SetSize or MouseTouch can work on a box of real size.
 */
using UnityEngine;

public class Entity : MonoBehaviour {

   public enum EntityType { NONE, WALL, ROTATOR, RING, PLAYER, SPIKES, BREAKABLE_BLOCK, TRIANGLE, SPLITTER, TELEPORT1, TELEPORT2, TELEPORT3, BUTTON };

   public EntityType Type;

   public float CollisionSize;

   public bool Is64Sized;
   
   public int Thickness;

   /// <summary>
   /// The values run 0 to 3 in clockwise compass order, and Rotator multiplies the value by 90 to
   /// get its angle.
   /// </summary>
   public enum Direction { NORTH, EAST, SOUTH, WEST };

   Direction currentDirection;

   IntArray id = new IntArray( 1, 2 );
   Bounds bounds;

   Transform child;
   int childIterator;

   /// <summary>
   /// These are applied through the shader's _TintColor. Hidden keeps the visible grey at a lower
   /// alpha, and the grey state uses black at that same alpha.
   /// </summary>
   Color hiddenColor = new Color( 0.5f, 0.5f, 0.5f, 0.2f );
   Color greyColor = new Color( 0.0f, 0.0f, 0.0f, 0.2f );
   Color visibleColor = new Color( 0.5f, 0.5f, 0.5f, 0.5f );

   public Direction CurrentDirection
   {
      get { return currentDirection; }
      set { currentDirection = value; }
   }

   public IntArray ID
   {
      get { return id; }
      set { id = value; }
   }

   void Awake()
   {
      MakeVisible();
   }

   /// <summary>
   /// The box size is the local scale multiplied by INGAME_TILE_SIZE.x on every axis, z included.
   /// </summary>
   public void SetBounds()
   {
      bounds = new Bounds( transform.position, transform.localScale * GlobalData.INGAME_TILE_SIZE.x );
   }

   /// <summary>
   /// Moves the box with the object and keeps its size.
   /// </summary>
   public void SetPosition( Vector3 position )
   {
      transform.position = position;
      UpdateBounds( position, bounds.size );
   }

   public void SetSize( Vector3 scale )
   {
      transform.localScale = scale;
      UpdateBounds( bounds.center, scale * GlobalData.INGAME_TILE_SIZE.x );
   }

   public void SetBoundsSize( Vector3 scale )
   {
      UpdateBounds( bounds.center, scale * GlobalData.INGAME_TILE_SIZE.x );
   }

   public void UpdateBounds( Vector3 center, Vector3 size )
   {
      bounds.center = center;
      bounds.size = size;
   }

   /// <summary>
   /// Bounds.Contains tests all three axes, so the point's z must also fall inside the box's depth.
   /// </summary>
   public bool MouseTouch( Vector3 position )
   {
      if ( bounds.Contains( position ) )
      {
         return true;
      }
      return false;
   }

   /// <summary>
   /// Reading .material gives each renderer its own material instance, so the tint changes only
   /// this object. Only direct children are tinted, not deeper descendants.
   /// </summary>
   public void MakeVisible()
   {
      if ( gameObject.renderer != null )
      {
         gameObject.renderer.material.SetColor( "_TintColor", visibleColor );
      }
      childIterator = 0;
      while ( childIterator < transform.GetChildCount() )
      {
         child = transform.GetChild( childIterator );
         if ( child.renderer != null )
         {
            child.renderer.material.SetColor( "_TintColor", visibleColor );
         }
         ++childIterator;
      }
   }

   public void MakeHidden( bool grey )
   {
      if ( gameObject.renderer != null )
      {
         if ( grey )
         {
            gameObject.renderer.material.SetColor( "_TintColor", greyColor );
         }
         else
         {
            gameObject.renderer.material.SetColor( "_TintColor", hiddenColor );
         }
      }
      childIterator = 0;
      while ( childIterator < transform.GetChildCount() )
      {
         child = transform.GetChild( childIterator );
         if ( child.renderer != null )
         {
            if ( grey )
            {
               child.renderer.material.SetColor( "_TintColor", greyColor );
            }
            else
            {
               child.renderer.material.SetColor( "_TintColor", hiddenColor );
            }
         }
         ++childIterator;
      }
   }
}
