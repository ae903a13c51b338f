/*
 * Deactivates the immediate parent GameObject, which hides this object along with it.
 */
using UnityEngine;

public class GameObjectDeactivateParent : MonoBehaviour
{
    public void DeactivateParentGameObject ()
    {
        // Throws if this object has no parent, because `transform.parent` is then null.
        transform.parent.gameObject.SetActive (false);
    }
}
