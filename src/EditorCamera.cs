/*
 * Moves the editor camera with WASD and previews the selected brush on the tile under the mouse
 * each physics step. A left click commits the preview. A raycast on the "GroundObject" layer finds
 * the tile's WorldNodeInfo. The node's current base and entity sprites are saved, then the current
 * ground or entity brush is painted, depending on the mode. When the cursor moves to another tile,
 * leaves the ground or is over the side panel, ResetSavedTile restores the saved sprites.
 * ExportWorldInfo writes the grid as one JSON line per node.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditorCamera : MonoBehaviour
{
    public float Speed;
    public float ShiftMultiplier = 2f;
    public WorldTileController WorldTile;
    public RectTransform SidePanel;
    public string FileName = "WorldInfo.json";

    private Camera _camera;

    private WorldSprite _currentWorldSprite;
    private EntitySprite _currentEntitySprite;
    private bool _groundEditMode = true;
    /// <summary>
    /// (-1, -1) means no tile is being previewed; ResetSavedTile only acts when both components are
    /// zero or more.
    /// </summary>
    private Vector2Int _savedNodePosition = Vector2Int.one * -1;
    private WorldSprite _savedWorldSprite;
    private EntitySprite _savedEntitySprite;

    private LayerMask _layerMask;

    void Start()
    {
        _layerMask = LayerMask.GetMask("GroundObject");

        // Starts with the first ground sprite as the brush, which turns on ground mode;
        // WorldSprites must have at least one entry.
        SetSprite(WorldTile.WorldSprites[0]);
        _camera = this.gameObject.GetComponent<Camera>();
    }

    private void FixedUpdate()
    {
        float speed = Speed;

        Vector3 directionalCoords = Vector3.zero;
        if (Input.GetKey(KeyCode.W))
        {
            directionalCoords += Vector3.up;
        }
        if (Input.GetKey(KeyCode.S))
        {
            directionalCoords -= Vector3.up;
        }
        if (Input.GetKey(KeyCode.D))
        {
            directionalCoords += Vector3.right;
        }
        if (Input.GetKey(KeyCode.A))
        {
            directionalCoords -= Vector3.right;
        }
        // Normalizing keeps diagonal moves as fast as straight ones; with no keys held the zero
        // vector stays zero.
        directionalCoords.Normalize();
        if(Input.GetKey(KeyCode.LeftShift))
        {
            speed *= ShiftMultiplier;
        }
        // Lerp from p to p + d*speed at t = deltaTime gives p + d*speed*deltaTime; e.g. speed 10
        // and a 0.02 step move 0.2 units.
        transform.position = Vector3.Lerp(transform.position, transform.position + directionalCoords * speed, Time.deltaTime);

        if(!RectTransformUtility.RectangleContainsScreenPoint(SidePanel, Input.mousePosition))
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 1000000f, _layerMask);
            if (hit.collider != null)
            {
                Debug.Log(hit.collider.name);
                var nodeInfo = hit.collider.gameObject.GetComponent<WorldNodeInfo>();
                // The preview is swapped only when the cursor reaches a different node, so staying
                // on one tile does not repaint or re-instantiate it every step.
                if (nodeInfo.NodePosition != _savedNodePosition)
                {
                    ResetSavedTile();
                    _savedNodePosition = nodeInfo.NodePosition;
                    // Keeps the node's sprites so the preview can be undone.
                    _savedWorldSprite = WorldTile.WorldNodes[nodeInfo.NodePosition.x, nodeInfo.NodePosition.y].BaseSprite;
                    _savedEntitySprite = WorldTile.WorldNodes[nodeInfo.NodePosition.x, nodeInfo.NodePosition.y].EntitySprite;

                    if (_groundEditMode)
                    {
                        WorldTile.WorldNodes[nodeInfo.NodePosition.x, nodeInfo.NodePosition.y].SetBaseSprite(_currentWorldSprite);
                    }
                    else
                    {
                        WorldTile.WorldNodes[nodeInfo.NodePosition.x, nodeInfo.NodePosition.y].SetEntitySprite(_currentEntitySprite, WorldTile);
                    }
                }

                // Forgetting the saved position stops the next ResetSavedTile from undoing this
                // node, so the painted sprite stays.
                if(Input.GetKey(KeyCode.Mouse0))
                {
                    _savedNodePosition = Vector2Int.one * -1;
                }
            }
            else
            {
                ResetSavedTile();
            }
        }
        else
        {
            ResetSavedTile();
        }
    }

    /// <summary>
    /// Puts back the saved base and entity sprites on the previewed node and clears the saved
    /// position. Restoring the entity goes through SetEntitySprite, so the entity object is
    /// replaced by a new instance.
    /// </summary>
    private void ResetSavedTile()
    {
        if (_savedNodePosition.x >= 0 && _savedNodePosition.y >= 0)
        {
            WorldTile.WorldNodes[_savedNodePosition.x, _savedNodePosition.y].SetBaseSprite(_savedWorldSprite);
            WorldTile.WorldNodes[_savedNodePosition.x, _savedNodePosition.y].SetEntitySprite(_savedEntitySprite, WorldTile);
            
            _savedNodePosition = Vector2Int.one * -1;
        }
    }

    public void SetSprite(WorldSprite sprite)
    {
        _currentWorldSprite = sprite;
        // A non-null ground brush selects ground mode and null selects entity mode;
        // SetEntitySprite does the reverse.
        _groundEditMode = sprite != null;
    }

    public void SetEntitySprite(EntitySprite sprite)
    {
        _currentEntitySprite = sprite;
        _groundEditMode = sprite == null;
    }

    public void ExportWorldInfo()
    {
        var data = new List<string>();
        for (int y = 0; y < WorldTile.Size.y; y++)
        {
            for (int x = 0; x < WorldTile.Size.x; x++)
            {
                data.Add(JsonUtility.ToJson(WorldTile.WorldNodes[x, y].ConvertToSimple()));
            }
        }
        // Rows are written y by y, x by x, as one JSON object per line: the format
        // WorldTileController.Start reads back line by line.
        System.IO.File.WriteAllLines(Application.dataPath + $"/StreamingAssets/{FileName}", data);
    }
}
