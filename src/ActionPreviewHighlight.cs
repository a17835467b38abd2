/*
 * Brings the linked preview card forward while the mouse is over this object's collider, and sends
 * it back to rest when the mouse leaves.
 */
using UnityEngine;

public class ActionPreviewHighlight : MonoBehaviour {

    public ActionPreview preview;

    void OnMouseEnter()
    {
        if (preview != null)
        {
            preview.setState(false);
        }
    }

    void OnMouseExit()
    {
        if (preview != null)
        {
            preview.setState(true);
        }
    }
}
