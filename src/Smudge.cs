/*
 * Gives a decal one random quarter-turn (0, 90, 180 or 270 degrees) and holds it every frame.
 */
using UnityEngine;

public class Smudge : MonoBehaviour
{
   float rotation;

   void Awake()
   {
      rotation = Random.Range( 0, 4 ) * 90.0f;
   }
   
   void Update()
   {
      transform.eulerAngles = new Vector3( 0.0f, 180.0f, rotation );
   }
}
