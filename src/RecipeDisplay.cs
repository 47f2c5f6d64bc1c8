/*
 * Holds one recipe ingredient's image, name text, amount text and required count.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecipeDisplay : MonoBehaviour
{
    public Image PreviewImage;
    public Text NameText;
    public Text AmountText;
    public int AmountNeeded;
    public EntitySprite RecipeItem;
}
