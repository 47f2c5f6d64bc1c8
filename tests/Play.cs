using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene as the example does and types input lines into it.</summary>
static class Play
{
    public static readonly List<string> Output = new List<string>();

    public static void Start(int scene, string dataPath = null)
    {
        Output.Clear();
        Host.Output = Output.Add;
        Runner.Start(scene, dataPath);
        Runner.Run("");
    }

    /// <summary>Mouse over the point, Mouse0 down, then up.</summary>
    public static void Click(string at)
    {
        Runner.Run(at);
        Runner.Run(at + " Mouse0");
        Runner.Run(at);
    }

    public static T Find<T>() where T : Object => Object.FindObjectsOfType<T>().FirstOrDefault();
}

/// <summary>The game scene as the example builds it, and where its things are on the screen.</summary>
class GameScene
{
    public readonly PlayerController Player;
    public readonly WorldTileController World;
    public readonly InventoryManager Inventory;
    public readonly HotBarManager Hotbar;
    public readonly CraftingManager Crafting;

    public GameScene()
    {
        Play.Start(1);
        Player = Play.Find<PlayerController>();
        World = Play.Find<WorldTileController>();
        Inventory = Play.Find<InventoryManager>();
        Hotbar = Play.Find<HotBarManager>();
        Crafting = Play.Find<CraftingManager>();
    }

    public SlotObject[] Slots(InventoryCanvas view) => Object.FindObjectsOfType<SlotObject>().Where(s => s.transform.parent == view.Panel).ToArray();
    public WorldNode Node(int x, int y) => World.WorldNodes[x, y];
    public Inventory HotbarItems => Hotbar.Inventory.AttachedInventory;
    public Inventory MainItems => Inventory.MainInventory.AttachedInventory;

    /// <summary>The screen point of a tile, or of a UI object.</summary>
    public static string At(Vector3 screen) => $"{screen.x:0},{screen.y:0}";
    public string At(int x, int y) => At(Camera.main.WorldToScreenPoint(Node(x, y).WorldPosition));
    public static string At(Component ui) => At(ui.transform.position);

    public void Drag(string from, string to)
    {
        Runner.Run(from);
        Runner.Run(from + " Mouse0");
        Runner.Run(to + " Mouse0 *2");
        Runner.Run(to);
    }
}
