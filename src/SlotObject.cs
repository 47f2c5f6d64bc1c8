/*
 * UI cell that mirrors one inventory slot. Each frame it reads AttachedInventory.Slots[SlotIndex]
 * and updates the preview and stack count. It sets ItemId to the slot's id, or to "-1" when empty;
 * InventoryManager reads this value to decide whether a drag can start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotObject : MonoBehaviour
{
    public string ItemId;
    public Image PreviewImage;
    public Text StackText;

    [HideInInspector]
    public Image BackgroundImage;
    [HideInInspector]
    public Inventory AttachedInventory;
    [HideInInspector]
    public int SlotIndex;

    void Start()
    {
        BackgroundImage = gameObject.GetComponent<Image>();
    }

    void Update()
    {
        if (AttachedInventory.Slots[SlotIndex].HasItem)
        {
            // Image and text visibility are reset only when the id changes, while the count text
            // refreshes every frame.
            if (ItemId != AttachedInventory.Slots[SlotIndex].Item.Id)
            {
                ItemId = AttachedInventory.Slots[SlotIndex].Item.Id;
                PreviewImage.enabled = true;
                PreviewImage.sprite = AttachedInventory.Slots[SlotIndex].Item.PreviewImage;
                // The count text stays hidden for items whose StackSize is 1.
                if (AttachedInventory.Slots[SlotIndex].Item.StackSize > 1)
                {
                    StackText.enabled = true;
                }
                else
                {
                    StackText.enabled = false;
                }
            }
            StackText.text = AttachedInventory.Slots[SlotIndex].Amount.ToString();
        }
        else if (ItemId != "-1")
        {
            PreviewImage.enabled = false;
            StackText.enabled = false;
            ItemId = "-1";
        }
    }
}
