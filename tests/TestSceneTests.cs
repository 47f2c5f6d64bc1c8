/*
 * Checks the test scene: pressing Space adds wood to the first slot and shows its count, and the
 * walking enemy reaches its target over walkable tiles only.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class TestSceneTests
{
    [Fact]
    public void SpaceAddsTheItemAndTheSlotShowsItsCount()
    {
        Play.Start(5);
        Runner.Run("Space");
        // An empty frame releases Space, so the next one is a fresh press.
        Runner.Run("");
        Runner.Run("Space");
        var slot = Object.FindObjectsOfType<SlotObject>().First();
        Assert.Equal(2, slot.AttachedInventory.GetItemCount("10"));
        Assert.Equal(("Wood", "2"), (slot.PreviewImage.sprite.name, slot.StackText.text));
        Assert.Contains("\"2\" at", Runner.Show());
    }

    [Fact]
    public void TempEnemyWalksRoundTheTreeToItsTarget()
    {
        Play.Start(5);
        var walker = Play.Find<TempEnemy>();
        var world = Play.Find<WorldTileController>();
        var tiles = new System.Collections.Generic.List<Vector2Int>();
        for (int i = 0; i < 400 && Vector2.Distance(walker.transform.position, walker.Target.transform.position) > 0.05f; i++)
        {
            Runner.Run("");
            tiles.Add(world.WorldPosToNodePos(walker.transform.position));
        }
        Assert.Equal(world.WorldPosToNodePos(walker.Target.transform.position), tiles.Last());
        Assert.All(tiles, t => Assert.True(world.WorldNodes[t.x, t.y].IsWalkable));
        // A tile off row 7 shows the path bent away from a straight line along that row.
        Assert.Contains(tiles, t => t.y != 7);
    }
}
