/*
 * Handles player input on top of MovementController: each frame it moves, then either highlights
 * the ground node under the mouse and harvests it on click, or, while a gun is held, moves a
 * crosshair to the mouse. E and R open the inventory and crafting windows; each closes the other
 * and shows the hotbar only while neither is open. SetSelectedItem switches what is held: weapons
 * become child item objects wired to the player's managers, and other non-material entities go to
 * BuildController.
 */
using UnityEngine;

public class PlayerController : MovementController
{
    public GameObject CursorPrefab;
    public GameObject CrosshairPrefab;
    public int Range = 2;
    public SpriteRenderer CursorInstance { get; private set; }
    public SpriteRenderer CrosshairInstance { get; private set; }

    public SoundEffectsManager SoundManager;
    public InventoryManager Inventory;
    public CraftingManager Crafting;
    public HotBarManager Hotbar;

    [HideInInspector]
    public ItemController ItemObject;
    /// <summary>
    /// (-1, -1) marks no targeted node.
    /// </summary>
    public Vector2Int CurrentNodePosition { get; private set; } = Vector2Int.one * -1;

    private BuildController _buildController;
    private LayerMask _layerMask;
    private bool CrossHairMode;
    private Camera _mainCamera;

    private void Start()
    {
        _mainCamera = Camera.main;
        _buildController = gameObject.GetComponent<BuildController>();
        _animator = gameObject.GetComponent<Animator>();

        CursorInstance = Instantiate(CursorPrefab).GetComponent<SpriteRenderer>();
        CrosshairInstance = Instantiate(CrosshairPrefab).GetComponent<SpriteRenderer>();
        // Sorting order -11 is the value used throughout for a cursor or crosshair that is not in
        // use, and 1 brings it forward.
        CrosshairInstance.sortingOrder = -11;

        _layerMask = LayerMask.GetMask("GroundObject");
    }

    private void Update()
    {
        MovementLogic();

        if(!CrossHairMode)
        {
            CursorLogic();
            HarvestLogic();
        }
        else
        {
            CrosshairLogic();
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            Inventory.ToggleInventory();
            // Opening one window closes the other, and the hotbar is shown only when the window
            // just toggled ends up closed.
            if (Crafting.IsEnabled) Crafting.ToggleCrafting();
            Hotbar.ToggleHotbar(!Inventory.IsEnabled);
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            Crafting.ToggleCrafting();
            if (Inventory.IsEnabled) Inventory.ToggleInventory();
            Hotbar.ToggleHotbar(!Crafting.IsEnabled);
        }
    }

    private void CrosshairLogic()
    {
        Vector2 mousePosition = _mainCamera.ScreenToWorldPoint(Input.mousePosition);
        CrosshairInstance.transform.position = mousePosition;
    }

    private void CursorLogic()
    {
        var mousePosition = _mainCamera.ScreenToWorldPoint(Input.mousePosition);
        // A zero direction makes the raycast a point test at the mouse, limited to the
        // GroundObject layer.
        var hit = Physics2D.Raycast(mousePosition, Vector2.zero, 1000000f, _layerMask);
        if (hit.collider != null) 
        {
            // Range is compared with the world distance between the node's centre and the player's
            // centre; a node that is farther away clears the target.
            if (Vector2.Distance(hit.collider.transform.position, transform.position) <= Range)
            {
                var worldInfo = hit.collider.gameObject.GetComponent<WorldNodeInfo>();
                // Work happens only when the hovered node changes, so the colour is not refreshed
                // while the mouse stays on one node.
                if (worldInfo.NodePosition != CurrentNodePosition)
                {
                    CursorInstance.sortingOrder = 1;
                    CursorInstance.transform.position = hit.collider.gameObject.transform.position;
                    CurrentNodePosition = worldInfo.NodePosition;
                    // && binds tighter than ||, so the node turns green if it can be harvested by
                    // hand, or if a held item exists and accepts the node.
                    if(ValidCursorPosition(worldInfo.NodePosition) || ItemObject != null && ItemObject.ValidCursorPosition(worldInfo.NodePosition))
                    {
                        CursorInstance.color = Color.green;

                    }
                    else
                    {
                        CursorInstance.color = Color.red;
                    }
                }
            }
            else
            {
                CurrentNodePosition = Vector2Int.one * -1;
                CursorInstance.sortingOrder = -11;
            }
        }
        else
        {
            CurrentNodePosition = Vector2Int.one * -1;
            CursorInstance.sortingOrder = -11;
        }
    }

    private void HarvestLogic()
    {
        // Any positive amount from HarvestItem adds exactly one of the entity's HarvestItemId, and
        // 0 adds nothing.
        if (Input.GetMouseButtonDown(0) && ValidCursorPosition(CurrentNodePosition))
        {
            var harvestItem = TileController.WorldNodes[CurrentNodePosition.x, CurrentNodePosition.y].EntitySprite.HarvestItemId;
            var amount = TileController.WorldNodes[CurrentNodePosition.x, CurrentNodePosition.y].HarvestController.HarvestItem();
            if (amount > 0)
            {
                Inventory.AddItem(harvestItem, 1 );
            }
        }
    }

    /// <summary>
    /// The sign checks come first, so the (-1, -1) marker is rejected before WorldNodes is indexed.
    /// Only nodes with a harvestable entity whose RequiredHarvestToolId is "-1" pass.
    /// </summary>
    private bool ValidCursorPosition(Vector2Int nodePosition)
    {
        return nodePosition.x >= 0
            && nodePosition.y >= 0
            && TileController.WorldNodes[nodePosition.x, nodePosition.y].EntitySprite != null
            && TileController.WorldNodes[nodePosition.x, nodePosition.y].EntitySprite.Harvestable
            && TileController.WorldNodes[nodePosition.x, nodePosition.y].EntitySprite.RequiredHarvestToolId == "-1";
    }

    public void SetSelectedItem(EntitySprite sprite)
    {
        // The previous selection is always cleared first: the held item is destroyed and the build
        // item is unset.
        if (ItemObject != null) Destroy(ItemObject.gameObject);
        _buildController.SetActiveItem(null);

        // Resetting the node makes CursorLogic recolour the cursor against the new item on the
        // next frame.
        CurrentNodePosition = Vector2Int.one * -1;
        CrossHairMode = false;
        CrosshairInstance.sortingOrder = -11;

        if(sprite != null)
        {
            // Weapons become a live child object, Material entities select nothing, and every
            // other section is handed to the build controller.
            if(sprite.CraftingSection == CraftSection.Weapon)
            {
                var gameObject = Instantiate(sprite.Prefab);
                // Assigning parent this way keeps the world position the prefab was instantiated
                // at.
                gameObject.transform.parent = transform;
                var itemController = gameObject.GetComponent<ItemController>();

                // Only guns switch to crosshair mode, in which Update skips the ground cursor and
                // harvesting.
                if(itemController is GunController)
                {
                    CrossHairMode = true;
                    CrosshairInstance.sortingOrder = 1;
                    CursorInstance.sortingOrder = -11;
                }

                // The held item receives the player's own references, so it shares the same tile
                // grid, sound manager and inventory.
                itemController.Anchor = transform;
                itemController.TileController = this.TileController;
                itemController.SoundManager = this.SoundManager;
                itemController.Inventory = this.Inventory;
                itemController.ItemId = sprite.Id;
                itemController.Player = this;
                ItemObject = itemController;
            }
            else if(sprite.CraftingSection != CraftSection.Material)
            {
                _buildController.SetActiveItem(sprite);
            }
        }
    }
}
