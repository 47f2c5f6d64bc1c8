/*
 * Exercises combat in the game scene: helpers spawn a standing enemy from the enemy prefab aimed
 * at the player, build a turret by putting an item into hotbar slot 0 and clicking a tile, and
 * look up a playing sound by the effect's name. Each test starts a new GameScene, feeds Runner.Run
 * scripts of screen points, keys and "*N" counts, and then checks positions, health, sprites,
 * sounds and scene loads. The last two tests call the A* path finder directly and reach the
 * turret's private aiming method through reflection.
 */
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

public class CombatTests
{
    /// <summary>An enemy from the game's prefab, standing (no path) where it is put.</summary>
    static BaseEnemyController Enemy(GameScene game, float x, float y)
    {
        // TileController and Target are set here by hand, since no wave is involved, so the enemy
        // has a world to path on and the player to attack.
        var enemy = Object.Instantiate(Assets.Enemy).GetComponent<BaseEnemyController>();
        enemy.transform.position = new Vector3(x, y, 0);
        enemy.TileController = game.World;
        enemy.Target = game.Player.gameObject;
        return enemy;
    }

    /// <summary>Builds a turret from the hotbar on a tile, as the player does.</summary>
    static GameObject Place(GameScene game, string id, int x, int y)
    {
        game.HotbarItems.AddItemToSlot(id, 1, 0);
        Play.Click(game.At(x, y));
        // Returns the tile's entity object rather than the hotbar item, so tests read the turret's
        // sprite, animator and controller from it.
        return game.Node(x, y).EntitySpriteObject;
    }

    /// <summary>
    /// Matches on the prefix of the enum name, so clip names that carry a suffix still count; null
    /// means no such sound is present.
    /// </summary>
    static string Sound(SoundEffectAction action) =>
        Object.FindObjectsOfType<AudioSource>().LastOrDefault(s => s.clip.name.StartsWith(action.ToString()))?.clip.name;

    [Fact]
    public void ThePistolAimsAtTheCursorAndFiresBulletsThatExpire()
    {
        var game = new GameScene();
        // Fixing the camera at the origin makes WorldToScreenPoint below map world (2.5, -0.5) to
        // the same screen point in every run.
        Camera.main.transform.position = new Vector3(0, 0, -10);
        // Item "32" is the one the hotbar test shows equipping a GunController.
        game.HotbarItems.AddItemToSlot("32", 1, 0);
        var aim = GameScene.At(Camera.main.WorldToScreenPoint(new Vector3(2.5f, -0.5f)));
        Runner.Run(aim + " *20");
        var gun = game.Player.ItemObject;
        // The crosshair must sit exactly on the aimed point, and the gun at (0, -0.5), the same y
        // as the aim, so the bullet is expected to travel along x only.
        Assert.True(game.Player.CrosshairInstance.transform.position == new Vector3(2.5f, -0.5f));
        Assert.True(gun.transform.position == new Vector3(0, -0.5f));
        Assert.Equal(-90, gun.transform.eulerAngles.z, 3);

        Runner.Run(aim + " Mouse0");
        Runner.Run(aim);
        var bullet = Play.Find<BulletController>();
        Assert.NotNull(Sound(SoundEffectAction.Pistol));
        Runner.Run(aim + " *5");
        // Five steps after the shot the bullet must lie between x 1.9 and 2.4 on y -0.5, and 25
        // steps later it must be gone, so bullets have a finite life.
        Assert.InRange(bullet.transform.position.x, 1.9f, 2.4f);
        Assert.Equal(-0.5f, bullet.transform.position.y, 3);
        Runner.Run(aim + " *25");
        // Compared with == null because Unity's overloaded equality is true for a destroyed
        // object, which Assert.Null would not detect.
        Assert.True(bullet == null);
    }

