// The map editor scene (4).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        static WorldTileController World()
        {
            Assets.Load();
            var go = new GameObject("Tile Controller") { tag = "TileController" };
            var world = go.AddComponent<WorldTileController>();
            world.Size = Assets.WorldSize;
            world.WorldSprites = Assets.WorldSprites;
            world.EntitySprites = Assets.EntitySprites;
            return world;
        }

        static void MapEditor()
        {
            var world = World();
            var editorCamera = MainCamera(Vector3.zero).gameObject.AddComponent<EditorCamera>();
            editorCamera.Speed = 5;
            editorCamera.WorldTile = world;

            var canvas = NewCanvas("Editor Canvas");
            var side = Panel("Side Panel", canvas.transform, 540, 0, 200, 720);
            editorCamera.SidePanel = (RectTransform)side.transform;
            var editor = canvas.gameObject.AddComponent<EditorUI>();
            editor.WorldTile = world;
            editor.Camera = editorCamera;
            editor.CancelSprite = Assets.Sprite("Cancel");
            editor.SpriteButtonPrefab = Assets.EditorButton;
            editor.GroundPanel = Grid("Ground Panel", side.transform, 0, 250, 180, 180, 2);
            editor.EntityPanel = Grid("Entity Panel", side.transform, 0, 0, 180, 260, 2);
            NewButton("Export", side.transform, 0, -300, editorCamera.ExportWorldInfo);
            new GameObject("EventSystem", typeof(EventSystem));
        }

        static RectTransform Grid(string name, Transform parent, float x, float y, float width, float height, int columns)
        {
            var grid = Ui(name, parent, x, y, width, height).AddComponent<GridLayoutGroup>();
            grid.cellSize = new Vector2(60, 60);
            grid.spacing = new Vector2(10, 10);
            grid.constraintCount = columns;
            return (RectTransform)grid.transform;
        }
    }
}
