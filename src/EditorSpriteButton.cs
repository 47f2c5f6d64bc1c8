using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Object used by the Editor to saved some information of a Sprite object
/// </summary>
public class EditorSpriteButton : MonoBehaviour
{
    /// <summary>
    /// Id of the sprite this button selects; "-1" marks the clear-entity button.
    /// </summary>
    public string ItemId;
    public Image ImageRenderer;
    public Button Button;
}
