/*
 * Holds the preview and fill images, item and craft time for one queued craft entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class QueuedItem : MonoBehaviour
{
    public Image PreviewImage;
    public Image FillImage;

    [HideInInspector]
    public EntitySprite ItemInformation;
    [HideInInspector]
    public float CraftTime;
}
