/*
 * Base for held items: subclasses call RotationLogic each frame to place and aim the item between
 * Anchor and the cursor, and override ValidCursorPosition, which returns false here.
 */
using UnityEngine;

[RequireComponent(typeof(Transform), typeof(GameObject))]
public class ItemController : MonoBehaviour
{
    public float HoldingDistance = 0.5f;

    [HideInInspector]
    public string ItemId;
    [HideInInspector]
    public Transform Anchor;

    [HideInInspector]
    public InventoryManager Inventory;
    [HideInInspector]
    public WorldTileController TileController;
    [HideInInspector]
    public PlayerController Player;
    [HideInInspector]
    public SoundEffectsManager SoundManager;

    public virtual void RotationLogic()
    {
        Vector3 mouseOffset = (Vector2)(Camera.main.ScreenToWorldPoint(Input.mousePosition) - Anchor.position);
        
        // ClampMagnitude caps the offset at HoldingDistance, so a nearer cursor puts the item
        // right under it.
        Vector3 aimPosition = Vector3.ClampMagnitude(mouseOffset, HoldingDistance) + Anchor.position;

        // Subtracting 90 points local up at the cursor: a cursor straight above gives 90 - 90 = 0.
        float angle = Mathf.Atan2(mouseOffset.y, mouseOffset.x) * Mathf.Rad2Deg - 90;
        transform.position = aimPosition;
        transform.eulerAngles = new Vector3(0f, 0f, angle);
    }

    public virtual bool ValidCursorPosition(Vector2Int nodePosition)
    {
        return false;
    }
}
