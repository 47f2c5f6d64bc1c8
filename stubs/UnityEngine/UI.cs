// Stand-in for the game engine's UI: canvases, images, texts, buttons, grid layout and the event system.
// Screen-space overlay only: a UI object's position is in screen pixels.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;

        /// <summary>Lays out every grid's children now.</summary>
        public static void ForceUpdateCanvases()
        {
            foreach (var grid in Host.Components.OfType<GridLayoutGroup>().ToList()) grid.Layout();
        }

        /// <summary>Whether the nearest canvas above a UI object is enabled and the object is active.</summary>
        internal static bool Shows(Component c)
        {
            if (!c.Alive || !c.gameObject.activeInHierarchy) return false;
            for (var t = c.transform; t is not null; t = t.parent)
                if (t.GetComponent<Canvas>() is Canvas canvas) return canvas.enabled;
            return false;
        }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => rect.Contains(screenPoint);

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> _listeners = new List<Action>();
            public void AddListener(Action call) => _listeners.Add(call);
            public void Invoke() { foreach (var call in _listeners.ToList()) call(); }
        }
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public int constraintCount = 1;

        /// <summary>Places the active children in rows of constraintCount from the panel's top left.</summary>
        internal void Layout()
        {
            var panel = (RectTransform)transform;
            var children = transform.children.Where(c => c.Alive && c.gameObject.activeSelf).ToList();
            for (int i = 0; i < children.Count; i++)
            {
                int column = i % constraintCount, row = i / constraintCount;
                children[i].position = new Vector3(
                    panel.position.x - panel.sizeDelta.x / 2 + column * (cellSize.x + spacing.x) + cellSize.x / 2,
                    panel.position.y + panel.sizeDelta.y / 2 - row * (cellSize.y + spacing.y) - cellSize.y / 2, 0);
                if (children[i] is RectTransform rect) rect.sizeDelta = cellSize;
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    /// <summary>Finds the UI under a point, and clicks a button when Mouse0 goes down and up over it.</summary>
    public class EventSystem : MonoBehaviour
    {
        Button _pressed;

        public static EventSystem current => Host.Components.OfType<EventSystem>().FirstOrDefault(e => e.Alive && e.enabled);

        /// <summary>Every shown Image and Text whose rect holds the point, the one drawn last first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.AddRange(Graphics().Where(g => g.rectTransform.Contains(eventData.position)).Reverse()
                .Select(g => new RaycastResult { gameObject = g.gameObject }));
        }

        /// <summary>(host) The shown Images and Texts in drawing order (the hierarchy's order).</summary>
        public static IEnumerable<Graphic> Graphics()
        {
            IEnumerable<Transform> Tree(Transform t) => new[] { t }.Concat(t.children.SelectMany(Tree));
            return Host.Objects.Where(o => o.transform.parent is null).ToList().SelectMany(o => Tree(o.transform))
                .SelectMany(t => t.gameObject.components.OfType<Graphic>()).Where(g => g.enabled && Canvas.Shows(g)).ToList();
        }

        Button ButtonUnderMouse()
        {
            var results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, results);
            foreach (var result in results)
                for (var t = result.gameObject.transform; t is not null; t = t.parent)
                    if (t.GetComponent<Button>() is Button button) return button.interactable ? button : null;
            return null;
        }

        void Update()
        {
            if (Input.GetMouseButtonDown(0)) _pressed = ButtonUnderMouse();
            if (Input.GetMouseButtonUp(0))
            {
                var released = ButtonUnderMouse();
                if (released != null && released == _pressed) released.onClick.Invoke();
                _pressed = null;
            }
        }
    }
}
