/*
 * Pairs teleports and spins them. FindTwin links this teleport to the first other level object
 * that has a Teleport component and the same Entity type, or logs and returns false if it finds
 * none. Each frame the teleport spins at 140 degrees a second, opposite to rings, except while an
 * attached UpDown is lowered.
 */
using UnityEngine;

public class Teleport : MonoBehaviour
{
   float rotationSpeed = -140.0f;

   int objectIterator;
   GameObject obj;

   GameObject twin;

   public GameObject Twin
   {
      get { return twin; }
      set { twin = value; }
   }

   public bool FindTwin()
   {
      for ( objectIterator = 0; objectIterator < GameManager.Instance.LevelSystem.LevelObjects.Count; objectIterator++ )
      {
         obj = GameManager.Instance.LevelSystem.LevelObjects[objectIterator];
         if ( obj != null && obj != gameObject )
         {
            if ( obj.GetComponent<Teleport>() && obj.GetComponent<Entity>().Type == GetComponent<Entity>().Type )
            {
               twin = obj;
               return true;
            }
         }
      }
      Debug.Log( "Missing twin teleport." );
      return false;
   }

   void Update()
   {
      if ( GetComponent<UpDown>() )
      {
         if ( GetComponent<UpDown>().Up )
         {
            transform.eulerAngles += new Vector3( 0.0f, 0.0f, rotationSpeed * Time.deltaTime );
         }
      }
      else
      {
         transform.eulerAngles += new Vector3( 0.0f, 0.0f, rotationSpeed * Time.deltaTime );
      }
   }
}
