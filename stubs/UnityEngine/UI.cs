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
        [SerializeField]
        Sprite m_Sprite;

        [SerializeField]
        bool m_RaycastTarget = true;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }
    }

    // Clicked through Engine.Click, which ignores a hidden or non-interactable button.
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        bool m_Interactable = true;

        [SerializeField]
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }

    public class InputField : MonoBehaviour
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        string m_Text = "";

        [SerializeField]
        SubmitEvent m_OnEndEdit = new SubmitEvent();

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        // Raised with the text when the player ends an edit.
        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }
    }

    // Its own rect is the viewport; content hangs from the top and slides within it.
    public class ScrollRect : MonoBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        RectTransform m_Content;

        [SerializeField]
        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        // (0, 0) is the bottom left of the content, (1, 1) its top right.
        public Vector2 normalizedPosition
        {
            get
            {
                Vector2 hidden = Hidden();
                Vector2 at = m_Content.anchoredPosition;
                return new Vector2(hidden.x > 0 ? -at.x / hidden.x : 0, hidden.y > 0 ? 1 - at.y / hidden.y : 0);
            }
            set
            {
                Vector2 hidden = Hidden();
                m_Content.anchoredPosition = new Vector2(-value.x * hidden.x, (1 - value.y) * hidden.y);
                m_OnValueChanged.Invoke(value);
            }
        }

        // How far the content reaches past the viewport.
        Vector2 Hidden()
        {
            Rect view = ((RectTransform)transform).rect;
            Rect inner = m_Content.rect;
            return new Vector2(Math.Max(0, inner.width - view.width), Math.Max(0, inner.height - view.height));
        }
    }

    public class CanvasScaler : MonoBehaviour
    {
        [SerializeField]
        Vector2 m_ReferenceResolution = new Vector2(800, 600);

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set { m_ReferenceResolution = value; }
        }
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
            return (object)gameObject != null && gameObject.activeInHierarchy;
        }
    }

    // A mesh as vertices and triangles (three indices each).
    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public void Clear()
        {
            vertices.Clear();
            indices.Clear();
        }

        // Three vertices per triangle, in order.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices)
            {
                stream.Add(vertices[i]);
            }
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            foreach (UIVertex v in verts)
            {
                indices.Add(vertices.Count);
                vertices.Add(v);
            }
        }
    }
}
