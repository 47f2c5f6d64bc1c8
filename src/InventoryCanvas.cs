/*
 * UI view of one Inventory. It builds one SlotObject per inventory slot under Panel, and relays
 * the inventory's update notifications to its own listener list. It also highlights the selected
 * slot. Selection starts at -1, meaning none. SetSelectedSlot moves the highlight and returns the
 * item in that slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryCanvas : MonoBehaviour
{
    public Color SelectedColor = new Color(0.3f, 0.3f, 0.3f, 1);
    public Inventory AttachedInventory;
    public Transform Panel;

    public int SelectedSlot { get { return _selectedSlot; } }

    private int _selectedSlot = -1;
    private Color _savedColor;

    public GameObject SlotPrefab;
    public List<VoidEmpty> InventoryUpdatedEvent = new List<VoidEmpty>();

    List<SlotObject> _slots = new List<SlotObject>();

    void Start()
    {
        if (AttachedInventory != null)
        {
            SetAttachedInventory(AttachedInventory);
        }
    }

    public void SetAttachedInventory(Inventory inventory)
    {
        foreach (SlotObject child in _slots)
        {
            Destroy(child.gameObject);
        }
        _slots.Clear();
        if (AttachedInventory != null)
        {
            // When called from Start with the same inventory, the remove-then-add leaves exactly
            // one subscription.
            AttachedInventory.InventoryUpdatedEvent.Remove(InventoryUpdated);
        }
        AttachedInventory = inventory;
        AttachedInventory.InventoryUpdatedEvent.Add(InventoryUpdated);

        if (AttachedInventory != null)
        {
            for (int i = 0; i < AttachedInventory.InventorySize; i++)
            {
                GameObject newSlot = Instantiate(SlotPrefab);
                newSlot.transform.SetParent(Panel.transform, false);
                SlotObject slotObject = newSlot.GetComponent<SlotObject>();
                slotObject.AttachedInventory = AttachedInventory;
                // SlotIndex ties this UI cell to the inventory index used for selection and drag
                // handling.
                slotObject.SlotIndex = i;
                _slots.Add(slotObject);
                Canvas.ForceUpdateCanvases();
            }
        }
    }

    public int GetItemCount(string id)
    {
        return AttachedInventory.GetItemCount(id);
    }

    public void InventoryUpdated()
    {
        foreach (VoidEmpty methodCall in InventoryUpdatedEvent)
        {
            methodCall();
        }
    }

    public EntitySprite SetSelectedSlot(int index)
    {
        if (SelectedSlot != index)
        {
            if (SelectedSlot >= 0)
            {
                // The previous slot gets back the color saved when it was selected. _savedColor
                // holds a single color, which matches there being one highlighted slot at a time.
                _slots[SelectedSlot].BackgroundImage.color = _savedColor;
            }
            _savedColor = _slots[index].BackgroundImage.color;
            _selectedSlot = index;
            _slots[index].BackgroundImage.color = SelectedColor;
        }

        // Returns the item even when the index is unchanged, so callers can use this to refresh.
        // It is null when no item is assigned to the slot.
        return AttachedInventory.Slots[_slots[index].SlotIndex].Item;
    }
}
