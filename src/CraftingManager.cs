/*
 * Drives the crafting window: at start it builds one clickable slot per craftable entity in the
 * Weapon and Turret sections, and clicking a slot shows that item with one row per recipe
 * ingredient. SetRecipeItemAmounts recolours the ingredient rows and gates the craft button from
 * inventory counts. CraftItem takes the ingredients out of the inventory and appends a progress
 * entry to a queue. Update advances only the front entry and moves the finished item into the
 * inventory before the next one starts. _currentCraftingItem and DisplayItems are filled together
 * by SetCraftingItem and emptied together by ClearCraftingItem.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CraftingManager : MonoBehaviour
{
    public WorldTileController TileController;
    public InventoryManager InventoryManager;

    public Button CraftButton;
    public Image CraftingDisplayImage;
    public Text CraftingDisplayText;
    public GameObject CraftingSlotPrefab;
    public GameObject RecipeDisplayPrefab;
    public GameObject QueuedItemPrefab;

    public GameObject WeaponsPanel;
    public GameObject TurretPanel;
    public GameObject RecipeDisplayPanel;
    public GameObject QueuedItemPanel;

    public Color NotEnoughItemsColor = Color.red;
    public Color EnoughItemsColor = Color.green;

    /// <summary>
    /// Slots per section, rebuilt by GetAllSectionRecipes; a section key that maps to a null list
    /// gets a new list instead of being iterated.
    /// </summary>
    public Dictionary<CraftSection, List<CraftingSlotObject>> SlotObjects = new Dictionary<CraftSection, List<CraftingSlotObject>>();
    public List<RecipeDisplay> DisplayItems = new List<RecipeDisplay>();

    /// <summary>
    /// Reads _canvas, so it can only be used after Start has run.
    /// </summary>
    public bool IsEnabled => _canvas.enabled;

    private Canvas _canvas;
    private Dictionary<CraftSection, GameObject> _associatedPanels = new Dictionary<CraftSection, GameObject>();
    private EntitySprite _currentCraftingItem;
    /// <summary>
    /// Crafting order; only index 0 gains time in Update.
    /// </summary>
    private List<QueuedItem> _queuedItems = new List<QueuedItem>();

    private void Start()
    {
        _canvas = gameObject.GetComponent<Canvas>();

        // Registers SetRecipeItemAmounts with InventoryManager so it can trigger a recount of the
        // selected recipe.
        InventoryManager.InventoryUpdatedEvent = SetRecipeItemAmounts;

        // Panels must be registered before the slots are built, because GetAllSectionRecipes
        // parents each slot under _associatedPanels[section], and any section missing here would
        // throw.
        _associatedPanels.Add(CraftSection.Weapon, WeaponsPanel);
        _associatedPanels.Add(CraftSection.Turret, TurretPanel);

        GetAllSectionRecipes(CraftSection.Weapon);
        GetAllSectionRecipes(CraftSection.Turret);

        // The slots are built while the canvas is enabled; this then hides the window, which also
        // runs ClearCraftingItem.
        if (IsEnabled) ToggleCrafting();
    }

    private void Update()
    {
        if (_queuedItems.Count > 0)
        {
            // Example: a CraftTime of 2 with 0.5 s elapsed gives a fill of 0.25, and the bar
            // reaches 1 on the frame the item completes.
            _queuedItems[0].CraftTime += Time.deltaTime;
            _queuedItems[0].FillImage.fillAmount = _queuedItems[0].CraftTime / _queuedItems[0].ItemInformation.CraftTime;
            if(_queuedItems[0].CraftTime >= _queuedItems[0].ItemInformation.CraftTime)
            {
                var success = InventoryManager.AddItem(_queuedItems[0].ItemInformation.Id, 1);
                // A return of 0 removes the entry. Any other value leaves it at the front with its
                // time still over the limit, so the add is retried and logged every frame until it
                // returns 0, and later entries wait.
                if(success == 0)
                {
                    Destroy(_queuedItems[0].gameObject);
                    _queuedItems.RemoveAt(0);
                }
                else
                {
                    Debug.Log("Inventory Full");
                }
            }
        }
    }

    public void ToggleCrafting()
    {
        _canvas.enabled = !_canvas.enabled;

        // Closing drops the selection and its ingredient rows, so reopening starts with nothing
        // selected.
        if(!_canvas.enabled)
        {
            ClearCraftingItem();
        }
    }

    /// <summary>
    /// Rebuilds one section's slots from scratch; the old slot objects are destroyed first, so
    /// calling it again does not duplicate buttons.
    /// </summary>
    private void GetAllSectionRecipes(CraftSection section)
    {
        if(SlotObjects.ContainsKey(section))
        {
            if(SlotObjects[section] != null)
            {
                foreach (var slot in SlotObjects[section])
                {
                    Destroy(slot.gameObject);
                }
                SlotObjects[section].Clear();
            }
            else
            {
                SlotObjects[section] = new List<CraftingSlotObject>();
            }
        }
        else
        {
            SlotObjects.Add(section, new List<CraftingSlotObject>());
        }

        var craftables = TileController.EntitySprites.Where(x => x.Craftable && x.CraftingSection == section);
        foreach (var sprite in craftables)
        {
            var slotObject = Instantiate(CraftingSlotPrefab);
            slotObject.transform.SetParent(_associatedPanels[section].transform, false);
            var slot = slotObject.GetComponent<CraftingSlotObject>();
            slot.PreviewImage.sprite = sprite.PreviewImage;
            slot.SpriteInformation = sprite;
            SlotObjects[section].Add(slot);
            // The lambda captures this iteration's slot and reads SpriteInformation at click time,
            // so each button selects its own entity.
            slot.GetComponent<Button>().onClick.AddListener(() => SetCraftingItem(slot.SpriteInformation));
        }
    }

    public void SetCraftingItem(EntitySprite sprite)
    {
        // Clearing first destroys the ingredient rows of any earlier selection and disables the
        // craft button until the counts are rechecked.
        ClearCraftingItem();

        CraftingDisplayImage.enabled = true;
        CraftingDisplayText.enabled = true;
        CraftingDisplayImage.sprite = sprite.PreviewImage;

        // The text comes from the prefab's EntityDisplayInformation when there is one; otherwise,
        // or when there is no prefab, the object's name is shown.
        if (sprite.Prefab != null)
        {
            var itemPrefab = sprite.Prefab.GetComponent<EntityDisplayInformation>();
            if (itemPrefab != null)
            {
                CraftingDisplayText.text = itemPrefab.GetDisplayInformation();
            }
            else
            {
                CraftingDisplayText.text = sprite.name;
            }
        }
        else
        {
            CraftingDisplayText.text = sprite.name;
        }

        foreach (var item in sprite.Recipe)
        {
            var correctSprite = TileController.EntitySprites.Where(x => x.Id == item.ItemId).FirstOrDefault();
            // An ingredient id with no matching entity aborts the whole selection: rows already
            // created are destroyed and nothing stays selected.
            if(correctSprite == null)
            {
                ClearCraftingItem();
                Debug.LogWarning("Encounter invalid SpriteId of " + item.ItemId);
                return;
            }
            var displayItem = Instantiate(RecipeDisplayPrefab);
            displayItem.transform.SetParent(RecipeDisplayPanel.transform, false);
            var displayItemObject = displayItem.GetComponent<RecipeDisplay>();
            displayItemObject.PreviewImage.sprite = correctSprite.PreviewImage;
            displayItemObject.NameText.text = correctSprite.Name;
            displayItemObject.RecipeItem = correctSprite;
            displayItemObject.AmountNeeded = item.ItemAmount;
            DisplayItems.Add(displayItemObject);
        }

        // This is set only after every ingredient has resolved, so a selected item has one row per
        // recipe entry.
        _currentCraftingItem = sprite;

        SetRecipeItemAmounts();
    }

    private void ClearCraftingItem()
    {
        _currentCraftingItem = null;
        CraftButton.interactable = false;
        CraftingDisplayImage.enabled = false;
        CraftingDisplayText.enabled = false;

        foreach(var item in DisplayItems)
        {
            Destroy(item.gameObject);
        }
        DisplayItems.Clear();
    }

    /// <summary>
    /// Enables the craft button when at least one row exists, then turns it off again if any row is
    /// short. Example: needing 3 of an item while holding 2 shows "2/3" in NotEnoughItemsColor and
    /// leaves the button off. For a recipe with no entries this method never enables it.
    /// </summary>
    public void SetRecipeItemAmounts()
    {
        if (_currentCraftingItem != null)
        {
            if(DisplayItems.Count > 0) CraftButton.interactable = true;

            foreach (var display in DisplayItems)
            {
                var count = InventoryManager.GetItemCount(display.RecipeItem.Id);
                display.AmountText.text = $"{count}/{display.AmountNeeded}";
                display.AmountText.color = count >= display.AmountNeeded ? EnoughItemsColor : NotEnoughItemsColor;
                if (count < display.AmountNeeded) CraftButton.interactable = false;
            }
        }
    }

    /// <summary>
    /// Counts are not rechecked here; any ingredient that TryRemoveItem cannot take throws an
    /// exception.
    /// </summary>
    public void CraftItem()
    {
        if(_currentCraftingItem != null)
        {
            foreach(var recipeItem in _currentCraftingItem.Recipe)
            {
                if(!InventoryManager.TryRemoveItem(recipeItem.ItemId, recipeItem.ItemAmount))
                {
                    throw new System.Exception("Somehow crafted with less items then we needed");
                }
            }

            // The new entry goes to the back of the queue, so it starts only after every earlier
            // entry has finished.
            var queuedItemObject = Instantiate(QueuedItemPrefab);
            queuedItemObject.transform.SetParent(QueuedItemPanel.transform, false);
            var queuedItem = queuedItemObject.GetComponent<QueuedItem>();
            queuedItem.ItemInformation = _currentCraftingItem;
            queuedItem.PreviewImage.sprite = _currentCraftingItem.PreviewImage;
            _queuedItems.Add(queuedItem);
        }
    }
}
