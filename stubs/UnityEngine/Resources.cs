// Stand-in for Unity's asset loading: Resources (src/Resources copied next to the assemblies), asset
// bundles (.unity3d files holding one prefab), UnityWebRequest for local bundles, and the prefab form
// (JSON, see README) that prefabs and bundles are written in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets from files written in a JSON prefab form rather than Unity's serialized
    /// formats. Resources.Load caches each path, and each bundle holds one prefab. PrefabForm
    /// builds a tree outside the scene and sets component members by reflection only after the
    /// whole tree exists. Clone copies a tree, remaps references into the copy, and then wakes it.
    /// </summary>
    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(StandInData.Root, "Resources", path);
            Object asset;
            if (!sLoaded.TryGetValue(path, out asset))
            {
                if (File.Exists(file + ".prefab")) asset = PrefabForm.read(file + ".prefab");
                else if (File.Exists(file + ".txt")) asset = new TextAsset(File.ReadAllText(file + ".txt"));
                else return null;
                asset.name = Path.GetFileName(path);
                sLoaded[path] = asset;
            }
            return PrefabForm.asType(asset, type);
        }
        /// <summary>
        /// Frees nothing here and returns an operation at once; Unity unloads the assets that
        /// nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>A bundle file holds one prefab in the prefab form; its asset name is the prefab root's name.</summary>
    public class AssetBundle : Object
    {
        GameObject mPrefab;

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            try { return new AssetBundle { mPrefab = PrefabForm.read(path), name = Path.GetFileName(path) }; }
            catch (Exception e) { Debug.LogError("Failed to read data for the AssetBundle '" + path + "': " + e.Message); return null; }
        }
        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public Object LoadAsset(string name, Type type)
        {
            return string.Equals(name, mPrefab.name, StringComparison.OrdinalIgnoreCase) ? PrefabForm.asType(mPrefab, type) : null;
        }
        public Object[] LoadAllAssets() { return new Object[] { mPrefab }; }
        /// <summary>
        /// The asset is set at once here; in Unity it is ready only when the request is done.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest { asset = LoadAsset(name) }; }
        /// <summary>
        /// Does nothing here; Unity releases the bundle and, given true, also destroys the objects
        /// loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    /// <summary>Reads the prefab form into an asset object tree (not in the scene; no messages run).</summary>
    static class PrefabForm
    {
        internal static Object asType(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        internal static GameObject read(string file)
        {
            try { return build(JObject.Parse(File.ReadAllText(file))); }
            catch (Exception e) { throw new InvalidDataException(file + ": " + e.Message, e); }
        }

        internal static GameObject build(JObject json)
        {
            Dictionary<string, GameObject> paths = new Dictionary<string, GameObject>();
            List<KeyValuePair<Component, JObject>> values = new List<KeyValuePair<Component, JObject>>();
            GameObject root = create(json, "", paths, values);
            foreach (KeyValuePair<Component, JObject> kv in values)
                foreach (JProperty p in kv.Value.Properties()) setMember(kv.Key, p.Name, p.Value, paths);
            return root;
        }

        static GameObject create(JObject j, string path, Dictionary<string, GameObject> paths, List<KeyValuePair<Component, JObject>> values)
        {
            GameObject go = new GameObject((string)j["name"], true);
            paths[path] = go;
            if (j["layer"] != null)
            {
                go.layer = LayerMask.NameToLayer((string)j["layer"]);
                if (go.layer < 0) throw new InvalidDataException("unknown layer " + j["layer"]);
            }
            if (j["active"] != null) go.mActiveSelf = (bool)j["active"];
            if (j["components"] is JObject comps)
                foreach (JProperty p in comps.Properties())
                {
                    Type t = findType(p.Name);
                    if (t == null) throw new InvalidDataException("unknown component type " + p.Name);
                    values.Add(new KeyValuePair<Component, JObject>(go.addComponentSilently(t), (JObject)p.Value));
                }
            if (j["children"] is JArray children)
                foreach (JObject c in children)
                {
                    string name = (string)c["name"];
                    GameObject child = create(c, path.Length == 0 ? name : path + "/" + name, paths, values);
                    child.transform.mParent = go.transform;
                    go.transform.mChildren.Add(child.transform);
                }
            return go;
        }

        static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();
        static Type findType(string name)
        {
            Type found;
            if (sTypes.TryGetValue(name, out found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                    if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) found = t;
            }
            return sTypes[name] = found;
        }

        static void setMember(object target, string name, JToken value, Dictionary<string, GameObject> paths)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(name, flags);
                if (f != null) { f.SetValue(target, convert(value, f.FieldType, paths)); return; }
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite) { p.SetValue(target, convert(value, p.PropertyType, paths), null); return; }
            }
            throw new InvalidDataException(target.GetType().Name + " has no member " + name);
        }

        static float[] numbers(JToken v) { return ((JArray)v).Select(x => (float)x).ToArray(); }

        static object convert(JToken v, Type type, Dictionary<string, GameObject> paths)
        {
            if (v.Type == JTokenType.Null) return null;
            if (type == typeof(Vector2)) { float[] n = numbers(v); return new Vector2(n[0], n[1]); }
            if (type == typeof(Vector3)) { float[] n = numbers(v); return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0); }
            if (type == typeof(Color)) { float[] n = numbers(v); return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1); }
            if (type == typeof(string)) return (string)v;
            if (type.IsPrimitive) return v.ToObject(type);
            if (type.IsArray)
            {
                JArray a = (JArray)v;
                Array arr = Array.CreateInstance(type.GetElementType(), a.Count);
                for (int i = 0; i < a.Count; i++) arr.SetValue(convert(a[i], type.GetElementType(), paths), i);
                return arr;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go;
                if (!paths.TryGetValue((string)v, out go)) throw new InvalidDataException("no object at path '" + v + "'");
                return type == typeof(GameObject) ? (object)go : go.GetComponent(type) ?? throw new InvalidDataException("no " + type.Name + " at '" + v + "'");
            }
            JObject o = (JObject)v;
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D((int)o["width"], (int)o["height"]), new Rect(0, 0, (int)o["width"], (int)o["height"]), new Vector2(0.5f, 0.5f));
            if (type == typeof(Texture) || type == typeof(RenderTexture)) return new RenderTexture((int)o["width"], (int)o["height"], 24);
            object asset = Activator.CreateInstance(type, true);
            foreach (JProperty p in o.Properties()) setMember(asset, p.Name, p.Value, paths);
            return asset;
        }
    }

    /// <summary>Object.Instantiate of a GameObject tree: serialized fields copied, references into the copy remapped.</summary>
    static class Clone
    {
        internal static GameObject instantiate(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = copyTree(original, map, pairs);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> kv in pairs) copyFields(kv.Key, kv.Value, map);
            copy.mIsAsset = false;
            foreach (GameObject go in map.Values.OfType<GameObject>()) go.mIsAsset = false;
            StandInPlayer.sRoots.Add(copy);
            if (copy.activeInHierarchy) StandInPlayer.wake(StandInPlayer.activeSubtree(copy));
            return copy;
        }

        static GameObject copyTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name, true) { layer = src.layer };
            go.mActiveSelf = src.mActiveSelf;
            map[src] = go;
            foreach (Component c in src.mComponents)
            {
                Component n = go.addComponentSilently(c.GetType());
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in src.transform.mChildren)
            {
                GameObject cc = copyTree(child.gameObject, map, pairs);
                cc.transform.mParent = go.transform;
                go.transform.mChildren.Add(cc.transform);
            }
            return go;
        }

        static readonly HashSet<string> sBookkeeping = new HashSet<string> { "mGameObject", "mParent", "mChildren", "mAwoken", "mStarted", "mCoroutines", "mOwnMaterial" };

        // engine components copy their whole state; scripts copy what Unity serializes
        static void copyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool engine = src.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (sBookkeeping.Contains(f.Name) || f.IsInitOnly) continue;
                    if (!engine && t.Assembly != typeof(Object).Assembly && !serialized(f)) continue;
                    f.SetValue(dst, copyValue(f.GetValue(src), map));
                }
        }

        static bool serialized(FieldInfo f) { return f.IsPublic && serializable(f.FieldType); }
        static bool serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
            return t.IsArray && t.GetArrayRank() == 1 && serializable(t.GetElementType());
        }

        static object copyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            if (v is Array a)
            {
                Array n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++) n.SetValue(copyValue(a.GetValue(i), map), i);
                return n;
            }
            return v;
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    /// <summary>Requests for local files (a path); nothing reaches the network.</summary>
    public class UnityWebRequest : IDisposable
    {
        public string url { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        /// <summary>
        /// Never set here, so it is always false; Unity sets it when the server answers with an
        /// HTTP error code.
        /// </summary>
        public bool isHttpError { get; }
        internal AssetBundle mBundle;

        public static UnityWebRequest GetAssetBundle(string uri) { return new UnityWebRequest { url = uri }; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // The file is read synchronously inside this call; in Unity the request completes over
            // later frames.
            if (!File.Exists(url)) { error = "Cannot connect to destination host"; isNetworkError = true; }
            else
            {
                mBundle = AssetBundle.LoadFromFile(url);
                if (mBundle == null) error = "Failed to decompress data for the AssetBundle";
            }
            return new UnityWebRequestAsyncOperation();
        }
        /// <summary>
        /// Does nothing here; Unity releases the request's native resources.
        /// </summary>
        public void Dispose() { }
    }

    public static class DownloadHandlerAssetBundle
    {
        public static AssetBundle GetContent(UnityWebRequest www) { return www.mBundle; }
    }
}
