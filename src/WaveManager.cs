/*
 * Runs enemy waves on the tile map. While no enemies are alive, a timer counts toward the next
 * wave; its size comes from WaveEnemyCounts and its spawns land inside the map but outside the
 * camera view. While enemies are alive, it recomputes A* paths for those that request it and drops
 * destroyed ones. Each wave raises the speed and health of later waves, and clearing the last
 * listed wave loads scene 3.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(WorldTileController))]
public class WaveManager : MonoBehaviour
{
    public GameObject Player;
    public GameObject EnemyPrefab;
    public Text WaveDisplayText;

    Camera _mainCamera;
    WorldTileController _tileController;
    Vector2 _worldPosBottomLeft;
    Vector2 _worldPosTopRight;
    int _waveCount = 0;

    public int[] WaveEnemyCounts = new int[] { 2, 3, 5, 8, 13, 21, 34 };
    public Vector2 WaveTimeRange = new Vector2(30, 90);

    public float SpeedIncreasePerWave = 0.1f;
    public float HealthIncreasePerWave = 0.2f;

    /// <summary>
    /// The first wave waits 120 seconds. Later gaps are drawn at random from WaveTimeRange.
    /// </summary>
    float _waveTime = 120f;
    float _savedSpawnTime;
    float _textLength = 5;
    float _textTime = 0;
    float _healthMultiplier = 1;
    float _speedMultiplier = 1;



    List<BaseEnemyController> _enemies = new List<BaseEnemyController>();

    public void Awake()
    {
        _mainCamera = Camera.main;
        _tileController = gameObject.GetComponent<WorldTileController>();
    }

    void Update()
    {
        // The map corners are read on the first Update, with zero standing for "not yet set".
        if (_worldPosBottomLeft == Vector2.zero)
        {
            // Node [0, Size.y-1] serves as the low corner and [Size.x-1, 0] as the high corner, so
            // node row 0 lies at the top of the map.
            _worldPosBottomLeft = _tileController.WorldNodes[0, _tileController.Size.y - 1].WorldPosition;
            _worldPosTopRight = _tileController.WorldNodes[_tileController.Size.x - 1, 0].WorldPosition;
        }
        if (WaveDisplayText != null && WaveDisplayText.enabled)
        {
            _textTime += Time.deltaTime;
            if (_textTime > _textLength)
            {
                _textTime = 0;
                WaveDisplayText.enabled = false;
            }
        }
        if (_enemies.Count == 0)
        {
            _savedSpawnTime += Time.deltaTime;
            // The wave timer only advances while no enemies remain.
            if (_savedSpawnTime > _waveTime)
            {
                _savedSpawnTime -= _waveTime;
                SpawnWave();
            }
        }
        else
        {
            // Enemies needing a new path are collected first, with their target node saved. Each
            // path then runs from the enemy's current node to that saved node.
            List<int> recalculate = new List<int>();
            for (int i = 0; i < _enemies.Count; i++)
            {
                if (_enemies[i] != null && _enemies[i].CheckIfAstarRecalculation())
                {
                    _enemies[i].SavedTargetPosition = _tileController.WorldPosToNodePos(_enemies[i].Target.transform.position);
                    recalculate.Add(i);
                }
            }
            foreach (int index in recalculate)
            {
                _enemies[index].NodePath = AStarPathFinding
                    .CalculatePath(
                        _tileController.WorldNodes,
                        _tileController.WorldPosToNodePos(_enemies[index].transform.position),
                        _enemies[index].SavedTargetPosition
                    );
            }
            // Only the front entry is checked each frame. Destroyed enemies are therefore dropped
            // one per frame, and only once they reach the front of the list.
            if (_enemies[0] == null)
            {
                _enemies.RemoveAt(0);
            }
            // _waveCount rises after each spawn, so this holds only once the final wave has both
            // spawned and been cleared.
            if (_enemies.Count == 0 && _waveCount >= WaveEnemyCounts.Length)
            {
                SceneManager.LoadScene(3);
            }
        }
    }

    public void SpawnWave()
    {
        _waveTime = Random.Range(WaveTimeRange.x, WaveTimeRange.y);
        // The screen corners give the visible world rectangle that spawns must avoid.
        Vector2 min = _mainCamera.ScreenToWorldPoint(new Vector2(0, 0));
        Vector2 max = _mainCamera.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
        Vector2 mid = (min + max) * 0.5f;

        WaveDisplayText.enabled = true;
        // With the default counts the first wave shows "WAVE 1-7". Update hides the text again
        // after _textLength seconds.
        WaveDisplayText.text = string.Format("WAVE {0}-{1}", _waveCount + 1, WaveEnemyCounts.Length);

        for (int i = 0; i < WaveEnemyCounts[_waveCount]; i++)
        {
            Vector2 spawnPosition = mid;
            // Each axis is re-rolled until it falls outside the visible span on that axis, so
            // spawns land diagonally off screen. The map must extend past the view on both axes
            // for these loops to end.
            do
            {
                spawnPosition.x = Random.Range(_worldPosBottomLeft.x, _worldPosTopRight.x);
            } while (spawnPosition.x < max.x && spawnPosition.x > min.x);
            do
            {
                spawnPosition.y = Random.Range(_worldPosBottomLeft.y, _worldPosTopRight.y);
            } while (spawnPosition.y < max.y && spawnPosition.y > min.y);

            GameObject enemy = Instantiate(EnemyPrefab);
            enemy.transform.position = spawnPosition;
            BaseEnemyController controller = enemy.GetComponent<BaseEnemyController>();
            controller.TileController = _tileController;
            controller.Target = Player;
            // The multipliers compound after each wave spawns, so wave 1 uses 1. With a 0.1
            // increase, wave 3 uses 1.21 for speed.
            controller.speed *= _speedMultiplier;
            controller.Health *= _healthMultiplier;
            _enemies.Add(controller);
        }

        _speedMultiplier *= 1 + SpeedIncreasePerWave;
        _healthMultiplier *= 1 + HealthIncreasePerWave;
        _waveCount++;
    }
}
