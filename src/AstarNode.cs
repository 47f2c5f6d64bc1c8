/*
 * Path cell holding grid position, walkability, A* costs, and FromNode/ToNode links forming the
 * route.
 */
using UnityEngine;

public class AstarNode
{
    public Vector2Int NodePosition;

    public float H;
    public float G;
    public float F;
    
    public AstarNode FromNode;
    public AstarNode ToNode;

    public bool Walkable;

    public AstarNode()
    {

    }

    public AstarNode(WorldNode node)
    {
        NodePosition = node.NodePosition;
        Walkable = node.IsWalkable;
    }
}
