/*
 * Drives hotbar selection. Number keys 1–9 and 0 pick slots 0–9 of the InventoryCanvas, and the
 * item in the chosen slot is cached and handed to PlayerController. The class listens to the
 * canvas's update list. When the selected slot gains a different item, or becomes empty, it
 * reapplies the selection so the player's item is refreshed. RemoveActiveItem consumes from the
 * selected slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class HotBarManager : MonoBehaviour
{
    public InventoryCanvas Inventory;
    public PlayerController Player;
    private Canvas _canvas;
    private EntitySprite _savedSprite;
    private Dictionary<KeyCode, int> _keyCodes = new Dictionary<KeyCode, int>();

    public bool IsEnabled { get { return _canvas.enabled; } }

    private void Start()
    {
        _canvas = gameObject.GetComponent<Canvas>();
        Inventory.InventoryUpdatedEvent.Add(InventoryUpdated);
        _keyCodes.Add(KeyCode.Alpha1, 0);
        _keyCodes.Add(KeyCode.Alpha2, 1);
        _keyCodes.Add(KeyCode.Alpha3, 2);
        _keyCodes.Add(KeyCode.Alpha4, 3);
        _keyCodes.Add(KeyCode.Alpha5, 4);
        _keyCodes.Add(KeyCode.Alpha6, 5);
        _keyCodes.Add(KeyCode.Alpha7, 6);
        _keyCodes.Add(KeyCode.Alpha8, 7);
        _keyCodes.Add(KeyCode.Alpha9, 8);
        _keyCodes.Add(KeyCode.Alpha0, 9);
    }

    public void ToggleHotbar(bool enabled)
    {
        _canvas.enabled = enabled;
    }

    private void Update()
    {
        // The canvas starts with no selection (-1), so the first Update selects slot 0.
        if (Inventory.SelectedSlot < 0)
        {
            SetSelectedSlot(0);
        }
        foreach (KeyCode code in _keyCodes.Keys)
        {
            if (Input.GetKeyDown(code))
            {
                if (Inventory.SelectedSlot != _keyCodes[code])
                {
                    SetSelectedSlot(_keyCodes[code]);
                }
            }
        }
    }

    public bool RemoveActiveItem(int count = 1)
    {
        // True only when the full count was removed. RemoveItemFromSlot clamps to what the slot
        // holds, so asking for 3 from a slot of 2 removes 2 and returns false.
        return Inventory.AttachedInventory.RemoveItemFromSlot(_savedSprite.Id, count, Inventory.SelectedSlot) == count;
    }

    public void InventoryUpdated()
    {
        // Reselects only when the slot now holds an item other than the cached one, or has emptied
        // while one was cached; a change in amount of the same item does not trigger it.
        if ((Inventory.AttachedInventory.Slots[Inventory.SelectedSlot].HasItem && (_savedSprite == null || Inventory.AttachedInventory.Slots[Inventory.SelectedSlot].Item.Id != _savedSprite.Id))
            || (!Inventory.AttachedInventory.Slots[Inventory.SelectedSlot].HasItem && _savedSprite != null))
        {
            SetSelectedSlot(Inventory.SelectedSlot);
        }
    }

    private void SetSelectedSlot(int index)
    {
        EntitySprite sprite = Inventory.SetSelectedSlot(index);
        _savedSprite = sprite;
        Player.SetSelectedItem(sprite);
    }
}
