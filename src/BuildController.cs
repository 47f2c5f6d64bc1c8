using UnityEngine;

public class BuildController : MonoBehaviour
{
    public WorldTileController WorldTile;
    public HotBarManager Hotbar;
    public float Range = 5;

    public bool Enabled { get; private set; } = false;

    /// <summary>
    /// (-1, -1) means no tile holds a preview sprite.
    /// </summary>
    private Vector2Int _savedNodePosition = Vector2Int.one * -1;

    private EntitySprite _activeSprite;

    private LayerMask _layerMask;

    void Start()
    {
        _layerMask = LayerMask.GetMask("GroundObject");
    }

    public void Update()
    {
        //Proceed if something on the hotbar has been selected
        if (Enabled)
        {
            // A zero-direction raycast only finds GroundObject colliders under the cursor point.
            RaycastHit2D hitInfo = Physics2D.Raycast(
                Camera.main.ScreenToWorldPoint(Input.mousePosition), 
                Vector2.zero, 
                1000000f, 
                _layerMask);

            bool validHit = hitInfo.collider != null;
            if (!validHit)
            {
                ResetSavedTile();
                return;
            }

            //Only place blocks within a certain range
            bool inRange = Vector2.Distance(hitInfo.collider.transform.position,
                transform.position) <= Range;

            if (inRange)
            {
                //Snapping the object to grid
                WorldNodeInfo nodeInfo = hitInfo.collider.gameObject.GetComponent<WorldNodeInfo>();
                // The preview moves only when the cursor enters a different tile, and the old
                // preview is cleared first.
                if (nodeInfo.NodePosition != _savedNodePosition)
                {
                    //Reset the last sprite we changed
                    ResetSavedTile();

                    // Only empty tiles get the preview, so existing sprites are never replaced by
                    // it.
                    if (WorldTile.WorldNodes[nodeInfo.NodePosition.x, nodeInfo.NodePosition.y].EntitySprite == null)
                    {
                        _savedNodePosition = nodeInfo.NodePosition;
                        WorldTile.WorldNodes[nodeInfo.NodePosition.x, nodeInfo.NodePosition.y].
                            SetEntitySprite(_activeSprite, WorldTile);
                    }
                }

                // The saved position means the preview sits on this tile. Releasing the left button
                // keeps it by forgetting the saved position, so ResetSavedTile no longer clears
                // it, and spends one hotbar item.
                if(nodeInfo.NodePosition == _savedNodePosition)
                {
                    if(Input.GetKeyUp(KeyCode.Mouse0))
                    {
                        _savedNodePosition = Vector2Int.one * -1;
                        Hotbar.RemoveActiveItem(1);
                    }
                }
            }
            else
            {
                ResetSavedTile();
            }
        }
    }

    private void ResetSavedTile()
    {
        if (_savedNodePosition.x >= 0 && _savedNodePosition.y >= 0)
        {
            WorldTile.WorldNodes[_savedNodePosition.x, _savedNodePosition.y].SetEntitySprite(null, null);

            _savedNodePosition = Vector2Int.one * -1;
        }
    }

    public void DisableBuilder()
    {
        ResetSavedTile();

        _savedNodePosition = Vector2Int.one * -1;
        Enabled = false;
        _activeSprite = null;
    }

    /// <summary>
    /// A null selection turns building off and clears any preview.
    /// </summary>
    public void SetActiveItem(EntitySprite sprite)
    {
        //No active item anymore
        if(sprite == null)
        {
            DisableBuilder();
            return;
        }

        Enabled = true;
        _activeSprite = sprite;
    }
}
