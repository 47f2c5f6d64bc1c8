/*
 * Holds a crafting slot's preview image and the entity it selects.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftingSlotObject : MonoBehaviour
{
    public Image PreviewImage;
    public EntitySprite SpriteInformation;
}
