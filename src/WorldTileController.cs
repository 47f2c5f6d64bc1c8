/*
 * Builds the Size.x by Size.y grid of WorldNodes at Start, centred on the origin, with x growing
 * right and y growing down from the top row. If the world file exists in StreamingAssets, each
 * line is parsed as a WorldNodeSimple and its sprites are found by Id. Otherwise every node gets
 * the first ground sprite. WorldPosToNodePos turns a world point back into grid indices.
 */
using System.Linq;
using UnityEngine;

public class WorldTileController : MonoBehaviour
{
    public Vector2Int Size = new Vector2Int(32, 32);
    public string FileName = "WorldInfo.json";
    public WorldSprite[] WorldSprites;
    public EntitySprite[] EntitySprites;
    public WorldNode[,] WorldNodes;

    private float _scale;

    void Start()
    {
        WorldNodes = new WorldNode[Size.x, Size.y];
        // Centre of node (0,0): for Size 32 it is (-15.5, 15.5), so node (x,y) sits at (-15.5 + x,
        // 15.5 - y).
        Vector2 middleTopPos = new Vector2(-Size.x * 0.5f + 0.5f, Size.y * 0.5f - 0.5f);
        if (System.IO.File.Exists(Application.dataPath + $"/StreamingAssets/{FileName}"))
        {
            string[] data = System.IO.File.ReadAllLines(Application.dataPath + $"/StreamingAssets/{FileName}");
            foreach (var row in data)
            {
                // Each line fills only the node at its stored NodePosition; cells that no line
                // names stay null.
                var info = JsonUtility.FromJson<WorldNodeSimple>(row);
                var worldSprite = WorldSprites.Where(x => x.Id == info.BaseSpriteId).FirstOrDefault();
                WorldNodes[info.NodePosition.x, info.NodePosition.y] = new WorldNode(new Vector2(middleTopPos.x + info.NodePosition.x, middleTopPos.y - info.NodePosition.y), info.NodePosition, worldSprite);

                WorldNodes[info.NodePosition.x, info.NodePosition.y].WorldObject.transform.parent = this.transform;
                // A blank entity Id means no entity; an Id with no match gives null, which also
                // leaves the cell empty.
                if(!string.IsNullOrWhiteSpace(info.EntitySpriteId))
                {
                    var entitySprite = EntitySprites.Where(x => x.Id == info.EntitySpriteId).FirstOrDefault();
                    WorldNodes[info.NodePosition.x, info.NodePosition.y].SetEntitySprite(entitySprite, this);
                }
            }
        }
        else
        {
            for (int y = 0; y < Size.y; y++)
            {
                for (int x = 0; x < Size.x; x++)
                {
                    WorldNodes[x, y] = new WorldNode(new Vector2(middleTopPos.x + x, middleTopPos.y - y), new Vector2Int(x, y), WorldSprites[0]);
                    WorldNodes[x, y].WorldObject.transform.parent = this.transform;
                }
            }
        }
    }

    /// <summary>
    /// Even example, Size 32: world (0.3, 15.2) gives x = 0 + 16 = 16 and y = 31 - (15 + 16) = 0,
    /// the top row. Odd example, Size 5: world x -2.3 gives floor(-1.8) + 2 = 0. Results outside
    /// the grid are not clamped.
    /// </summary>
    public Vector2Int WorldPosToNodePos(Vector2 WorldPosition)
    {
        Vector2Int nodePos = Vector2Int.zero;

        if(Size.x % 2 == 0)
        {
            nodePos.x = (int)(Mathf.FloorToInt(WorldPosition.x) + Size.x * 0.5f);
        }
        else
        {
            nodePos.x = Mathf.FloorToInt(WorldPosition.x + 0.5f) + Mathf.FloorToInt(Size.x * 0.5f);
        }

        if (Size.y % 2 == 0)
        {
            nodePos.y = Size.y - 1 - (int)(Mathf.FloorToInt(WorldPosition.y) + Size.y * 0.5f);
        }
        else
        {
            nodePos.y = (Size.y - 1) - (Mathf.FloorToInt(WorldPosition.y + 0.5f) + Mathf.FloorToInt(Size.y * 0.5f));
        }

        return nodePos;
    }
}
