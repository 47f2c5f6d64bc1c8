/*
 * Asset holding one item's definition: its id and name, preview, placement prefab, crafting recipe
 * and time, walkability, the stack limit Inventory enforces, and its harvest settings.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewEntitySprite", menuName = "Entity Sprite")]
public class EntitySprite : ScriptableObject
{
    public string Id;
    public string Name;
    public Sprite PreviewImage;
    public bool Placable;
    public GameObject Prefab;
    public bool Craftable;
    public CraftSection CraftingSection;
    public RecipeItem[] Recipe;
    public float CraftTime;
    public bool Walkable = true;
    public int StackSize = 1;
    public bool Harvestable = false;
    public string HarvestItemId;
    public string RequiredHarvestToolId = "-1";
}
