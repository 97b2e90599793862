// Stand-in for Unity's UI (Canvas, CanvasGroup, UnityEngine.UI graphics) and EventSystems (pointer over
// UI, EventTrigger handlers). UI units are screen pixels around the screen centre (see RectTransform).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        internal override string describe() { return "alpha " + Fmt.F(alpha); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData { }
    public class PointerEventData : BaseEventData { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem sCurrent;
        public static EventSystem current { get { return sCurrent; } }
        void Awake() { if (sCurrent == null) sCurrent = this; }

        /// <summary>Whether the finger with this id is over an active UI graphic that takes touches.</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            foreach (Touch t in Input.touches)
                if (t.fingerId == pointerId) return UI.Graphic.hit(t.position) != null;
            return false;
        }
    }

    public class EventTrigger : MonoBehaviour
    {
        /// <summary>
        /// The body is empty here, whereas Unity's EventTrigger passes each event to the entries of
        /// its triggers list. This stub has no such list, so only overrides in subclasses react.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnUpdateSelected(BaseEventData eventData) { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>
        /// This gives the first match in object order. Unity's GraphicRaycaster sorts hits by depth
        /// and also honours CanvasGroup.blocksRaycasts, which this stub lacks.
        /// </summary>
        internal static Graphic hit(Vector2 screenPoint)
        {
            foreach (GameObject go in StandInPlayer.allObjects(false))
                foreach (Graphic g in go.GetComponents<Graphic>())
                    if (g.enabled && g.raycastTarget && g.rectTransform != null
                        && RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, screenPoint)) return g;
            return null;
        }
        internal string size()
        {
            RectTransform r = rectTransform;
            return r == null ? "" : " " + Fmt.Size(r.sizeDelta);
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        internal override string describe()
        {
            if (!enabled) return null;
            return "Image" + size() + (color == Color.white ? "" : " " + Fmt.C(color));
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        internal override string describe()
        {
            if (!enabled) return null;
            return "RawImage" + size() + (texture == null ? " (no texture)" : " texture " + texture.width + "x" + texture.height);
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        internal override string describe() { return enabled ? "Text \"" + text + "\" " + Fmt.C(color) : null; }
    }
}
