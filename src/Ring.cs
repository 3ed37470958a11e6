/*
 * Spins a ring at 140 degrees a second and keeps a count in GameManager.RingsLeft, adding one when
 * the ring is enabled and removing one when it is disabled.
 */
using UnityEngine;

public class Ring : MonoBehaviour
{
   float rotationSpeed = 140.0f;

   void OnDisable()
   {
      GameManager.Instance.RingsLeft--;
   }

   void OnEnable()
   {
      GameManager.Instance.RingsLeft++;
   }

   void Update()
   {
      transform.eulerAngles += new Vector3( 0.0f, 0.0f, rotationSpeed * Time.deltaTime );
   }
}
