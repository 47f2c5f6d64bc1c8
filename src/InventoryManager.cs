/*
 * Coordinates the hotbar and main inventory canvases. It toggles the inventory canvas, handles
 * drag-and-drop of stacks between slots, and offers counting, adding and removing across both
 * inventories. A press over an occupied slot arms a drag, which begins once the cursor has moved
 * more than one pixel. The whole stack then leaves its slot and is held in _savedItemId and
 * _savedItemAmount until release, when StopDragging places it. Updates from either canvas are
 * forwarded through a single delegate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryManager : MonoBehaviour
{
    public Image DraggedItem;
    public InventoryCanvas HotbarInventory;
    public InventoryCanvas MainInventory;
    public VoidEmpty InventoryUpdatedEvent;
    public bool IsEnabled { get { return _canvas.enabled; } }
    private SlotObject _savedSlot;
    private Vector2 _savedMousePosition;
    private bool _isDragging = false;
    private Canvas _canvas;
    private string _savedItemId;
    private int _savedItemAmount;


    private void Start()
    {
        DraggedItem.enabled = false;
        _canvas = gameObject.GetComponent<Canvas>();
        HotbarInventory.InventoryUpdatedEvent.Add(InventoryUpdated);
        MainInventory.InventoryUpdatedEvent.Add(InventoryUpdated);

        // The inventory starts hidden: if the canvas is enabled in the scene, this toggle disables
        // it.
        if (IsEnabled)
        {
            ToggleInventory();
        }
    }

    public void ToggleInventory()
    {
        _canvas.enabled = !_canvas.enabled;
        // Toggling in the middle of a drag places the held stack, so it is not left held outside
        // both inventories.
        StopDragging();
    }

    void Update()
    {
        if (IsEnabled)
        {
            if (Input.GetMouseButtonDown(0))
            {
                SlotObject slotObject = RaycastSlotObject();
                // "-1" is the ItemId a SlotObject shows for an empty slot, so empty slots cannot
                // arm a drag.
                if (slotObject != null && slotObject.ItemId != "-1")
                {
                    _savedSlot = slotObject;
                    _savedMousePosition = Input.mousePosition;
                }
            }
            else if (Input.GetMouseButton(0))
            {
                // The one-pixel threshold separates a drag from a plain click.
                if (!_isDragging && _savedSlot != null && Vector2.Distance(Input.mousePosition, _savedMousePosition) > 1f)
                {
                    _isDragging = true;
                    DraggedItem.sprite = _savedSlot
                        .AttachedInventory
                        .Slots[_savedSlot.SlotIndex]
                        .Item.PreviewImage;
                    DraggedItem.enabled = true;

                    _savedItemId = _savedSlot.ItemId;
                    _savedItemAmount = _savedSlot.AttachedInventory.Slots[_savedSlot.SlotIndex].Amount;
                    // The stack is taken out of the inventory for the length of the drag, so item
                    // counts made during a drag exclude it.
                    _savedSlot.AttachedInventory.RemoveItemFromSlot(_savedItemId, _savedItemAmount, _savedSlot.SlotIndex);
                }
                // Move the dragged item with the cursor
                Vector2 position;
                // Mapping through the canvas camera turns screen pixels into the canvas's local
                // space, as anchoredPosition expects.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    _canvas.transform as RectTransform,
                    Input.mousePosition,
                    _canvas.worldCamera,
                    out position
                );
                DraggedItem.rectTransform.anchoredPosition = position;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                StopDragging();
            }
        }
    }

    private void StopDragging()
    {
        if(_isDragging)
        {
            SlotObject slotObject = RaycastSlotObject();
            if (slotObject == null)
            {
                // Released outside any slot: the stack goes back into its origin slot, which was
                // emptied when the drag began.
                _savedSlot.AttachedInventory.AddItemToSlot(_savedItemId, _savedItemAmount, _savedSlot.SlotIndex);
            }
            else
            {
                if (slotObject.AttachedInventory.Slots[slotObject.SlotIndex].HasItem)
                {
                    if (slotObject.ItemId != _savedItemId)
                    {
                        // Different item: the stacks are swapped. The target's stack goes into the
                        // now-empty origin slot, the target is cleared, and then the held stack
                        // fills the target.
                        _savedSlot.AttachedInventory.AddItemToSlot(
                            slotObject.AttachedInventory.Slots[slotObject.SlotIndex].Item.Id,
                            slotObject.AttachedInventory.Slots[slotObject.SlotIndex].Amount,
                            _savedSlot.SlotIndex
                        );
                        slotObject.AttachedInventory.RemoveItemFromSlot(
                            slotObject.AttachedInventory.Slots[slotObject.SlotIndex].Item.Id,
                            slotObject.AttachedInventory.Slots[slotObject.SlotIndex].Amount,
                            slotObject.SlotIndex
                        );
                        slotObject.AttachedInventory.AddItemToSlot(_savedItemId, _savedItemAmount, slotObject.SlotIndex);
                    }
                    else
                    {
                        // Same item: the stacks merge up to StackSize, and what doesn't fit goes
                        // back to the origin slot. Example: StackSize 10, target holds 7, 6 held:
                        // the target becomes 10 and 3 return.
                        int leftOver = slotObject.AttachedInventory.AddItemToSlot(_savedItemId, _savedItemAmount, slotObject.SlotIndex);
                        if (leftOver > 0)
                        {
                            _savedSlot.AttachedInventory.AddItemToSlot(_savedItemId, leftOver, _savedSlot.SlotIndex);
                        }
                    }
                }
                else
                {
                    // Empty target. The origin slot also reads as empty here, so dropping a stack
                    // back where it came from restores it.
                    slotObject.AttachedInventory.AddItemToSlot(_savedItemId, _savedItemAmount, slotObject.SlotIndex);
                }
            }
            // Clearing the drag state lets the next press start fresh.
            _isDragging = false;
            _savedSlot = null;
            _savedItemId = null;
            _savedItemAmount = 0;
            _savedMousePosition = Vector2.zero;
            DraggedItem.enabled = false;
        }
    }

    /// <summary>
    /// Returns the SlotObject on the first UI raycast hit tagged InventorySlot, or null if there is
    /// none.
    /// </summary>
    private SlotObject RaycastSlotObject()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);

        foreach (RaycastResult result in results)
        {
            if (result.gameObject.tag == "InventorySlot")
            {
                return result.gameObject.GetComponent<SlotObject>();
            }
        }
        return null;
    }

    public int GetItemCount(string id)
    {
        return MainInventory.GetItemCount(id) + HotbarInventory.GetItemCount(id);
    }

    /// <summary>
    /// Fills the hotbar first and sends any overflow to the main inventory. Returns the amount that
    /// fit in neither.
    /// </summary>
    public int AddItem(string id, int amount = 1)
    {
        int remainingAmount = HotbarInventory.AttachedInventory.AddItem(id, amount);
        if (remainingAmount > 0)
        {
            remainingAmount = MainInventory.AttachedInventory.AddItem(id, remainingAmount);
        }

        return remainingAmount;
    }

    /// <summary>
    /// Uses the main inventory alone when it covers the amount, then the hotbar alone. Otherwise it
    /// empties main of the item and takes the rest from the hotbar. Example: main 3, hotbar 4, need
    /// 5: main loses 3 and the hotbar loses 2.
    /// </summary>
    public bool TryRemoveItem(string id, int amount)
    {
        int mainInventoryCount = MainInventory.GetItemCount(id);
        if (mainInventoryCount >= amount)
        {
            return MainInventory.AttachedInventory.TryRemoveItem(id, amount);
        }
        else
        {
            int hotbarInventoryCount = HotbarInventory.GetItemCount(id);
            // When the hotbar holds exactly the amount, this test fails and the split branch below
            // handles it, taking any main-inventory items first.
            if (hotbarInventoryCount > amount)
            {
                return HotbarInventory.AttachedInventory.TryRemoveItem(id, amount);
            }
            else if (mainInventoryCount + hotbarInventoryCount >= amount)
            {
                amount -= mainInventoryCount;
                // With none of the item in main this asks for 0, which TryRemoveItem treats as
                // success.
                if (!MainInventory.AttachedInventory.TryRemoveItem(id, mainInventoryCount))
                {
                    throw new System.Exception("Tried removing more items then we could");
                }
                if (!HotbarInventory.AttachedInventory.TryRemoveItem(id, amount))
                {
                    throw new System.Exception("Tried removing more items then we could");
                }
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public void InventoryUpdated()
    {
        // The delegate is null until something assigns it.
        if (InventoryUpdatedEvent != null)
        {
            InventoryUpdatedEvent();
        }
    }
}