    [Fact]
    public void WavesComeOutOfViewAnnouncedAndStronger()
    {
        var game = new GameScene();
        // No enemy is expected after 7150 steps and two after 60 more, so the first wave arrives
        // between those counts.
        Runner.Run("*7150");
        Assert.Empty(Object.FindObjectsOfType<BaseEnemyController>());
        Runner.Run("*60");
        var enemies = Object.FindObjectsOfType<BaseEnemyController>();
        Assert.Equal(2, enemies.Length);
        var text = Play.Find<WaveManager>().WaveDisplayText;
        Assert.Equal("WAVE 1-7", text.text);
        // The wave text is shown when the wave arrives and hidden again within 300 steps.
        Assert.True(text.enabled);
        Runner.Run("*300");
        Assert.False(text.enabled);

        // A fresh scene with SpawnWave called directly skips the wait; one empty step runs before
        // positions are read.
        game = new GameScene();
        var waves = Play.Find<WaveManager>();
        waves.SpawnWave();
        Runner.Run("");
        foreach (var enemy in Object.FindObjectsOfType<BaseEnemyController>())
        {
            // Every spawned enemy must lie beyond |x| 8.8 and |y| 5, the region this test treats
            // as outside the view.
            Assert.True(Mathf.Abs(enemy.transform.position.x) > 8.8f && Mathf.Abs(enemy.transform.position.y) > 5);
            Assert.Equal((1f, 25f), (enemy.speed, enemy.Health));
        }
        waves.SpawnWave();
        // Skip(2) sets two enemies aside as the first wave, leaving the second wave's three, which
        // gain 5 health (25 to 30) and 0.1 speed (1 to 1.1).
        var second = Object.FindObjectsOfType<BaseEnemyController>().Skip(2).ToArray();
        Assert.Equal(3, second.Length);
        Assert.All(second, e => Assert.Equal(30f, e.Health, 3));
        Assert.All(second, e => Assert.Equal(1.1f, e.speed, 3));
    }

    [Fact]
    public void EnemiesWalkTheirPathToThePlayerAndRepathWhenItMovesFar()
    {
        var game = new GameScene();
        Runner.Run("W *200");
        Runner.Run("A *200");
        var waves = Play.Find<WaveManager>();
        // A one-entry count array makes SpawnWave produce a single enemy, so Play.Find returns
        // that enemy.
        waves.WaveEnemyCounts = new[] { 1 };
        waves.SpawnWave();
        Runner.Run("*2");
        var enemy = Play.Find<BaseEnemyController>();
        var playerNode = game.World.WorldPosToNodePos(game.Player.transform.position);
        Assert.Equal(playerNode, enemy.SavedTargetPosition);
        var nodes = new System.Collections.Generic.List<AstarNode>();
        // NodePath is a linked list through ToNode; it must end on the player's node and cross
        // only walkable tiles.
        for (var node = enemy.NodePath; node != null; node = node.ToNode) nodes.Add(node);
        Assert.Equal(playerNode, nodes.Last().NodePosition);
        Assert.All(nodes, n => Assert.True(game.Node(n.NodePosition.x, n.NodePosition.y).IsWalkable));
        float before = Vector2.Distance(enemy.transform.position, game.Player.transform.position);
        Runner.Run("*120");
        // The enemy must close at least one unit of distance within 120 steps.
        Assert.True(Vector2.Distance(enemy.transform.position, game.Player.transform.position) < before - 1);

        // After the player walks far to the right, the saved target must follow its new node,
        // which shows that the enemy repathed.
        Runner.Run("D *400");
        Assert.Equal(game.World.WorldPosToNodePos(game.Player.transform.position), enemy.SavedTargetPosition);
    }

    [Fact]
    public void EnemiesHitOncePerAttackSpeedAndNoHealthIsGameOver()
    {
        var game = new GameScene();
        var health = game.Player.GetComponent<HealthController>();
        Enemy(game, 0.5f, -0.5f);
        Runner.Run("*90");
        Assert.Equal(30, health.Health);
        // Health 30 with a bar of 0.6 fits a maximum of 50 (30 / 50 = 0.6) after 90 steps next to
        // the enemy.
        Assert.Equal(0.6f, health.HealthBar.fillAmount, 3);
        Runner.Run("*200");
        // 200 more steps drain the rest, and losing all health loads scene 2.
        Assert.Contains("Scene 2 loaded", Play.Output);
    }

