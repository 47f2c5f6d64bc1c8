/*
 * Debug helper: pressing Space adds AmountToAdd of SpriteToAdd to InventoryToAdd and discards
 * whatever doesn't fit.
 */
using UnityEngine;

public class TestInventory : MonoBehaviour
{
    public Inventory InventoryToAdd;
    public EntitySprite SpriteToAdd;
    public int AmountToAdd = 1;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            InventoryToAdd.AddItem(SpriteToAdd.Id, AmountToAdd);
        }
    }
}
