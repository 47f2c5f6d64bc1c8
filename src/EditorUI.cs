/*
 * Fills the editor palette. GroundPanel gets one button per ground sprite. EntityPanel gets a
 * cancel button, then one button per entity sprite that is placeable and not craftable. Each
 * button keeps its sprite Id. A click looks the sprite up by that Id and hands it to the
 * EditorCamera as the brush, setting the other kind of brush to null.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Handles the logic for the Editor scene
/// </summary>
public class EditorUI : MonoBehaviour
{
    public WorldTileController WorldTile;
    public Sprite CancelSprite;
    public RectTransform GroundPanel;
    public RectTransform EntityPanel;
    public GameObject SpriteButtonPrefab;
    public EditorCamera Camera;

    public void Start()
    {
        GetWorldSprites();
        GetEntitySprites();
    }

    public void GetWorldSprites()
    {
        foreach (WorldSprite sprite in WorldTile.WorldSprites)
        {
            GameObject go = Instantiate(SpriteButtonPrefab);
            go.transform.parent = GroundPanel.transform;
            var spriteButton = go.GetComponent<EditorSpriteButton>();
            spriteButton.ImageRenderer.sprite = sprite.Image;
            spriteButton.ItemId = sprite.Id;
            // The lambda captures spriteButton, a new local on each pass, so every button reports
            // its own Id.
            spriteButton.Button.onClick.AddListener(() => { SetSelectedGroundTile(spriteButton.ItemId); });
        }
    }
    public void GetEntitySprites()
    {
        // The null entry becomes the cancel button with Id "-1".
        CreateEntitySpriteButton(null);
        foreach (EntitySprite sprite in WorldTile.EntitySprites.Where(x => x.Placable && !x.Craftable))
        {
            CreateEntitySpriteButton(sprite);
        }
    }

    private void CreateEntitySpriteButton(EntitySprite sprite)
    {
        GameObject go = Instantiate(SpriteButtonPrefab);
        go.transform.parent = EntityPanel.transform;
        var spriteButton = go.GetComponent<EditorSpriteButton>();
        if (sprite != null)
        {
            spriteButton.ImageRenderer.sprite = sprite.PreviewImage;
            spriteButton.ItemId = sprite.Id;
        }
        else
        {
            spriteButton.ImageRenderer.sprite = CancelSprite;
            spriteButton.ItemId = "-1";
        }

        spriteButton.Button.onClick.AddListener(() => { SetSelectedEntityTile(spriteButton.ItemId); });
    }

    public void SetSelectedGroundTile(string itemId)
    {
        // FirstOrDefault yields null for an unknown Id, which SetSprite treats as entity mode.
        Camera.SetSprite(WorldTile.WorldSprites.Where(x => x.Id == itemId).FirstOrDefault());
        Camera.SetEntitySprite(null);
    }
    public void SetSelectedEntityTile(string itemId)
    {
        if (itemId == "-1")
        {
            Camera.SetEntitySprite(null);
        }
        else
        {
            Camera.SetEntitySprite(WorldTile.EntitySprites.Where(x => x.Id == itemId).FirstOrDefault());
        }
        // Clearing the ground brush last leaves the camera in entity mode even after the cancel
        // button. A null entity brush then removes entities from the tiles it paints.
        Camera.SetSprite(null);
    }
}
