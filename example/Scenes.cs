// The scenes, built in code as the engine's scene files would hold them, with only what the scripts' fields need.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        public static void Register()
        {
            Host.RegisterScene(0, MainMenu);
            Host.RegisterScene(1, Game);
            Host.RegisterScene(2, () => EndScreen("GAME OVER"));
            Host.RegisterScene(3, () => EndScreen("VICTORY"));
            Host.RegisterScene(4, MapEditor);
            Host.RegisterScene(5, TestScene);
        }

        static void MainMenu()
        {
            var camera = MainCamera(Vector3.zero);
            camera.gameObject.AddComponent<MainMenuCamera>();

            var canvas = NewCanvas("Menu Canvas");
            var menu = canvas.gameObject.AddComponent<MainMenu>();
            menu.MainPanel = Panel("Main Panel", canvas.transform, 0, 0, 600, 500);
            Label("SURVIVE THE WAVES", menu.MainPanel.transform, 0, 180);
            NewButton("Play", menu.MainPanel.transform, 0, 80, menu.PlayGame);
            NewButton("Tutorial", menu.MainPanel.transform, 0, 0, menu.ToggleInstructions);
            NewButton("Credits", menu.MainPanel.transform, 0, -80, menu.ToggleCredits);
            NewButton("Quit", menu.MainPanel.transform, 0, -160, menu.QuitGame);

            menu.TutorialPanel = Panel("Tutorial Panel", canvas.transform, 0, 0, 600, 500);
            Label("TUTORIAL", menu.TutorialPanel.transform, 0, 180);
            Label("WASD move, E inventory, R crafting, 1-0 hotbar, Mouse harvests, builds and shoots, Escape pauses", menu.TutorialPanel.transform, 0, 60);
            NewButton("Back", menu.TutorialPanel.transform, 0, -160, menu.ToggleInstructions);
            menu.TutorialPanel.SetActive(false);

            menu.CreditsPanel = Panel("Credits Panel", canvas.transform, 0, 0, 600, 500);
            Label("CREDITS", menu.CreditsPanel.transform, 0, 180);
            NewButton("Back", menu.CreditsPanel.transform, 0, -160, menu.ToggleCredits);
            menu.CreditsPanel.SetActive(false);

            var music = new GameObject("BGM Manager", typeof(AudioSource));
            music.AddComponent<BGMManager>().Songs = new[] { Assets.Clip("Song 1", 20), Assets.Clip("Song 2", 20) };
            new GameObject("EventSystem", typeof(EventSystem));
        }

        static void EndScreen(string title)
        {
            MainCamera(Vector3.zero);
            var canvas = NewCanvas(title);
            var gameOver = canvas.gameObject.AddComponent<GameOver>();
            Label(title, canvas.transform, 0, 100);
            NewButton("Menu", canvas.transform, 0, -50, gameOver.LoadMenu);
            new GameObject("EventSystem", typeof(EventSystem));
        }

        static Camera MainCamera(Vector3 position)
        {
            var go = new GameObject("Main Camera") { tag = "MainCamera" };
            go.transform.position = position;
            return go.AddComponent<Camera>();
        }

        static Canvas NewCanvas(string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.position = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0);
            ((RectTransform)go.transform).sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
            return go.AddComponent<Canvas>();
        }

        /// <summary>A UI object placed at (x, y) from its parent's centre.</summary>
        static GameObject Ui(string name, Transform parent, float x, float y, float width, float height)
        {
            var go = new GameObject(name, typeof(RectTransform));
            var rect = (RectTransform)go.transform;
            rect.sizeDelta = new Vector2(width, height);
            if (parent != null) rect.SetParent(parent, false);
            rect.anchoredPosition = new Vector2(x, y);
            return go;
        }

        static GameObject Panel(string name, Transform parent, float x, float y, float width, float height)
        {
            var go = Ui(name, parent, x, y, width, height);
            go.AddComponent<Image>().sprite = Assets.Sprite("Panel");
            return go;
        }

        static Text Label(string text, Transform parent, float x, float y, float width = 300, float height = 40)
        {
            var label = Ui("Text", parent, x, y, width, height).AddComponent<Text>();
            label.text = text;
            return label;
        }

        static Button NewButton(string label, Transform parent, float x, float y, Action onClick)
        {
            var go = Ui(label + " Button", parent, x, y, 200, 60);
            go.AddComponent<Image>().sprite = Assets.Sprite("Button");
            var button = go.AddComponent<Button>();
            Label(label, go.transform, 0, 0, 200, 60);
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }
    }
}
