/*
 * Keeps a floor tile's renderer switched off until SetTexture gives it a texture, then switches it
 * on.
 */
using UnityEngine;

public class FloorTile : MonoBehaviour
{
   Texture2D baseTexture;
   Material material;

   void Awake()
   {
      material = renderer.material;
      renderer.enabled = false;
   }

   public void SetTexture( Texture2D texture )
   {
      material.mainTexture = texture;
      renderer.enabled = true;
   }

   public void ResetTexture()
   {

   }
}
