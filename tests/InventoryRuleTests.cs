/*
 * Checks inventory and crafting rules on a fresh game scene's containers without driving input:
 * how AddItem fills slots, how slots cap and give up amounts, that TryRemoveItem removes all or
 * nothing, the order in which the inventory manager takes from main and hotbar, and what a recipe
 * with an unknown ingredient does.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class InventoryRuleTests
{
    [Fact]
    public void AddItemTopsUpStacksFirstAndReturnsWhatDidNotFit()
    {
        var game = new GameScene();
        var hotbar = game.HotbarItems;
        // An unknown id is not added, so all 7 come back.
        Assert.Equal(7, hotbar.AddItem("nothing", 7));
        Assert.Equal(0, hotbar.AddItemToSlot("10", 5, 3));
        // The 3 top up slot 3's stack to 8 before slot 0 is used.
        Assert.Equal(0, hotbar.AddItem("10", 3));
        Assert.Equal(8, hotbar.Slots[3].Amount);
        Assert.False(hotbar.Slots[0].HasItem);
        // The hotbar holds 200 in all and 8 are already there, so 192 fit and 8 come back.
        Assert.Equal(8, hotbar.AddItem("10", 200));
        Assert.All(hotbar.Slots, s => Assert.Equal(20, s.Amount));
    }

    [Fact]
    public void SlotsTakeUpToTheirStackAndGiveUpAtMostWhatTheyHold()
    {
        var game = new GameScene();
        var hotbar = game.HotbarItems;
        Assert.Equal(0, hotbar.AddItemToSlot("10", 17, 0));
        // 17 plus 5 is 2 over the stack of 20; a different item or an unknown id in a slot comes
        // back in full.
        Assert.Equal(2, hotbar.AddItemToSlot("10", 5, 0));
        Assert.Equal(4, hotbar.AddItemToSlot("11", 4, 0));
        Assert.Equal(4, hotbar.AddItemToSlot("nothing", 4, 1));

        Assert.Equal(0, hotbar.RemoveItemFromSlot("11", 5, 0));
        // Asking for 25 gives the 20 held and empties the slot.
        Assert.Equal(20, hotbar.RemoveItemFromSlot("10", 25, 0));
        Assert.Null(hotbar.Slots[0].Item);
    }

    [Fact]
    public void TryRemoveItemIsAllOrNothingAcrossSlots()
    {
        var game = new GameScene();
        var hotbar = game.HotbarItems;
        hotbar.AddItemToSlot("10", 3, 2);
        hotbar.AddItemToSlot("10", 4, 5);
        // 8 is more than the 7 held, so nothing is removed; 5 takes all 3 from slot 2 and 2 from
        // slot 5.
        Assert.False(hotbar.TryRemoveItem("10", 8));
        Assert.Equal(7, hotbar.GetItemCount("10"));
        Assert.True(hotbar.TryRemoveItem("10", 5));
        Assert.False(hotbar.Slots[2].HasItem);
        Assert.Equal(2, hotbar.Slots[5].Amount);
    }

    [Fact]
    public void TheManagerTakesFromMainThenHotbarThenBoth()
    {
        var game = new GameScene();
        game.MainItems.AddItem("10", 3);
        game.HotbarItems.AddItem("10", 5);
        // 2 come from main (3 → 1); 4 is more than main's 1, so all 4 come from the hotbar (5 →
        // 1); the last 2 need both.
        Assert.True(game.Inventory.TryRemoveItem("10", 2));
        Assert.Equal((1, 5), (game.MainItems.GetItemCount("10"), game.HotbarItems.GetItemCount("10")));
        Assert.True(game.Inventory.TryRemoveItem("10", 4));
        Assert.Equal((1, 1), (game.MainItems.GetItemCount("10"), game.HotbarItems.GetItemCount("10")));
        Assert.True(game.Inventory.TryRemoveItem("10", 2));
        Assert.Equal(0, game.Inventory.GetItemCount("10"));
        Assert.False(game.Inventory.TryRemoveItem("10", 1));
    }

    [Fact]
    public void ARecipeWithAnUnknownIngredientSelectsNothing()
    {
        var game = new GameScene();
        var broken = ScriptableObject.CreateInstance<EntitySprite>();
        broken.Recipe = new[] { new RecipeItem { ItemId = "10", ItemAmount = 1 }, new RecipeItem { ItemId = "nothing", ItemAmount = 1 } };
        // The unknown ingredient stops the selection and is logged, and CraftItem then queues
        // nothing.
        game.Crafting.SetCraftingItem(broken);
        Assert.Empty(game.Crafting.DisplayItems);
        Assert.False(game.Crafting.CraftingDisplayImage.enabled);
        Assert.Contains("Encounter invalid SpriteId of nothing", Play.Output);
        game.Crafting.CraftItem();
        Assert.Null(Object.FindObjectsOfType<QueuedItem>().FirstOrDefault());
    }
}
