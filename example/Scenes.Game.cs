// The game scene (1) and the test scene (5).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        static void Game()
        {
            var world = World();
            var waves = world.gameObject.AddComponent<WaveManager>();
            var sounds = world.gameObject.AddComponent<SoundEffectsManager>();
            sounds.SoundEffects = Assets.SoundEffects;
            MainCamera(Vector3.zero);

            var player = new GameObject("Player");
            player.transform.position = new Vector3(-0.5f, -0.5f, 0);
            player.AddComponent<SpriteRenderer>().sprite = Assets.Sprite("Player");
            player.AddComponent<Animator>();
            player.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
            player.AddComponent<Rigidbody2D>();
            var controller = player.AddComponent<PlayerController>();
            controller.MoveSpeed = 3;
            controller.TileController = world;
            controller.CursorPrefab = Assets.Cursor;
            controller.CrosshairPrefab = Assets.Crosshair;
            controller.SoundManager = sounds;
            var builder = player.AddComponent<BuildController>();
            builder.WorldTile = world;
            var health = player.AddComponent<HealthController>();
            waves.Player = player;
            waves.EnemyPrefab = Assets.Enemy;

            var main = Inventory("Main Inventory", 20, world);
            var hotbar = Inventory("Hotbar Inventory", 10, world);

            var hud = NewCanvas("HUD Canvas");
            var hotbarManager = hud.gameObject.AddComponent<HotBarManager>();
            hotbarManager.Player = controller;
            hotbarManager.Inventory = InventoryView("Hotbar", hud.transform, 0, -320, hotbar);
            health.HealthBar = Panel("Health Bar", hud.transform, -500, 320, 200, 30).GetComponent<Image>();
            health.HealthBar.sprite = Assets.Sprite("Health Bar");
            waves.WaveDisplayText = Label("", hud.transform, 0, 280);
            waves.WaveDisplayText.enabled = false;
            controller.Hotbar = builder.Hotbar = hotbarManager;

            var inventoryCanvas = NewCanvas("Inventory Canvas");
            var inventory = inventoryCanvas.gameObject.AddComponent<InventoryManager>();
            inventory.MainInventory = InventoryView("Main", inventoryCanvas.transform, 0, 100, main);
            inventory.HotbarInventory = InventoryView("Inventory Hotbar", inventoryCanvas.transform, 0, -120, hotbar);
            inventory.DraggedItem = Ui("Dragged Item", inventoryCanvas.transform, 0, 0, 50, 50).AddComponent<Image>();
            controller.Inventory = inventory;

            var craftingCanvas = NewCanvas("Crafting Canvas");
            var crafting = craftingCanvas.gameObject.AddComponent<CraftingManager>();
            crafting.TileController = world;
            crafting.InventoryManager = inventory;
            crafting.CraftingSlotPrefab = Assets.CraftingSlot;
            crafting.RecipeDisplayPrefab = Assets.RecipeLine;
            crafting.QueuedItemPrefab = Assets.QueuedItem;
            crafting.WeaponsPanel = Grid("Weapons Panel", craftingCanvas.transform, -450, 150, 210, 130, 3).gameObject;
            crafting.TurretPanel = Grid("Turret Panel", craftingCanvas.transform, -450, -50, 210, 130, 3).gameObject;
            crafting.CraftingDisplayImage = Ui("Crafting Display", craftingCanvas.transform, 0, 220, 100, 100).AddComponent<Image>();
            crafting.CraftingDisplayText = Label("", craftingCanvas.transform, 0, 120);
            var recipes = Grid("Recipe Panel", craftingCanvas.transform, 0, -40, 300, 200, 1);
            recipes.GetComponent<GridLayoutGroup>().cellSize = new Vector2(300, 60);
            crafting.RecipeDisplayPanel = recipes.gameObject;
            crafting.QueuedItemPanel = Grid("Queue Panel", craftingCanvas.transform, 450, 0, 60, 400, 1).gameObject;
            crafting.CraftButton = NewButton("Craft", craftingCanvas.transform, 0, -220, crafting.CraftItem);
            controller.Crafting = crafting;

            var pauseCanvas = NewCanvas("Pause Canvas");
            var pause = pauseCanvas.gameObject.AddComponent<PauseManager>();
            Label("PAUSED", pauseCanvas.transform, 0, 200);
            NewButton("Resume", pauseCanvas.transform, 0, 80, pause.TogglePause);
            NewButton("Exit", pauseCanvas.transform, 0, 0, pause.OpenConfirmation);
            pause.ConfirmationBox = Panel("Confirmation Box", pauseCanvas.transform, 0, -180, 500, 200);
            Label("Exit to the menu?", pause.ConfirmationBox.transform, 0, 50);
            NewButton("Yes", pause.ConfirmationBox.transform, -120, -40, () => pause.ExitGame(true));
            NewButton("No", pause.ConfirmationBox.transform, 120, -40, () => pause.ExitGame(false));
            pause.ConfirmationBox.SetActive(false);
            new GameObject("EventSystem", typeof(EventSystem));
        }

        static Inventory Inventory(string name, int size, WorldTileController world)
        {
            var inventory = new GameObject(name).AddComponent<Inventory>();
            inventory.InventorySize = size;
            inventory.TileController = world;
            return inventory;
        }

        static InventoryCanvas InventoryView(string name, Transform parent, float x, float y, Inventory inventory)
        {
            var view = Ui(name, parent, x, y, 700, 0).AddComponent<InventoryCanvas>();
            view.AttachedInventory = inventory;
            view.SlotPrefab = Assets.InventorySlot;
            view.Panel = Grid(name + " Panel", view.transform, 0, 0, 700, 130, 10);
            return view;
        }

        static void TestScene()
        {
            var world = World();
            MainCamera(Vector3.zero);
            var inventory = Inventory("Inventory", 10, world);
            var canvas = NewCanvas("Inventory Canvas");
            InventoryView("Inventory View", canvas.transform, 0, -250, inventory);
            var adder = new GameObject("Test Inventory").AddComponent<TestInventory>();
            adder.InventoryToAdd = inventory;
            adder.SpriteToAdd = Assets.EntitySprites[0];

            var target = new GameObject("Target");
            target.AddComponent<SpriteRenderer>().sprite = Assets.Sprite("Target");
            target.transform.position = new Vector3(-5.5f, -0.5f, 0);
            var enemy = new GameObject("Temp Enemy");
            enemy.AddComponent<SpriteRenderer>().sprite = Assets.Sprite("Enemy");
            enemy.transform.position = new Vector3(-1.5f, -0.5f, 0);
            var walker = enemy.AddComponent<TempEnemy>();
            walker.TileController = world;
            walker.Target = target;
            walker.speed = 5;
            new GameObject("EventSystem", typeof(EventSystem));
        }
    }
}
