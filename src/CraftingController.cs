using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Grouping used for crafting; None means no section.
/// </summary>
public enum CraftSection
{
    None,
    Material,
    Weapon,
    Turret,
    Defense,
}

/// <summary>
/// Crafting Recipe Item, used to define the Craft Object and an Item
/// </summary>
[Serializable]
public struct RecipeItem
{
    public string ItemId;
    public int ItemAmount;
}
