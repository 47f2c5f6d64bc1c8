/*
 * Moves toward Target along an A* path over the tile grid, easing toward each node in turn, and
 * plans a new path to the target's current position once the last node is reached.
 */
using UnityEngine;

public class TempEnemy : MonoBehaviour
{
    public float speed = 1;
    public GameObject Target;
    public WorldTileController TileController;
    public bool PrintDebug;
    private AstarNode NodePath;


    void FixedUpdate()
    {
        if(NodePath == null && TileController.WorldNodes != null && Target != null)
        {
            // A path is planned only when none is held, so the target's movement is ignored until
            // the current path runs out.
            NodePath = AStarPathFinding.CalculatePath(TileController.WorldNodes, TileController.WorldPosToNodePos(this.transform.position), TileController.WorldPosToNodePos(Target.transform.position));
        }

        if(PrintDebug)
        {
            var pos = TileController.WorldPosToNodePos(this.transform.position);
            Debug.Log($"{Time.time}: {string.Format("({0}, {1})", pos.x, pos.y)}");
        }

        if(NodePath != null)
        {
            var newPos = new Vector3(TileController.WorldNodes[NodePath.NodePosition.x, NodePath.NodePosition.y].WorldPosition.x, TileController.WorldNodes[NodePath.NodePosition.x, NodePath.NodePosition.y].WorldPosition.y, this.transform.position.z);
            // Moves a fixed fraction of the remaining distance each step: a speed of 1 with a 0.02
            // s step covers 2%, so the enemy slows as it nears each node.
            this.transform.position = Vector3.Lerp(this.transform.position, newPos, Time.fixedDeltaTime * speed);

            // Within 0.05 units the next node is taken; the null ToNode at the end of the path
            // causes a new path to be planned.
            if(Vector2.Distance(this.transform.position, TileController.WorldNodes[NodePath.NodePosition.x, NodePath.NodePosition.y].WorldPosition) < 0.05f)
            {
                NodePath = NodePath.ToNode;
            }
        }
    }
}
