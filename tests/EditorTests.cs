/*
 * Runs the map editor (scene 4) against a fresh temporary data folder and checks its side panel,
 * painting, camera panning, export and node mapping. StartEditor creates the folder with an empty
 * StreamingAssets directory, starts the scene there and stores its WorldTileController in a static
 * field that Tile and the assertions read. The export test reassigns that field after reloading
 * the scene. Tile turns a node's world position into the "x,y" screen string that Runner.Run and
 * Play.Click take.
 */
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class EditorTests
{
    /// <summary>
    /// Shared by every test, so each test must call StartEditor before it uses Tile.
    /// </summary>
    static WorldTileController world;

    /// <summary>The editor on a data folder of its own with no map in it.</summary>
    static string StartEditor()
    {
        var dataPath = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(dataPath, "StreamingAssets"));
        Play.Start(4, dataPath);
        world = Play.Find<WorldTileController>();
        return dataPath;
    }

    static string Tile(int x, int y)
    {
        var p = Camera.main.WorldToScreenPoint(world.WorldNodes[x, y].WorldPosition);
        // The "0" format rounds each coordinate to a whole pixel.
        return $"{p.x:0},{p.y:0}";
    }

    static void ClickButton(string id) =>
        Play.Click(GameScene.At(Object.FindObjectsOfType<EditorSpriteButton>().First(b => b.ItemId == id)));

    [Fact]
    public void SidePanelOffersGroundsClearAndPlaceableUncraftableEntities()
    {
        StartEditor();
        var ids = Object.FindObjectsOfType<EditorSpriteButton>().Select(b => b.ItemId).ToArray();
        // Ids come in panel order: two grounds, the clear button "-1" with the Cancel sprite, then
        // three entities.
        Assert.Equal(new[] { "0", "1", "-1", "20", "21", "22" }, ids);
        Assert.Equal("Cancel", Object.FindObjectsOfType<EditorSpriteButton>()[2].ImageRenderer.sprite.name);
    }

    [Fact]
    public void GroundPaintsWhileHeldPreviewsOnHoverAndNotOverThePanel()
    {
        StartEditor();
        ClickButton("1");
        // Hovering without pressing previews ground 1 on (10, 7); moving away while pressing
        // restores it to 0 and paints (11, 7).
        Runner.Run($"{Tile(10, 7)} *3");
        Assert.Equal("1", world.WorldNodes[10, 7].BaseSprite.Id);
        Runner.Run($"{Tile(11, 7)} Mouse0 *3");
        Assert.Equal("0", world.WorldNodes[10, 7].BaseSprite.Id);
        Assert.Equal("1", world.WorldNodes[11, 7].BaseSprite.Id);
        Runner.Run($"{Tile(12, 7)} *3");
        // Moving to 1180,200 is expected to clear the hover preview on (12, 7), leaving only the
        // one painted tile.
        Runner.Run("1180,200 *3");
        Assert.Equal("1", world.WorldNodes[11, 7].BaseSprite.Id);
        Assert.Equal("0", world.WorldNodes[12, 7].BaseSprite.Id);
        Assert.Single(world.WorldNodes.Cast<WorldNode>(), n => n.BaseSprite.Id == "1");
    }

    [Fact]
    public void EntitiesPaintAndTheClearButtonRemovesThem()
    {
        StartEditor();
        ClickButton("21");
        Runner.Run($"{Tile(10, 7)} Mouse0 *3");
        Runner.Run("1180,200 *2");
        Assert.Equal("21", world.WorldNodes[10, 7].EntitySprite.Id);
        Assert.NotNull(world.WorldNodes[10, 7].EntitySpriteObject);
        ClickButton("-1");
        Runner.Run($"{Tile(10, 7)} Mouse0 *3");
        Runner.Run("1180,200 *2");
        Assert.Null(world.WorldNodes[10, 7].EntitySprite);
        Assert.True(world.WorldNodes[10, 7].EntitySpriteObject == null);
    }

    [Fact]
    public void WasdPansAndShiftPansFaster()
    {
        StartEditor();
        var camera = Camera.main.transform;
        // The expected ranges fit 5 units per 60 steps from the origin with D, and 10 per 60 with
        // LeftShift held.
        Runner.Run("1180,200 D *60");
        Assert.InRange(camera.position.x, 4.9f, 5.1f);
        Runner.Run("W LeftShift *60");
        Assert.InRange(camera.position.y, 9.9f, 10.1f);
    }

    [Fact]
    public void ExportWritesTheMapThatTheEditorLoadsAgain()
    {
        var dataPath = StartEditor();
        ClickButton("1");
        Runner.Run($"{Tile(9, 6)} Mouse0 *3");
        ClickButton("20");
        Runner.Run($"{Tile(12, 5)} Mouse0 *3");
        // The click at 1180,60 exports one line per node: 24 × 14 = 336 lines.
        Play.Click("1180,60");
        Assert.Equal(24 * 14, File.ReadAllLines(Path.Combine(dataPath, "StreamingAssets", "WorldInfo.json")).Length);

        // Reloading the scene from the same data path must bring back the painted ground and
        // entity.
        Host.LoadScene(4);
        Runner.Run("1180,200");
        world = Play.Find<WorldTileController>();
        Assert.Equal("1", world.WorldNodes[9, 6].BaseSprite.Id);
        Assert.Equal("20", world.WorldNodes[12, 5].EntitySprite.Id);
        Assert.Null(world.WorldNodes[9, 5].EntitySprite);
    }

    [Fact]
    public void WithoutAMapTheGridIsTheFirstGroundAndPositionsMapToNodes()
    {
        StartEditor();
        Assert.All(world.WorldNodes.Cast<WorldNode>(), n => Assert.Same(Assets.WorldSprites[0], n.BaseSprite));
        Assert.Equal(new Vector2(-11.5f, 6.5f), world.WorldNodes[0, 0].WorldPosition);

        // The expected nodes fit x = floor(pos.x + width / 2) and y = floor(height / 2 − pos.y):
        // on 24×14, (0.3, 0.3) gives floor(12.3) = 12 and floor(6.7) = 6; on 5×5, (2, 2) gives
        // floor(4.5) = 4 and floor(0.5) = 0.
        Assert.Equal(new Vector2Int(12, 6), world.WorldPosToNodePos(new Vector2(0.3f, 0.3f)));
        Assert.Equal(new Vector2Int(0, 13), world.WorldPosToNodePos(new Vector2(-11.9f, -6.9f)));
        world.Size = new Vector2Int(5, 5);
        Assert.Equal(new Vector2Int(2, 2), world.WorldPosToNodePos(new Vector2(0.4f, -0.4f)));
        Assert.Equal(new Vector2Int(4, 0), world.WorldPosToNodePos(new Vector2(2f, 2f)));
    }
}
