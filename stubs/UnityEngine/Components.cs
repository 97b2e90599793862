// Stand-in for Unity's built-in components and assets the scripts use: Camera (projection and
// WorldToScreenPoint), renderers, materials, textures, sprites, BoxCollider with Physics.Raycast
// honouring the layer mask, Light, Animation and Animator. Nothing is drawn: the text view shows them.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    static class Fmt
    {
        public static string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
        public static string V(Vector3 v) { return "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")"; }
        public static string V(Vector2 v) { return "(" + F(v.x) + ", " + F(v.y) + ")"; }
        public static string Size(Vector2 s) { return F(s.x) + "x" + F(s.y); }
        public static string C(Color c)
        {
            if (c == Color.red) return "red";
            if (c == Color.green) return "green";
            if (c == Color.blue) return "blue";
            if (c == Color.yellow) return "yellow";
            if (c == Color.white) return "white";
            return "#" + ColorUtility.ToHtmlStringRGBA(c);
        }
    }

    public static class ColorUtility
    {
        public static string ToHtmlStringRGBA(Color c)
        {
            Func<float, int> b = v => Mathf.Clamp(Mathf.RoundToInt(v * 255f), 0, 255);
            return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", b(c.r), b(c.g), b(c.b), b(c.a));
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            Shader s;
            // Any name yields a shader here: a new one on first use, then that same one. Unity's
            // Shader.Find returns null for a shader it cannot find.
            if (!sShaders.TryGetValue(name, out s)) sShaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source) { color = source.color; shader = source.shader; name = source.name; }
        internal Material() : this(Shader.Find("Standard")) { }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is dropped, unlike Unity, whose RenderTexture keeps it as the bit
        /// count of its depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // The texture is kept only as its name and the pivot is ignored, so bounds is always
            // centred on zero. In Unity the sprite keeps its texture, and the pivot shifts its
            // bounds.
            return new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture == null ? "" : texture.name };
        }
    }

    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material mSharedMaterial;
        bool mOwnMaterial;
        public Material sharedMaterial { get { return mSharedMaterial; } set { mSharedMaterial = value; mOwnMaterial = false; } }
        /// <summary>This renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                // The copy keeps the source's name unchanged, whereas Unity appends " (Instance)"
                // to the name of the material it instantiates.
                if (mSharedMaterial == null) mSharedMaterial = new Material();
                else if (!mOwnMaterial) mSharedMaterial = new Material(mSharedMaterial);
                mOwnMaterial = true;
                return mSharedMaterial;
            }
        }
        /// <summary>
        /// This always has one element, the same copy that material returns. Unity gives one
        /// instanced material per slot.
        /// </summary>
        public Material[] materials { get { return new[] { material }; } }
        /// <summary>The box of a unit mesh under this transform.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        internal override string describe()
        {
            return GetType().Name + (enabled ? " on" : " off") + (sharedMaterial != null ? " " + Fmt.C(sharedMaterial.color) : "");
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] mPositions = new Vector3[2];
        public float widthMultiplier = 1f;
        public int positionCount
        {
            get { return mPositions.Length; }
            set { Array.Resize(ref mPositions, value); }
        }
        public Vector3 GetPosition(int index) { return mPositions[index]; }
        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < mPositions.Length; i++) mPositions[i] = positions[i];
        }
        internal override string describe()
        {
            if (!enabled) return "Line off";
            List<string> ps = new List<string>();
            foreach (Vector3 p in mPositions) ps.Add(Fmt.V(p));
            return "Line on " + string.Join("-", ps.ToArray()) + " " + (sharedMaterial != null ? Fmt.C(sharedMaterial.color) : "") + " width " + Fmt.F(widthMultiplier);
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        internal override string describe() { return "TextMesh \"" + text + "\""; }
    }

    public class Light : Behaviour { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
        public bool orthographic;
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;
        bool mHasProjection;
        Matrix4x4 mProjection;

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }
        public float aspect { get { return pixelRect.height == 0 ? 1f : pixelRect.width / pixelRect.height; } }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                return mHasProjection ? mProjection : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            set { mProjection = value; mHasProjection = true; }
        }
        public void ResetProjectionMatrix() { mHasProjection = false; }

        /// <summary>World to camera space: camera looks down -z (OpenGL convention, like Unity).</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; }
        }
        public void ResetWorldToCameraMatrix() { }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            float w = clip.w == 0 ? 1e-6f : clip.w;
            Rect pr = pixelRect;
            return new Vector3((clip.x / w + 1f) * 0.5f * pr.width + pr.x, (clip.y / w + 1f) * 0.5f * pr.height + pr.y, -view.z);
        }

        internal override string describe()
        {
            if (!enabled) return "Camera off";
            return "Camera on " + (targetTexture != null ? "-> texture " + targetTexture.width + "x" + targetTexture.height : "full screen");
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Only BoxCollider overrides this, so any other collider never reports a hit here, unlike
        /// Unity, where every collider shape can be hit.
        /// </summary>
        internal virtual bool raycast(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit) { hit = default(RaycastHit); return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // slab test in the collider's local space; a ray starting inside the box does not hit it
        internal override bool raycast(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(origin), d = toLocal.MultiplyVector(direction);
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tNear) { tNear = t1; axis = i; }
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar) return false;
            }
            if (tNear < 0 || axis < 0) return false;
            Vector3 point = transform.TransformPoint(o + d * tNear);
            float distance = Vector3.Distance(origin, point);
            if (distance > maxDistance) return false;
            hit = new RaycastHit { point = point, distance = distance, collider = this };
            return true;
        }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled collider on an active object in the mask along the ray.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            Vector3 dir = direction.normalized;
            foreach (GameObject go in StandInPlayer.allObjects(false))
            {
                if ((layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    RaycastHit h;
                    if (c.enabled && c.raycast(origin, dir, maxDistance, out h) && (!found || h.distance < hitInfo.distance))
                    {
                        hitInfo = h; found = true;
                    }
                }
            }
            return found;
        }
    }

    /// <summary>Legacy animation: a clip plays from Play until Stop.</summary>
    public class Animation : Behaviour
    {
        readonly HashSet<string> mPlaying = new HashSet<string>();
        /// <summary>
        /// This always returns true, leaves other clips playing, and a clip plays until Stop. Unity
        /// returns false for a clip the component lacks, by default stops the other clips on its
        /// layer, and ends a non-looping clip by itself.
        /// </summary>
        public bool Play(string animation) { mPlaying.Add(animation); return true; }
        public void Stop(string name) { mPlaying.Remove(name); }
        public bool IsPlaying(string name) { return mPlaying.Contains(name); }
    }

    public struct AnimatorStateInfo
    {
        internal string mName;
        /// <summary>
        /// Only the exact string passed to Play matches, while Unity also accepts the state's
        /// layer-qualified name.
        /// </summary>
        public bool IsName(string name) { return mName == name; }
    }

    /// <summary>Mecanim: each layer is in one named state; Play moves it to another.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<int, string> mStates = new Dictionary<int, string>();
        /// <summary>
        /// Unity's Play without a layer uses layer -1, the first layer holding that state. This
        /// stub always uses layer 0.
        /// </summary>
        public void Play(string stateName) { Play(stateName, 0); }
        /// <summary>
        /// The new state shows in GetCurrentAnimatorStateInfo at once; in Unity it shows only after
        /// the Animator's next update.
        /// </summary>
        public void Play(string stateName, int layer) { mStates[layer] = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string s;
            mStates.TryGetValue(layerIndex, out s);
            return new AnimatorStateInfo { mName = s };
        }
    }
}

namespace UnityEngine.Rendering
{
    // the namespace a script imports (nothing in it is used)
    public enum ShadowCastingMode { }
}
