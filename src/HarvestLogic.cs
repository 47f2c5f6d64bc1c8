/*
 * Resource node that gives out one unit per HarvestItem call and returns 1, or returns 0 once
 * empty. With DestroyOnEmpty set, taking the last unit clears the node's entity through
 * TileController. Otherwise FixedUpdate restores one unit every RestoreTime seconds, up to the
 * amount it started with. The sprite follows the remaining fraction through DepletionImages.
 */
using UnityEngine;

public class HarvestLogic : MonoBehaviour
{
    public int amount;
    public float RestoreTime = 10;
    public bool DestroyOnEmpty;
    [HideInInspector]
    public WorldTileController TileController;
    [HideInInspector]
    public Vector2Int NodePosition;

    private int _fullAmount;
    private float _savedRestoreTime = 0;

    public SpriteRenderer ImageRenderer;
    public Sprite[] DepletionImages;

    void Start()
    {
        // The inspector amount becomes the cap that both restoration and image selection scale
        // against.
        _fullAmount = amount;
    }

    public int HarvestItem()
    {
        if (amount > 0)
        {
            amount--;
            if (DestroyOnEmpty && amount == 0)
            {
                TileController.WorldNodes[NodePosition.x, NodePosition.y].SetEntitySprite(null, TileController);
            }
            else
            {
                CalculateDepletionImages();
            }
            return 1;
        }
        return 0;
    }

    private void CalculateDepletionImages()
    {
        if (DepletionImages != null && DepletionImages.Length > 1)
        {
            if (amount == 0)
            {
                ImageRenderer.sprite = DepletionImages[0];
            }
            else if (amount == _fullAmount)
            {
                ImageRenderer.sprite = DepletionImages[DepletionImages.Length - 1];
            }
            else
            {
                // Index 0 is kept for empty and the last index for full. With 4 images and full
                // 10, amount 5 gives floor(1.5)=1, so index 2. Amount 1 gives floor(0.3)=0, so
                // index 1. Amount 9 gives floor(2.7)=2, so index 3, the same image as full.
                int diff = Mathf.FloorToInt((float)amount / _fullAmount * (DepletionImages.Length - 1));
                ImageRenderer.sprite = DepletionImages[diff + 1];
            }
        }
    }

    void FixedUpdate()
    {
        if (!DestroyOnEmpty && amount < _fullAmount)
        {
            _savedRestoreTime += Time.fixedDeltaTime;
            if (_savedRestoreTime >= RestoreTime)
            {
                amount++;
                // Subtracting rather than zeroing keeps the overshoot, so restore timing doesn't
                // drift.
                _savedRestoreTime -= RestoreTime;
                CalculateDepletionImages();
            }
        }
    }
}
