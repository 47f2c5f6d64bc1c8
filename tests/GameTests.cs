/*
 * Plays the game scene through Runner.Run scripts and clicks to check map loading, movement,
 * harvesting by hand and with a tool, inventory stacking and dragging, hotbar selection, crafting
 * with its timed queue, turret placement and the pause menu. Each test starts a new GameScene,
 * which exposes the player, world nodes, inventories and panels. Several tests start a second
 * scene midway so that a check begins from a fresh state. SelectRecipe sets a recipe without
 * clicking and returns the text the crafting panel then shows.
 */
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void TheMapStandsWhereTheFileSays()
    {
        var game = new GameScene();
        // Each line of WorldInfo.json is one JSON node record, read with JsonUtility.
        foreach (var line in File.ReadAllLines(Path.Combine(Application.dataPath, "StreamingAssets", "WorldInfo.json")))
        {
            var info = JsonUtility.FromJson<WorldNodeSimple>(line);
            var node = game.Node(info.NodePosition.x, info.NodePosition.y);
            Assert.Equal(info.BaseSpriteId, node.BaseSprite.Id);
            Assert.Equal(info.EntitySpriteId, node.EntitySprite?.Id);
            // A null EntitySpriteId must match a node with no entity; when an entity exists, its
            // object must share the node's x.
            if (info.EntitySpriteId != null) Assert.Equal(node.WorldObject.transform.position.x, node.EntitySpriteObject.transform.position.x);
        }
    }

    [Fact]
    public void MovementIsMoveSpeedPerSecondStopsAtUnwalkableTilesAndStaysInView()
    {
        var game = new GameScene();
        var player = game.Player.transform;
        var animator = game.Player.GetComponent<Animator>();
        Runner.Run("S *60");
        // 60 steps of S are expected to end at y -3.5, and 60 steps of W with A must end 3 units
        // from (-0.5, -3.5), so a diagonal move covers the same distance as a straight one rather
        // than 3√2.
        Assert.Equal(-3.5f, player.position.y, 2);
        Assert.True(animator.GetBool("IsMoving"));
        Runner.Run("W A *60");
        Assert.Equal(3f, Vector2.Distance(player.position, new Vector2(-0.5f, -3.5f)), 2);
        Runner.Run("");
        // One step without keys clears IsMoving.
        Assert.False(animator.GetBool("IsMoving"));

        game = new GameScene();
        Runner.Run("A *120");
        // In a fresh scene, holding A for 120 steps stops near x -3 at an unwalkable tile, and
        // holding W for 300 steps stops at y 4.5, the edge kept in view.
        Assert.InRange(game.Player.transform.position.x, -3.01f, -2.9f);
        Runner.Run("W *300");
        Assert.Equal(4.5f, game.Player.transform.position.y, 2);
    }

    [Fact]
    public void HandHarvestingTakesOneDepletesRegrowsAndNeedsTheRightEntity()
    {
        var game = new GameScene();
        Runner.Run("A *22");
        // The cursor turns red over (8, 7) and green over (10, 6), and it snaps to the node's
        // world object position.
        Runner.Run(game.At(8, 7));
        Assert.Equal(Color.red, game.Player.CursorInstance.color);
        Runner.Run(game.At(10, 6));
        Assert.Equal(Color.green, game.Player.CursorInstance.color);
        Assert.Equal(game.Node(10, 6).WorldObject.transform.position, game.Player.CursorInstance.transform.position);

        // Two clicks take one "12" each, leaving the bush at 2 with its half sprite.
        Play.Click(game.At(10, 6));
        Play.Click(game.At(10, 6));
        Assert.Equal(2, game.HotbarItems.GetItemCount("12"));
        var bush = game.Node(10, 6).HarvestController;
        Assert.Equal(2, bush.amount);
        Assert.Equal("Bush Half", bush.ImageRenderer.sprite.name);
        // Three more clicks add only 2, for 4 in all, because the bush runs empty and a click on
        // an empty bush takes nothing.
        Play.Click(game.At(10, 6));
        Play.Click(game.At(10, 6));
        Play.Click(game.At(10, 6));
        Assert.Equal(4, game.HotbarItems.GetItemCount("12"));
        Assert.Equal("Bush Empty", bush.ImageRenderer.sprite.name);
        // Within 330 steps one unit regrows, and the sprite changes to Bush Low.
        Runner.Run("*330");
        Assert.Equal(1, bush.amount);
        Assert.Equal("Bush Low", bush.ImageRenderer.sprite.name);

        // The entity on (8, 7) needs a tool; a click by hand yields no "10".
        Play.Click(game.At(8, 7));
        Assert.Equal(0, game.Inventory.GetItemCount("10"));
    }

    [Fact]
    public void ToolsHarvestOverTimeWithSoundAndEmptiedTreesLeave()
    {
        var game = new GameScene();
        Runner.Run("A *22");
        // Adding "30" and running one step equips a HarvestItemController.
        game.Inventory.AddItem("30");
        Runner.Run("");
        Assert.IsType<HarvestItemController>(game.Player.ItemObject);
        // Copying the entity of (8, 7) onto (8, 0) makes that tile a valid cursor position for the
        // tool.
        game.Node(8, 0).SetEntitySprite(game.Node(8, 7).EntitySprite, game.World);
        Assert.True(game.Player.ItemObject.ValidCursorPosition(new Vector2Int(8, 0)));
        Runner.Run(game.At(8, 7));
        // Holding Mouse0 for 61 steps yields one "10" and plays a ChopTree sound with a pitch
        // between 0.8 and 1.2.
        Runner.Run(game.At(8, 7) + " Mouse0 *61");
        Assert.Equal(1, game.Inventory.GetItemCount("10"));
        var sound = Play.Find<SoundEffectsManager>().GetComponentInChildren<AudioSource>();
        Assert.StartsWith("ChopTree", sound.clip.name);
        Assert.InRange(sound.pitch, 0.8f, 1.2f);
        // 190 more steps bring the total to 4 and remove the tree's entity, and the sound is
        // destroyed.
        Runner.Run(game.At(8, 7) + " Mouse0 *190");
        Assert.Equal(4, game.Inventory.GetItemCount("10"));
        Assert.Null(game.Node(8, 7).EntitySprite);
        Assert.True(sound == null);
    }

    [Fact]
    public void InventoryStacksTogglesAndDragsStacks()
    {
        var game = new GameScene();
        // All 205 fit and 0 comes back: 200 fill every hotbar slot to its stack of 20, and the
        // last 5 go to main slot 0.
        Assert.Equal(0, game.Inventory.AddItem("10", 205));
        Assert.All(game.HotbarItems.Slots, s => Assert.Equal(20, s.Amount));
        Assert.Equal(5, game.MainItems.Slots[0].Amount);

        // R and then E leave only the inventory panel open.
        Runner.Run("R");
        Runner.Run("E");
        Assert.True(game.Inventory.IsEnabled);
        Assert.False(game.Crafting.IsEnabled);
        Assert.False(game.Hotbar.IsEnabled);

        var main = game.Slots(game.Inventory.MainInventory);
        var hotbar = game.Slots(game.Inventory.HotbarInventory);
        // Dragging onto an empty slot moves the whole stack.
        game.Drag(GameScene.At(main[0]), GameScene.At(main[3]));
        Assert.False(game.MainItems.Slots[0].HasItem);
        Assert.Equal(5, game.MainItems.Slots[3].Amount);

        // Dropping 5 onto a full stack of the same item changes neither slot.
        game.Drag(GameScene.At(main[3]), GameScene.At(hotbar[0]));
        Assert.Equal(20, game.HotbarItems.Slots[0].Amount);
        Assert.Equal(5, game.MainItems.Slots[3].Amount);

        // Slot 1 is emptied and refilled with 3 of "11", so the next drag swaps two different
        // items: slot 1 gets the "10" stack and main slot 3 gets the three "11".
        game.HotbarItems.RemoveItemFromSlot("10", 20, 1);
        game.HotbarItems.AddItemToSlot("11", 3, 1);
        game.Drag(GameScene.At(hotbar[1]), GameScene.At(main[3]));
        Assert.Equal("10", game.HotbarItems.Slots[1].Item.Id);
        Assert.Equal(3, game.MainItems.Slots[3].Amount);
        Assert.Equal("11", game.MainItems.Slots[3].Item.Id);

        // Dropping at 640,700 leaves the stack where it was.
        game.Drag(GameScene.At(main[3]), "640,700");
        Assert.Equal(3, game.MainItems.Slots[3].Amount);

        Runner.Run("E");
        Assert.False(game.Inventory.IsEnabled);
        Assert.True(game.Hotbar.IsEnabled);
    }

    [Fact]
    public void HotbarKeysSelectSlotsAndEquipWhatIsInThem()
    {
        var game = new GameScene();
        var slots = game.Slots(game.Hotbar.Inventory);
        game.HotbarItems.AddItemToSlot("10", 1, 0);
        game.HotbarItems.AddItemToSlot("32", 1, 1);
        game.HotbarItems.AddItemToSlot("40", 1, 2);
        game.HotbarItems.AddItemToSlot("31", 1, 9);
        Runner.Run("");
        Assert.Null(game.Player.ItemObject);
        Assert.False(game.Player.GetComponent<BuildController>().Enabled);

        // Alpha2 selects slot index 1, which takes the selected color while slot 0 turns white,
        // and its item equips a GunController with the crosshair at sorting order 1.
        Runner.Run("Alpha2");
        Assert.Equal(game.Hotbar.Inventory.SelectedColor, slots[1].BackgroundImage.color);
        Assert.Equal(Color.white, slots[0].BackgroundImage.color);
        Assert.IsType<GunController>(game.Player.ItemObject);
        Assert.Equal(1, game.Player.CrosshairInstance.sortingOrder);

        // Slot index 2 holds "40", which equips no item object and enables BuildController
        // instead.
        Runner.Run("Alpha3");
        Assert.True(game.Player.ItemObject == null);
        Assert.True(game.Player.GetComponent<BuildController>().Enabled);

        // Alpha0 selects index 9; removing its item unequips it on the next step.
        Runner.Run("Alpha0");
        Assert.IsType<HarvestItemController>(game.Player.ItemObject);
        game.HotbarItems.RemoveItemFromSlot("31", 1, 9);
        Runner.Run("");
        Assert.True(game.Player.ItemObject == null);
    }

    [Fact]
    public void CraftingListsRecipesShowsCountsAndQueuesTheItem()
    {
        var game = new GameScene();
        // E and then R leave only crafting open.
        Runner.Run("E");
        Runner.Run("R");
        Assert.True(game.Crafting.IsEnabled);
        Assert.False(game.Inventory.IsEnabled);
        Assert.Equal(new[] { "Axe", "Pickaxe", "Pistol" }, game.Crafting.SlotObjects[CraftSection.Weapon].Select(s => s.SpriteInformation.Name));
        Assert.Equal(2, game.Crafting.SlotObjects[CraftSection.Turret].Count);

        // "10" is 1 of the 2 needed and "11" is 205 of 3 (2 in main plus 203 through the manager),
        // so the first count is red, the second green, and Craft stays disabled.
        game.Inventory.AddItem("10", 1);
        game.MainItems.AddItem("11", 2);
        game.Inventory.AddItem("11", 203);
        Play.Click(GameScene.At(game.Crafting.SlotObjects[CraftSection.Weapon][2]));
        Assert.Equal("A Basic Pistol\nSemi Automatic\nMedium Damage", game.Crafting.CraftingDisplayText.text);
        Assert.Equal("Pistol", game.Crafting.CraftingDisplayImage.sprite.name);
        Assert.Equal(new[] { "1/2", "205/3" }, game.Crafting.DisplayItems.Select(d => d.AmountText.text));
        Assert.Equal(new[] { Color.red, Color.green }, game.Crafting.DisplayItems.Select(d => d.AmountText.color));
        Assert.False(game.Crafting.CraftButton.interactable);

        // A second "10" meets the recipe; crafting uses both, and "11" drops from 205 to 202,
        // split as 22 in main and 180 in the hotbar.
        game.Inventory.AddItem("10", 1);
        Assert.True(game.Crafting.CraftButton.interactable);
        Play.Click(GameScene.At(game.Crafting.CraftButton));
        Assert.Equal(0, game.Inventory.GetItemCount("10"));
        Assert.Equal(22, game.MainItems.GetItemCount("11"));
        Assert.Equal(180, game.HotbarItems.GetItemCount("11"));

        var queued = Play.Find<QueuedItem>();
        // A fill of about 0.25 after 60 steps fits about 240 steps per item; while Escape pauses
        // the game, 120 steps add nothing, and 200 more after resuming (260 in all) finish one
        // "32".
        Runner.Run("*60");
        Assert.InRange(queued.FillImage.fillAmount, 0.24f, 0.3f);
        Runner.Run("Escape");
        Runner.Run("*120");
        Assert.InRange(queued.FillImage.fillAmount, 0.24f, 0.3f);
        Runner.Run("Escape");
        Runner.Run("*200");
        Assert.Equal(1, game.Inventory.GetItemCount("32"));
        // The queued item is destroyed once done, and selecting the first weapon recipe then shows
        // "Axe".
        Assert.True(queued == null);
        Assert.Equal("Axe", SelectRecipe(game, 0));
    }

    static string SelectRecipe(GameScene game, int index)
    {
        // Picks the recipe by index from the Weapon section, so index 0 is the first listed
        // weapon.
        game.Crafting.SetCraftingItem(game.Crafting.SlotObjects[CraftSection.Weapon][index].SpriteInformation);
        return game.Crafting.CraftingDisplayText.text;
    }

    [Fact]
    public void ATurretPreviewsOnEmptyTilesInRangeAndIsPlacedOnRelease()
    {
        var game = new GameScene();
        // Hovering with the turret item previews it on the hovered tile and removes the preview
        // from the tile left behind.
        game.HotbarItems.AddItemToSlot("40", 2, 0);
        Runner.Run(game.At(12, 7));
        Assert.Equal("40", game.Node(12, 7).EntitySprite.Id);
        Runner.Run(game.At(13, 7));
        Assert.Null(game.Node(12, 7).EntitySprite);
        Assert.Equal("40", game.Node(13, 7).EntitySprite.Id);
        // Pressing and releasing Mouse0 builds on (13, 7) and uses one of the two items; moving on
        // leaves the built turret in place.
        Runner.Run(game.At(13, 7) + " Mouse0");
        Runner.Run(game.At(13, 7));
        Runner.Run(game.At(14, 7));
        Assert.Equal("40", game.Node(13, 7).EntitySprite.Id);
        Assert.Equal(1, game.HotbarItems.Slots[0].Amount);

        // (20, 7) is expected to be out of range, so no preview appears there and the one on (14,
        // 7) is cleared; clicking the occupied (13, 7) uses nothing.
        Runner.Run(game.At(20, 7));
        Assert.Null(game.Node(20, 7).EntitySprite);
        Assert.Null(game.Node(14, 7).EntitySprite);
        Play.Click(game.At(13, 7));
        Assert.Equal(1, game.HotbarItems.Slots[0].Amount);
    }

    [Fact]
    public void EscapePausesExitAsksAndYesGoesToTheMenu()
    {
        var game = new GameScene();
        var pause = Play.Find<PauseManager>();
        Runner.Run("Escape");
        Runner.Run("");
        Assert.True(pause.GetComponent<Canvas>().enabled);
        // Pausing shows the pause canvas and sets timeScale to 0, and a second Escape restores 1.
        Assert.Equal(0, Time.timeScale);
        Runner.Run("Escape");
        Runner.Run("");
        Assert.Equal(1, Time.timeScale);

        Runner.Run("Escape");
        Runner.Run("");
        // 640,360 is expected to open the confirmation box; 760,140 closes it, and 520,140 leads
        // to the main menu.
        Play.Click("640,360");
        Assert.True(pause.ConfirmationBox.activeSelf);
        Play.Click("760,140");
        Assert.False(pause.ConfirmationBox.activeSelf);
        Play.Click("640,360");
        Play.Click("520,140");
        Assert.NotNull(Play.Find<MainMenu>());
        // Leaving for the menu must restore timeScale to 1.
        Assert.Equal(1, Time.timeScale);
    }
}
