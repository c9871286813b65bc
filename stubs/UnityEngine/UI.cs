// Stand-in for Unity's UI: UnityEngine.Events (UnityEvent, UnityAction), UnityEngine.UI (Text,
// Button, Image, InputField, ScrollRect, CanvasScaler, GraphicRaycaster, LayoutRebuilder,
// BaseMeshEffect, VertexHelper), UnityEngine.Canvas and UIVertex. Nothing is drawn; the state the
// game sets and reads is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // The listeners of an event, in the order they were added.
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        // A new event for an Instantiate copy: listeners on a component of the copied tree are
        // bound to the copy's component, the others kept.
        internal UnityEventBase Copy(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate call in calls)
            {
                if (call.Target is Object target && map.TryGetValue(target, out Object moved))
                {
                    copy.calls.Add(Delegate.CreateDelegate(call.GetType(), moved, call.Method));
                }
                else
                {
                    copy.calls.Add(call);
                }
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            calls.RemoveAll(c => c.Equals(call));
        }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Component
    {
        public bool overrideSorting { get; set; }

        public int sortingOrder { get; set; }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : MonoBehaviour
    {
        const int FontSize = 14;

        [SerializeField]
        string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        // Height the text needs: a line is 1.2 times the font size, a line per "\n".
        public float preferredHeight
        {
            get { return m_Text == "" ? 0 : m_Text.Split('\n').Length * FontSize * 1.2f; }
        }
    }

    public class Image : MonoBehaviour
    {
        [field: SerializeField]
        public Sprite sprite { get; set; }

        [field: SerializeField]
        public bool raycastTarget { get; set; } = true;
    }

    // Clicked through Engine.Click, which ignores a hidden or non-interactable button.
    public class Button : MonoBehaviour
    {
        [field: SerializeField]
        public bool interactable { get; set; } = true;

        [field: SerializeField]
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class InputField : MonoBehaviour
    {
        [field: SerializeField]
        public string text { get; set; } = "";

        // Raised with the text when the player ends an edit.
        [field: SerializeField]
        public UnityEvent<string> onEndEdit { get; } = new UnityEvent<string>();
    }

    // Its own rect is the viewport; content hangs from the top and slides within it.
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }

        public UnityEvent<Vector2> onValueChanged { get; } = new UnityEvent<Vector2>();

        // (0, 0) puts the bottom left of the content in view, (1, 1) its top right.
        public Vector2 normalizedPosition
        {
            set
            {
                Rect view = ((RectTransform)transform).rect;
                Rect inner = content.rect;
                float hiddenX = Math.Max(0, inner.width - view.width);
                float hiddenY = Math.Max(0, inner.height - view.height);
                content.anchoredPosition = new Vector2(-value.x * hiddenX, (1 - value.y) * hiddenY);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }

    // Nothing is drawn or pointed at here; it is kept so scripts find it.
    public class GraphicRaycaster : MonoBehaviour
    {
    }

    public static class LayoutRebuilder
    {
        // There are no layout groups or size fitters here and Text works out its size when asked,
        // so there is nothing to rebuild.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);

        public bool IsActive()
        {
            return gameObject.activeInHierarchy;
        }
    }

    // A mesh as a stream of vertices, three to a triangle.
    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();

        public void Clear()
        {
            vertices.Clear();
        }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(vertices);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            vertices.AddRange(verts);
        }
    }
}
