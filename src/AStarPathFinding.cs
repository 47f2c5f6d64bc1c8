/*
 * Runs A* on a WorldNode grid with eight-way moves costing 10 straight and 14 diagonal, and uses
 * GridDistance as the estimate to the goal. Open and Closed are plain lists searched linearly, and
 * each reached cell records its predecessor in FromNode. On reaching the goal, ReverseNodeTree
 * sets ToNode links forward and returns the start node for callers to walk; null means Open
 * emptied before the goal was reached.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

public static class AStarPathFinding
{
    public static async Task<AstarNode> CalculatePathAsync(WorldNode[,] nodes, Vector2Int start, Vector2Int end)
    {
        // Task.FromResult receives an already computed path, so the search runs on the calling
        // thread and the returned task is already complete.
        return await Task.FromResult(CalculatePath(nodes, start, end));
    }

    public static AstarNode CalculatePath(WorldNode[,] nodes, Vector2Int start, Vector2Int end)
    {
        AstarNode[,] aStarNodes = new AstarNode[nodes.GetLength(0), nodes.GetLength(1)];

        var Open = new List<AstarNode>();
        var Closed = new List<AstarNode>();

        aStarNodes[start.x, start.y] = new AstarNode(nodes[start.x, start.y]);
        aStarNodes[start.x, start.y].G = 0;
        // Only this start estimate uses straight-line distance times 10, e.g. (0,0) to (3,4) gives
        // 50; it cannot change the expansion order because the start is the only Open entry on the
        // first pass.
        aStarNodes[start.x, start.y].H = Vector2Int.Distance(start, end) * 10;
        aStarNodes[start.x, start.y].F = aStarNodes[start.x, start.y].H;

        Open.Add(aStarNodes[start.x, start.y]);

        while (Open.Any())
        {
            AstarNode currentNode = Open.Where(x => x.F == Open.Min(y => y.F)).First();

            Open.Remove(currentNode);
            Closed.Add(currentNode);

            if (currentNode.NodePosition == end)
            {
                //End has been reached, reconstruct the path
                return ReverseNodeTree(currentNode);
            }

            // Directions run clockwise from 0 = up: odd values are diagonals, e.g. 1 adds (1,1)
            // and 6 adds (-1,0).
            for (int direction = 0; direction < 8; direction++)
            {
                Vector2Int newPos = currentNode.NodePosition;

                //Setting the correct next grid direction to check
                if (direction == 7 || direction == 0 || direction == 1)
                {
                    newPos.y += 1;
                }

                if (direction == 1 || direction == 2 || direction == 3)
                {
                    newPos.x += 1;
                }

                if (direction == 3 || direction == 4 || direction == 5)
                {
                    newPos.y -= 1;
                }

                if (direction == 5 || direction == 6 || direction == 7)
                {
                    newPos.x -= 1;
                }

                bool inBounds = newPos.x >= 0 && newPos.y >= 0 && newPos.x < nodes.GetLength(0) && newPos.y < nodes.GetLength(1);
                if (inBounds)
                {
                    // Odd directions are diagonals and cost 14, roughly 10 times the square root
                    // of 2.
                    float gAmount = currentNode.G + (direction % 2 == 1 ? 14 : 10);
                    float hAmount = GridDistance(newPos, end);

                    float fAmount = gAmount + hAmount;

                    // Cells already in Closed are not revisited, and an unwalkable goal never
                    // enters Open, so the search then returns null.
                    if (nodes[newPos.x, newPos.y].IsWalkable && !Closed.Any(x => x.NodePosition == newPos))
                    {
                        bool found = false;
                        foreach (AstarNode node in Open)
                        {
                            if (newPos == node.NodePosition)
                            {
                                found = true;
                                // H depends only on position, so a lower F here means a shorter
                                // route through currentNode.
                                if (fAmount < node.F)
                                {
                                    node.G = gAmount;
                                    node.H = hAmount;
                                    node.F = fAmount;
                                    node.FromNode = currentNode;
                                }
                                break;
                            }
                        }

                        if (!found)
                        {
                            aStarNodes[newPos.x, newPos.y] = new AstarNode(nodes[newPos.x, newPos.y]);
                            aStarNodes[newPos.x, newPos.y].G = gAmount;
                            aStarNodes[newPos.x, newPos.y].H = hAmount;
                            aStarNodes[newPos.x, newPos.y].F = fAmount;

                            aStarNodes[newPos.x, newPos.y].FromNode = currentNode;

                            Open.Add(aStarNodes[newPos.x, newPos.y]);
                        }
                    }
                }
            }
        }

        return null;
    }

    private static AstarNode ReverseNodeTree(AstarNode node)
    {
        // Walks back from the goal, setting each predecessor's ToNode, until it reaches the start,
        // whose FromNode is null.
        while(node.FromNode != null)
        {
            node.FromNode.ToNode = node;
            node = node.FromNode;
        }

        return node;
    }

    public static float GridDistance(Vector2Int a,  Vector2Int b)
    {
        Vector2Int delta = b - a;
        delta = new Vector2Int(Mathf.Abs(delta.x), Mathf.Abs(delta.y));

        // Diagonal steps cover the smaller axis and straight steps the rest, e.g. a delta of (3,1)
        // costs 14*1 + 10*2 = 34.
        if (delta.x >= delta.y)
        { 
            return 14 * delta.y + 10 * (delta.x - delta.y); 
        }
        else
        { 
            return 14 * delta.x + 10 * (delta.y - delta.x); 
        }
    }
}
