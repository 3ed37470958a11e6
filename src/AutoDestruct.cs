/*
 * Destroys its own GameObject once no child transforms remain, checked every frame.
 */
using UnityEngine;

public class AutoDestruct : MonoBehaviour
{
    private void Update()
    {
        if (this.transform.childCount <= 0)
            Object.Destroy(this.gameObject);
    }
}
