// Stand-in for the screen: a text view of the active hierarchy with what a user would see
// (transforms, cameras, enabled renderers, line positions and colours, texts, UI sizes, alpha).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public static class SceneText
    {
        public static string Render()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in StandInPlayer.sRoots.ToArray()) render(root, 0, sb);
            return sb.ToString();
        }

        static void render(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(go.name);
            if (go.layer != 0) sb.Append(" [").Append(LayerMask.LayerToName(go.layer)).Append(']');
            Transform t = go.transform;
            if (t is RectTransform rt)
            {
                if (rt.anchoredPosition != Vector2.zero) sb.Append(" at ").Append(Fmt.V(rt.anchoredPosition));
            }
            else if (t.position != Vector3.zero || t.rotation != Quaternion.identity)
            {
                sb.Append(" pos ").Append(Fmt.V(t.position)).Append(" rot ").Append(Fmt.V(t.eulerAngles));
            }
            if (t.localScale != Vector3.one) sb.Append(" scale ").Append(Fmt.V(t.localScale));
            List<string> parts = new List<string>();
            List<string> scripts = new List<string>();
            foreach (Component c in go.mComponents)
            {
                if (c is Transform) continue;
                string d = c.describe();
                if (d != null) parts.Add(d);
                else if (c.GetType().Assembly != typeof(Object).Assembly) scripts.Add(c.GetType().Name);
            }
            // a bare UI rect (a frame or container) shows its size, which graphics show themselves
            if (parts.Count == 0 && t is RectTransform r && r.sizeDelta != Vector2.zero)
                parts.Add("size " + Fmt.Size(r.sizeDelta));
            if (scripts.Count > 0) sb.Append(" {").Append(string.Join(", ", scripts.ToArray())).Append('}');
            if (parts.Count > 0) sb.Append(" | ").Append(string.Join(" | ", parts.ToArray()));
            sb.Append('\n');
            foreach (Transform c in t.mChildren.ToArray()) render(c.gameObject, depth + 1, sb);
        }
    }
}
