// The game's assets: blank placeholder art and silent clips named after what they stand for, the data
// assets and the prefabs. Made once and shared by every scene.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Assets
    {
        static readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

        public static Sprite Sprite(string name)
        {
            if (!_sprites.TryGetValue(name, out var sprite)) _sprites[name] = sprite = new Sprite { name = name };
            return sprite;
        }

        public static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

        public static readonly Vector2Int WorldSize = new Vector2Int(24, 14);
        public static WorldSprite[] WorldSprites { get; private set; }
        public static EntitySprite[] EntitySprites { get; private set; }
        public static SoundEffect[] SoundEffects { get; private set; }
        public static GameObject Cursor, Crosshair, Bullet, Missile, Enemy;
        public static GameObject InventorySlot, CraftingSlot, RecipeLine, QueuedItem, EditorButton;

        /// <summary>Makes the assets the first time a scene needs them.</summary>
        public static void Load()
        {
            if (WorldSprites != null) return;
            WorldSprites = new[] { Ground("0", "Grass"), Ground("1", "Dirt") };
            SoundEffects = System.Enum.GetValues<SoundEffectAction>().Where(a => a != SoundEffectAction.None).Select(action =>
            {
                var effect = ScriptableObject.CreateInstance<SoundEffect>();
                effect.Action = action;
                effect.AudioClips = new[] { Clip($"{action} 1", 0.5f), Clip($"{action} 2", 0.5f) };
                return effect;
            }).ToArray();

            Cursor = Prefab(SpriteObject("Cursor", "Cursor"));
            Crosshair = Prefab(SpriteObject("Crosshair", "Crosshair"));
            Bullet = Projectile<BulletController>("Bullet");
            Missile = Projectile<MissileController>("Missile");
            Missile.AddComponent<Animator>();
            Enemy = SpriteObject("Enemy", "Enemy");
            Enemy.tag = "Enemy";
            Enemy.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
            Enemy.AddComponent<Rigidbody2D>();
            Enemy.AddComponent<Animator>();
            Enemy.AddComponent<BaseEnemyController>().AttackRange = 1.5f;
            Prefab(Enemy);

            var gun = SpriteObject("Pistol", "Pistol");
            gun.AddComponent<GunController>().BulletPrefab = Bullet;
            gun.AddComponent<WeaponDisplayInfromation>();

            var turret = new GameObject("Turret");
            var turretSprite = SpriteObject("Turret Sprite", "Turret Side");
            turretSprite.AddComponent<Animator>();
            turretSprite.transform.parent = turret.transform;
            turret.AddComponent<CircleCollider2D>().isTrigger = true;
            var turretController = turret.AddComponent<TurretController>();
            turretController.NorthSprite = Sprite("Turret North");
            turretController.NorthSideSprite = Sprite("Turret North Side");
            turretController.SideSprite = Sprite("Turret Side");
            turretController.SouthSideSprite = Sprite("Turret South Side");
            turretController.SouthSprite = Sprite("Turret South");
            turretController.BulletObject = Bullet;
            turret.AddComponent<EntityDisplayInformation>().DisplayText = "Bullet Turret\nShoots the nearest enemy";

            var missileTurret = SpriteObject("Missile Turret", "Missile Turret");
            missileTurret.AddComponent<Animator>();
            missileTurret.AddComponent<CircleCollider2D>().isTrigger = true;
            missileTurret.AddComponent<MissileTurretController>().MissileObject = Missile;

            EntitySprites = new[]
            {
                Material("10", "Wood"), Material("11", "Stone"), Material("12", "Fiber"),
                Harvestable("20", "Bush", "12", "-1", true, false),
                Harvestable("21", "Tree", "10", "30", false, true),
                Harvestable("22", "Rock", "11", "31", false, false),
                Entity("30", "Axe", CraftSection.Weapon, Tool("Axe", SoundEffectAction.ChopTree), 2, ("12", 3)),
                Entity("31", "Pickaxe", CraftSection.Weapon, Tool("Pickaxe", SoundEffectAction.MineOre), 3, ("10", 1), ("12", 2)),
                Entity("32", "Pistol", CraftSection.Weapon, Prefab(gun), 4, ("10", 2), ("11", 3)),
                Entity("40", "Turret", CraftSection.Turret, Prefab(turret), 5, ("10", 3), ("11", 3)),
                Entity("41", "Missile Turret", CraftSection.Turret, Prefab(missileTurret), 6, ("10", 2), ("11", 5)),
            };
            foreach (var turretItem in EntitySprites.Where(e => e.CraftingSection == CraftSection.Turret))
            {
                turretItem.Placable = true;
                turretItem.Walkable = false;
                turretItem.StackSize = 5;
            }

            InventorySlot = UiPrefab("Inventory Slot", "Slot", 60);
            InventorySlot.tag = "InventorySlot";
            var slot = InventorySlot.AddComponent<SlotObject>();
            slot.PreviewImage = Child<Image>(InventorySlot, "Preview", 0, 0, 50);
            slot.StackText = Child<Text>(InventorySlot, "Stack", 15, -15, 30);

            CraftingSlot = UiPrefab("Crafting Slot", "Slot", 60);
            CraftingSlot.AddComponent<Button>();
            CraftingSlot.AddComponent<CraftingSlotObject>().PreviewImage = Child<Image>(CraftingSlot, "Preview", 0, 0, 50);

            RecipeLine = UiPrefab("Recipe Line", null, 60);
            var line = RecipeLine.AddComponent<RecipeDisplay>();
            line.PreviewImage = Child<Image>(RecipeLine, "Preview", -100, 0, 50);
            line.NameText = Child<Text>(RecipeLine, "Name", 0, 0, 120);
            line.AmountText = Child<Text>(RecipeLine, "Amount", 100, 0, 60);

            QueuedItem = UiPrefab("Queued Item", "Slot", 60);
            var queued = QueuedItem.AddComponent<QueuedItem>();
            queued.PreviewImage = Child<Image>(QueuedItem, "Preview", 0, 0, 50);
            queued.FillImage = Child<Image>(QueuedItem, "Fill", 0, -25, 60);
            queued.FillImage.sprite = Sprite("Progress");
            queued.FillImage.fillAmount = 0;

            EditorButton = UiPrefab("Editor Sprite Button", "Button", 60);
            var editorButton = EditorButton.AddComponent<EditorSpriteButton>();
            editorButton.Button = EditorButton.AddComponent<Button>();
            editorButton.ImageRenderer = Child<Image>(EditorButton, "Sprite", 0, 0, 50);
        }

        static WorldSprite Ground(string id, string name)
        {
            var sprite = ScriptableObject.CreateInstance<WorldSprite>();
            sprite.name = name;
            sprite.Id = id;
            sprite.Image = Sprite(name);
            sprite.GroundObject = true;
            return sprite;
        }

        static EntitySprite Material(string id, string name)
        {
            var item = Entity(id, name, CraftSection.Material, null, 0);
            item.StackSize = 20;
            return item;
        }

        static EntitySprite Entity(string id, string name, CraftSection section, GameObject prefab, float craftTime, params (string id, int amount)[] recipe)
        {
            var item = ScriptableObject.CreateInstance<EntitySprite>();
            item.name = item.Name = name;
            item.Id = id;
            item.PreviewImage = Sprite(name);
            item.CraftingSection = section;
            item.Prefab = prefab;
            item.Craftable = recipe.Length > 0;
            item.CraftTime = craftTime;
            item.Recipe = recipe.Select(r => new RecipeItem { ItemId = r.id, ItemAmount = r.amount }).ToArray();
            return item;
        }

        /// <summary>A map entity that drops a material: by hand when the tool is "-1".</summary>
        static EntitySprite Harvestable(string id, string name, string drop, string tool, bool walkable, bool destroyOnEmpty)
        {
            var go = SpriteObject(name, name);
            var harvest = go.AddComponent<HarvestLogic>();
            harvest.amount = 4;
            harvest.RestoreTime = 5;
            harvest.DestroyOnEmpty = destroyOnEmpty;
            harvest.ImageRenderer = go.GetComponent<SpriteRenderer>();
            harvest.DepletionImages = new[] { Sprite(name + " Empty"), Sprite(name + " Low"), Sprite(name + " Half"), Sprite(name) };
            var item = Entity(id, name, CraftSection.None, Prefab(go), 0);
            item.Placable = item.Harvestable = true;
            item.Walkable = walkable;
            item.HarvestItemId = drop;
            item.RequiredHarvestToolId = tool;
            return item;
        }

        static GameObject Tool(string name, SoundEffectAction sound)
        {
            var go = SpriteObject(name, name);
            go.AddComponent<HarvestItemController>().SoundAction = sound;
            return Prefab(go);
        }

        static GameObject Projectile<T>(string name) where T : BulletController
        {
            var go = SpriteObject(name, name);
            go.tag = "WeaponBullet";
            var collider = go.AddComponent<BoxCollider2D>();
            collider.size = new Vector2(0.2f, 0.2f);
            collider.isTrigger = true;
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<T>();
            return Prefab(go);
        }

        static GameObject SpriteObject(string name, string sprite)
        {
            var go = new GameObject(name);
            go.AddComponent<SpriteRenderer>().sprite = Sprite(sprite);
            return go;
        }

        static GameObject UiPrefab(string name, string background, float size)
        {
            var go = new GameObject(name, typeof(RectTransform));
            ((RectTransform)go.transform).sizeDelta = new Vector2(size, size);
            if (background != null) go.AddComponent<Image>().sprite = Sprite(background);
            return Prefab(go);
        }

        static T Child<T>(GameObject parent, string name, float x, float y, float size) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            ((RectTransform)go.transform).sizeDelta = new Vector2(size, size / 2);
            go.transform.position = new Vector3(x, y, 0);
            go.transform.parent = parent.transform;
            Host.MakePrefab(go);
            return go.AddComponent<T>();
        }

        static GameObject Prefab(GameObject go)
        {
            Host.MakePrefab(go);
            return go;
        }
    }
}
