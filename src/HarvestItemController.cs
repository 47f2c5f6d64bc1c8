using UnityEngine;

public class HarvestItemController : ItemController
{
    public float SFXSpeed = 1f;

    public SoundEffectAction SoundAction;

    public float MineSpeed = 1f;
    private float _savedTime;
    private float _sfxTime;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        RotationLogic();
        HarvestLogic();
    }

    private void HarvestLogic()
    {
        //Start timer
        if (Input.GetMouseButton(0) && ValidCursorPosition(Player.CurrentNodePosition))
        {
            _savedTime += Time.deltaTime;
            if (_savedTime >= MineSpeed)
            {
                //Get the item string before it gets removed
                string itemString = TileController.WorldNodes[Player.CurrentNodePosition.x, Player.CurrentNodePosition.y]
                    .EntitySprite.HarvestItemId;

                //Remove the harvestable item from the WorldNode along with the item drop
                if(TileController.WorldNodes[Player.CurrentNodePosition.x, Player.CurrentNodePosition.y].HarvestController.HarvestItem() > 0)
                {
                    _savedTime = 0;

                    Inventory.AddItem(itemString, 1);
                }
            }

            //SFX delay
            _sfxTime += Time.deltaTime;
            // The sound repeats every SFXSpeed seconds while mining, separate from the harvest
            // timer.
            if(_sfxTime >= SFXSpeed)
            {
                SoundManager.PlaySoundEffect(SoundAction);
                _sfxTime = 0;
            }
        }
    }

    public override bool ValidCursorPosition(Vector2Int nodePosition)
    {
        // Valid only on a tile with a harvestable sprite whose required tool id equals this item's
        // id.
        return nodePosition.x >= 0 && nodePosition.y >= 0 &&
            TileController.WorldNodes[nodePosition.x, nodePosition.y].EntitySprite != null &&
            TileController.WorldNodes[nodePosition.x, nodePosition.y].EntitySprite.Harvestable &&
            TileController.WorldNodes[nodePosition.x, nodePosition.y].EntitySprite.RequiredHarvestToolId == ItemId;
    }
}
