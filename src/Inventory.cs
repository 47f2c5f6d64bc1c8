/*
 * Fixed-size array of item stacks, with items looked up by id in the TileController's EntitySprite
 * list. Adding tops up existing stacks of the same id to StackSize before claiming empty slots,
 * and returns whatever didn't fit. Removing can target one slot, or span several slots on an
 * all-or-nothing basis. Mutating calls notify the delegates in InventoryUpdatedEvent, which the
 * canvases listen to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A slot counts as empty when Item is null or Amount is not positive. RemoveItemFromSlot clears
/// Item once Amount reaches zero.
/// </summary>
[Serializable]
public struct InventorySlot
{
    public int Amount;
    public EntitySprite Item;

    public bool HasItem { get { return Item != null && Amount > 0; } }
}

public class Inventory : MonoBehaviour
{
    public int InventorySize;
    public InventorySlot[] Slots { get; private set; }
    public WorldTileController TileController;
    public List<VoidEmpty> InventoryUpdatedEvent = new List<VoidEmpty>();

    private void Start()
    {
        // Slots only exists after Start, so any call before then finds it null.
        Slots = new InventorySlot[InventorySize];

        for (int i = 0; i < InventorySize; i++)
        {
            Slots[i] = new InventorySlot { Item = null, Amount = 0 };
        }
    }

    public int AddItem(string id, int amount = 1)
    {
        EntitySprite item;
        item = TileController.EntitySprites.Where(x => x.Id == id).FirstOrDefault();
        // An id with no matching EntitySprite adds nothing and reports the whole amount as left
        // over.
        if (item == null)
        {
            return amount;
        }
        // Empty slots are only noted during this pass and filled afterwards, so matching stacks
        // are topped up first. For example, with StackSize 10, slot 0 holding 7, slot 1 empty and
        // 5 to add, slot 0 takes 3 and slot 1 gets 2.
        List<int> emptySlots = new List<int>();
        for (int i = 0; i < InventorySize; i++)
        {
            if (!Slots[i].HasItem)
            {
                emptySlots.Add(i);
            }
            else if (Slots[i].Item.Id == id)
            {
                if (Slots[i].Amount < item.StackSize)
                {
                    amount = AddItemToSlot(id, amount, i);
                    if (amount == 0)
                    {
                        CallUpdatedEvent();
                        return 0;
                    }
                    else if (amount < 0)
                    {
                        throw new Exception("Somehow added more items then we have");
                    }
                }
            }
        }
        if (amount <= 0)
        {
            throw new Exception("Somehow escaped the add method with " + amount + " items");
        }
        if (emptySlots.Count > 0)
        {
            foreach (int index in emptySlots)
            {
                Slots[index].Item = item;
                amount = AddItemToSlot(id, amount, index);
                if (amount == 0)
                {
                    return 0;
                }
                else if (amount < 0)
                {
                    throw new Exception("Somehow added more items then we have");
                }
            }
        }

        CallUpdatedEvent();

        // A nonzero return means every slot was full for this item.
        return amount;
    }

    /// <summary>
    /// Adds up to the room left in one slot and returns the leftover. A slot holding another id
    /// takes nothing, and an empty slot gets its Item from the id lookup. Example: StackSize 10,
    /// slot holds 8, amount 5: delta is 2, returns 3.
    /// </summary>
    public int AddItemToSlot(string id, int amount, int index)
    {
        if (Slots[index].HasItem)
        {
            if (Slots[index].Item.Id != id)
            {
                return amount;
            }
        }
        else
        {
            EntitySprite item;
            item = TileController.EntitySprites.Where(x => x.Id == id).FirstOrDefault();
            if (item == null)
            {
                return amount;
            }
            Slots[index].Item = item;
        }

        int delta = Slots[index].Item.StackSize - Slots[index].Amount;
        if (delta > amount)
        {
            delta = amount;
        }
        Slots[index].Amount += delta;

        CallUpdatedEvent();

        return amount - delta;
    }

    /// <summary>
    /// Returns how many were actually removed: clamped to the slot's amount, or 0 when the slot is
    /// empty or holds another id.
    /// </summary>
    public int RemoveItemFromSlot(string id, int amount, int index)
    {
        if (!Slots[index].HasItem || Slots[index].Item.Id != id)
        {
            return 0;
        }
        if (amount > Slots[index].Amount)
        {
            amount = Slots[index].Amount;
        }
        Slots[index].Amount -= amount;
        if (Slots[index].Amount == 0)
        {
            Slots[index].Item = null;
        }

        CallUpdatedEvent();

        return amount;
    }

    /// <summary>
    /// All-or-nothing removal. The first loop sums matching slots until enough is found, and
    /// returns false with nothing changed if the total falls short. Only then are those slots
    /// drained in order.
    /// </summary>
    public bool TryRemoveItem(string id, int amount)
    {
        List<int> slotsWithItem = new List<int>();
        int fullAmount = 0;
        for (int i = 0; i < InventorySize; i++)
        {
            if (Slots[i].HasItem && Slots[i].Item.Id == id)
            {
                slotsWithItem.Add(i);
                fullAmount += Slots[i].Amount;
                if (fullAmount >= amount) break;
            }
        }

        if (fullAmount < amount)
        {
            return false;
        }

        for (int i = 0; i < slotsWithItem.Count; i++)
        {
            // Each call removes at most what its slot holds. The loop stops as soon as the
            // requested count is reached, leaving later slots untouched.
            amount -= RemoveItemFromSlot(id, amount, slotsWithItem[i]);
            if (amount == 0)
            {
                CallUpdatedEvent();
                return true;
            }
        }
        if (amount != 0)
        {
            throw new Exception("something went horribly wrong");
        }
        CallUpdatedEvent();
        return amount == 0;
    }

    public int GetItemCount(string id)
    {
        int count = 0;
        for (int i = 0; i < InventorySize; i++)
        {
            count += Slots[i].HasItem && Slots[i].Item.Id == id ? Slots[i].Amount : 0;
        }
        return count;
    }

    /// <summary>
    /// Listeners are invoked in list order. Adding or removing a listener from inside one of these
    /// calls would invalidate this enumeration.
    /// </summary>
    private void CallUpdatedEvent()
    {
        foreach (VoidEmpty methodCall in InventoryUpdatedEvent)
        {
            methodCall();
        }
    }
}