    [Fact]
    public void TheBulletTurretAimsShootsAndKillsTheNearestEnemy()
    {
        var game = new GameScene();
        var turret = Place(game, "40", 12, 7);
        var far = Enemy(game, 0.5f, 3.5f);
        var near = Enemy(game, 3.5f, -0.5f);
        Runner.Run("1000,700");
        while (Play.Find<BulletController>() == null && Time.time < 2) Runner.Run("");
        // Once the loop above sees a bullet, or stops at Time.time 2 so that a silent turret
        // cannot hang the test, the turret faces the near enemy with the flipped side sprite, the
        // 0° sector of the table in the last test.
        var sprite = turret.GetComponentInChildren<SpriteRenderer>();
        Assert.Equal(("Turret Side", true), (sprite.sprite.name, sprite.flipX));
        Assert.NotNull(Sound(SoundEffectAction.Turret));
        Runner.Run("*30");
        // One hit takes the near enemy from 25 to 20, the far one is untouched, and the bullet is
        // gone within 30 steps.
        Assert.Equal(20, near.Health);
        Assert.Equal(25, far.Health);
        Assert.Empty(Object.FindObjectsOfType<BulletController>());
        Runner.Run("*240");
        // The enemies die in turn, nearest first, and the sprite keeps the sector it last turned
        // to, the one for the far enemy.
        Assert.True(near == null);
        Runner.Run("*300");
        Assert.True(far == null);
        Assert.Equal(("Turret North", true), (sprite.sprite.name, sprite.flipX));
        Runner.Run("*120");
        Assert.Empty(Object.FindObjectsOfType<BulletController>());
    }

    [Fact]
    public void TheMissileTurretFiresHomingMissilesThatExpireWithoutTarget()
    {
        var game = new GameScene();
        var turret = Place(game, "41", 12, 7);
        var enemy = Enemy(game, 2.5f, 1.5f);
        Runner.Run("1000,700");
        while (Play.Find<MissileController>() == null && Time.time < 2) Runner.Run("");
        // The wait loop above is capped by Time.time like the bullet one; the missile must target
        // the enemy's GameObject, and the turret's Animator must receive the Fire trigger.
        var missile = Play.Find<MissileController>();
        Assert.Same(enemy.gameObject, missile.Target);
        Assert.NotNull(Sound(SoundEffectAction.Missile));
        Assert.Contains("Fire", turret.GetComponent<Animator>().Triggers);
        Runner.Run("*30");
        // Within 30 steps the hit destroys both the enemy and the missile.
        Assert.True(enemy == null);
        Assert.True(missile == null);

        // The second wait is capped at Time.time 4 because the clock keeps running from the first
        // part.
        var gone = Enemy(game, 3.5f, -0.5f);
        while (Play.Find<MissileController>() == null && Time.time < 4) Runner.Run("");
        missile = Play.Find<MissileController>();
        // With its target destroyed, the missile survives 39 more steps and is gone after 2 more,
        // so it expires 40 to 41 steps after losing its target.
        Object.Destroy(gone.gameObject);
        Runner.Run("*39");
        Assert.False(missile == null);
        Runner.Run("*2");
        Assert.True(missile == null);
    }

    [Fact]
    public void TheLastEnemyOfTheLastWaveDeadIsVictory()
    {
        var game = new GameScene();
        Place(game, "41", 12, 7);
        var waves = Play.Find<WaveManager>();
        waves.WaveEnemyCounts = new[] { 1 };
        waves.SpawnWave();
        // The enemy is moved next to the turret, and the test expects it to die within 100 steps.
        Play.Find<BaseEnemyController>().transform.position = new Vector3(3.5f, 1.5f);
        Runner.Run("1000,700 *100");
        // Killing the only enemy of the only wave loads scene 3.
        Assert.Contains("Scene 3 loaded", Play.Output);
    }

