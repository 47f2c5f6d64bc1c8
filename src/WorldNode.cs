/*
 * Represents one grid cell: its fixed world and grid positions, a GameObject whose SpriteRenderer
 * shows the ground, and an optional entity prefab instance on top. The constructor creates the
 * GameObject and tags it with WorldNodeInfo. By default it also gets a BoxCollider2D on the
 * "GroundObject" layer, so the editor raycast can find it. SetBaseSprite and SetEntitySprite swap
 * the visuals, and SetEntitySprite also links up HarvestLogic for harvestable entities.
 * ConvertToSimple reduces the node to sprite Ids in WorldNodeSimple for saving and loading.
 */
using System;
using UnityEngine;

[Serializable]
public class WorldNode
{
    public readonly Vector2 WorldPosition;
    public readonly Vector2Int NodePosition;
    public WorldSprite BaseSprite { get; private set; }
    public readonly SpriteRenderer WorldObject;
    public EntitySprite EntitySprite { get; private set; }
    /// <summary>
    /// A cell with no entity, or with an entity marked Walkable, can be walked on.
    /// </summary>
    public bool IsWalkable => EntitySprite == null || EntitySprite.Walkable;

    public GameObject EntitySpriteObject { get; private set; }
    public HarvestLogic HarvestController { get; private set; }

    public WorldNode(Vector2 worldPosition, Vector2Int nodePosition, WorldSprite sprite, bool withCollider = true)
    {
        this.WorldPosition = worldPosition;
        this.NodePosition = nodePosition;
        
        if(WorldObject == null)
        {
            GameObject go = new GameObject();
            go.transform.position = worldPosition;
            go.transform.name = $"World Tile ({nodePosition.x}, {nodePosition.y})";

            this.WorldObject = go.AddComponent<SpriteRenderer>();
            // A sorting order of -10 draws the ground behind renderers left at the default order
            // 0.
            this.WorldObject.sortingOrder = -10;
            var info = go.AddComponent<WorldNodeInfo>();
            info.NodePosition = nodePosition;
            
            // This call must come after WorldObject is assigned, because SetBaseSprite writes to
            // that renderer.
            this.SetBaseSprite(sprite);

            if(withCollider)
            {
                go.AddComponent<BoxCollider2D>();
                go.layer = LayerMask.NameToLayer("GroundObject");
            }
        }
        else
        {
            this.SetBaseSprite(sprite);
        }
    }

    public void SetBaseSprite(WorldSprite sprite)
    {
        this.BaseSprite = sprite;
        if (sprite != null)
        {
            this.WorldObject.enabled = true;
            this.WorldObject.sprite = sprite.Image;
            this.WorldObject.transform.localScale = Vector3.one * sprite.Scale;
        }
        else
        {
            // A null sprite only hides the renderer; the GameObject and its collider stay, so the
            // tile can still be hit.
            this.WorldObject.enabled = false;
        }
    }

    public void SetEntitySprite(EntitySprite sprite, WorldTileController tileController)
    {
        this.EntitySprite = sprite;

        // Every call destroys the old entity object and clears HarvestController, even when the
        // sprite is unchanged, so a fresh instance is created each time.
        if(EntitySpriteObject != null)
        {
            UnityEngine.Object.Destroy(EntitySpriteObject);
        }
        HarvestController = null;
        if(this.EntitySprite != null)
        {
            EntitySpriteObject = UnityEngine.Object.Instantiate(sprite.Prefab);
            EntitySpriteObject.transform.parent = WorldObject.transform;
            // The entity is parented to the tile and moved 0.1 toward the camera on z. It is then
            // shifted randomly on y by (value - 0.5) * 0.1, which stays within ±0.05.
            EntitySpriteObject.transform.position = WorldObject.transform.position - Vector3.forward * 0.1f;
            EntitySpriteObject.transform.position += new Vector3(0, (UnityEngine.Random.value - 0.5f) * 0.1f, 0);

            if (this.EntitySprite.Harvestable)
            {
                // A harvestable prefab is expected to carry HarvestLogic, which is given this
                // node's position and the controller.
                this.HarvestController = EntitySpriteObject.GetComponent<HarvestLogic>();
                this.HarvestController.NodePosition = NodePosition;
                this.HarvestController.TileController = tileController;
            }
        }
    }

    public WorldNodeSimple ConvertToSimple()
    {
        // EntitySpriteId is null when the node has no entity.
        return new WorldNodeSimple()
        {
            NodePosition = this.NodePosition,
            BaseSpriteId = this.BaseSprite.Id,
            EntitySpriteId = this.EntitySprite?.Id
        };
    }
}

[Serializable]
public class WorldNodeSimple
{
    public Vector2Int NodePosition;
    public string BaseSpriteId;
    public string EntitySpriteId;
}

/// <summary>
/// Used in the Editor scene to identify the tile under the cursor
/// </summary>
public class WorldNodeInfo : MonoBehaviour
{
    public Vector2Int NodePosition;
}
