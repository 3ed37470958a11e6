/*
 * Turns an entity toward its Entity facing, whose value times 90 gives the target angle (NORTH 0,
 * EAST 90, SOUTH 180, WEST 270). It moves at 640 degrees a second and snaps exactly to the target
 * once within 2 degrees.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
   Entity entityComponent;

   float rotationSpeed = 640.0f;
   
   float targetAngle;

   void Awake()
   {
      entityComponent = GetComponent<Entity>();
   }

   void Update()
   {
      targetAngle = ( int )entityComponent.CurrentDirection * 90.0f;
      if ( Mathf.Abs( transform.eulerAngles.z - targetAngle ) > 2.0f )
      {
         transform.eulerAngles = new Vector3( 0.0f, 180.0f, Mathf.MoveTowardsAngle( transform.eulerAngles.z, targetAngle, rotationSpeed * Time.deltaTime ) );
      }
      else
      {
         transform.eulerAngles = new Vector3( 0.0f, 180.0f, targetAngle );
      }
   }

   /// <summary>
   /// Steps to the next direction in enum order and wraps from WEST back to NORTH.
   /// </summary>
   public void SignalRotate()
   {
      entityComponent.CurrentDirection++;
      if ( ( int )entityComponent.CurrentDirection > 3 )
      {
         entityComponent.CurrentDirection = Entity.Direction.NORTH;
      }
   }
}