    [Fact]
    public async System.Threading.Tasks.Task PathsGoRoundWallsAndFailWhenWalledOff()
    {
        var game = new GameScene();
        var tree = Assets.EntitySprites.First(e => e.Name == "Tree");
        // A hand-built 6×6 grid with world positions (x, -y), all on the first ground sprite and
        // independent of the scene's map.
        var nodes = new WorldNode[6, 6];
        for (int x = 0; x < 6; x++)
            for (int y = 0; y < 6; y++)
                nodes[x, y] = new WorldNode(new Vector2(x, -y), new Vector2Int(x, y), Assets.WorldSprites[0]);
        // Trees fill column 3 from row 0 to row 4, leaving (3, 5) as the only gap, so a path from
        // (1, 2) to (5, 2) must pass through it.
        for (int y = 0; y < 5; y++) nodes[3, y].SetEntitySprite(tree, game.World);

        var path = AStarPathFinding.CalculatePath(nodes, new Vector2Int(1, 2), new Vector2Int(5, 2));
        var steps = new System.Collections.Generic.List<Vector2Int>();
        for (var node = path; node != null; node = node.ToNode) steps.Add(node.NodePosition);
        Assert.Equal(new Vector2Int(1, 2), steps[0]);
        Assert.Equal(new Vector2Int(5, 2), steps.Last());
        Assert.Contains(new Vector2Int(3, 5), steps);
        // Each consecutive pair is at most 14 apart by GridDistance, one diagonal step, so the
        // path never jumps a tile.
        Assert.All(steps.Zip(steps.Skip(1)), p => Assert.True(AStarPathFinding.GridDistance(p.First, p.Second) <= 14));
        // The async version must return the same node sequence.
        var again = await AStarPathFinding.CalculatePathAsync(nodes, new Vector2Int(1, 2), new Vector2Int(5, 2));
        for (int i = 0; i < steps.Count; i++, again = again.ToNode) Assert.Equal(steps[i], again.NodePosition);

        // A start equal to the goal yields a single node with no successor.
        var same = AStarPathFinding.CalculatePath(nodes, new Vector2Int(2, 2), new Vector2Int(2, 2));
        Assert.Equal((new Vector2Int(2, 2), null), (same.NodePosition, same.ToNode));
        // Vector2Int.zero is on the same side of the wall as (1, 2), so a path exists.
        Assert.NotNull(AStarPathFinding.CalculatePath(nodes, new Vector2Int(1, 2), Vector2Int.zero));
        nodes[3, 5].SetEntitySprite(tree, game.World);
        // Closing (3, 5) walls the goal off, and the result is null.
        Assert.Null(AStarPathFinding.CalculatePath(nodes, new Vector2Int(1, 2), new Vector2Int(5, 2)));

        // The expected distances fit 10 per straight step and 14 per diagonal: (1,1)→(1,4) is 3
        // straight = 30, (3,3)→(1,1) is 2 diagonal = 28, and (0,0)→(5,2) is 2 diagonal + 3
        // straight = 58.
        Assert.Equal(30, AStarPathFinding.GridDistance(new Vector2Int(1, 1), new Vector2Int(1, 4)));
        Assert.Equal(28, AStarPathFinding.GridDistance(new Vector2Int(3, 3), new Vector2Int(1, 1)));
        Assert.Equal(58, AStarPathFinding.GridDistance(Vector2Int.zero, new Vector2Int(5, 2)));
    }

    [Fact]
    public void TheTurretTurnsToEightSectors()
    {
        var game = new GameScene();
        var turret = Place(game, "40", 12, 7).GetComponent<TurretController>();
        Runner.Run("");
        // PointToTarget is private, so the test reaches it through reflection and calls it with a
        // GameObject target.
        var point = typeof(TurretController).GetMethod("PointToTarget", BindingFlags.NonPublic | BindingFlags.Instance);
        var sprite = turret.GetComponentInChildren<SpriteRenderer>();
        var target = new GameObject("Target");
        // Each pair of angles sits 0.1° on either side of a sector edge at ±22.5°, ±67.5°, ±112.5°
        // or ±157.5°; flipX is true from -67.5° to 112.5° and false elsewhere.
        var expected = new[]
        {
            (-157.4f, "South Side", false), (-112.6f, "South Side", false), (-112.4f, "South", false), (-67.6f, "South", false),
            (-67.4f, "South Side", true), (-22.6f, "South Side", true), (-22.4f, "Side", true), (22.4f, "Side", true),
            (22.6f, "North Side", true), (67.4f, "North Side", true), (67.6f, "North", true), (112.4f, "North", true),
            (112.6f, "North Side", false), (157.4f, "North Side", false), (157.6f, "Side", false), (-157.6f, "Side", false),
        };
        foreach (var (angle, name, flip) in expected)
        {
            float radians = angle * Mathf.Deg2Rad;
            // Puts the target one unit from the turret in the direction of the angle.
            target.transform.position = turret.transform.position + new Vector3((float)System.Math.Cos(radians), (float)System.Math.Sin(radians));
            point.Invoke(turret, new object[] { target });
            Assert.Equal(("Turret " + name, flip), (sprite.sprite.name, sprite.flipX));
        }
    }
}
