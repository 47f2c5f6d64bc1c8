/*
 * Debug keys: Space adds AmountToAdd of SpriteToAdd's Id to InventoryToAdd, E toggles the
 * inventory and R toggles the crafting panel.
 */
using UnityEngine;

public class TestCombat : MonoBehaviour
{
    public InventoryManager Inventory;
    public CraftingManager Crafting;
    public HotBarManager Hotbar;

    public Inventory InventoryToAdd;
    public EntitySprite SpriteToAdd;
    public int AmountToAdd = 1;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            InventoryToAdd.AddItem(SpriteToAdd.Id, AmountToAdd);
        }

        if(Input.GetKeyDown(KeyCode.E))
        {
            Inventory.ToggleInventory();
            // The other panel is closed if it is open, and the hotbar follows the toggled panel:
            // it is hidden while that panel is open and shown once it closes.
            if(Crafting.IsEnabled)
                Crafting.ToggleCrafting();
            Hotbar.ToggleHotbar(!Inventory.IsEnabled);
        }

        if(Input.GetKeyDown(KeyCode.R))
        {
            Crafting.ToggleCrafting();
            if (Inventory.IsEnabled)
                Inventory.ToggleInventory();
            Hotbar.ToggleHotbar(!Crafting.IsEnabled);
        }
    }
}
