// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour):
// plain and deterministic, enough to run the project's scripts as the Unity player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model in memory: a GameObject keeps a component list whose first
    /// entry is its Transform, and a destroyed object compares equal to null. Destruction,
    /// activation, messages and coroutines are handed to StandInPlayer, and a started coroutine
    /// runs its first step at once.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum PrimitiveType { Cube }

    public class Object
    {
        static int sNextId;
        int mId = ++sNextId;
        string mName = "";
        internal bool mDestroyed;

        public virtual string name { get { return mName; } set { mName = value; } }

        static bool isNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = isNull(a), bn = isNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !isNull(o); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && isNull(this)); }
        public override int GetHashCode() { return mId; }

        // an asset copy (Material, Sprite, ...) made by Instantiate or by Renderer.material
        internal virtual Object cloneAsset()
        {
            Object o = (Object)MemberwiseClone();
            o.mId = ++sNextId;
            return o;
        }

        public static void Destroy(Object obj)
        {
            if (obj) StandInPlayer.queueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go) go.destroyNow();
            else if (obj is Component c) c.gameObject.removeComponent(c);
            else obj.mDestroyed = true;
        }
        /// <summary>
        /// Does nothing here; in Unity the object survives the loading of a new scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return Clone.instantiate(go);
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Object o = original.cloneAsset();
            o.name = original.name + "(Clone)";
            return o;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mIsAsset;
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            mIsAsset = asset;
            Transform t = new Transform();
            t.mGameObject = this;
            mComponents.Add(t);
            if (!asset) StandInPlayer.sRoots.Add(this);
        }

        public Transform transform { get { return (Transform)mComponents[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return mActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (mDestroyed || mIsAsset || !mActiveSelf) return false;
                Transform p = transform.mParent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            List<GameObject> before = StandInPlayer.activeSubtree(this);
            mActiveSelf = value;
            if (value) StandInPlayer.wake(StandInPlayer.activeSubtree(this));
            else StandInPlayer.sleep(before);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = addComponentSilently(type);
            if (activeInHierarchy) StandInPlayer.wakeComponent(c);
            return c;
        }
        internal Component addComponentSilently(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform rt) return rt;
                RectTransform r = new RectTransform();
                r.mGameObject = this;
                transform.moveTo(r);
                mComponents[0] = r;
                return r;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            return c;
        }
        internal void removeComponent(Component c)
        {
            if (c is Transform) { destroyNow(); return; }
            if (!mComponents.Remove(c)) return;
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            c.mDestroyed = true;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in mComponents) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return mComponents.Where(c => c is T).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            if (includeInactive || mIsAsset || activeInHierarchy) collect(this, list, includeInactive);
            return list.ToArray();
        }
        static void collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.mActiveSelf) return;
            foreach (Component c in go.mComponents) if (c is T t) list.Add(t);
            foreach (Transform child in go.transform.mChildren) collect(child.gameObject, list, includeInactive);
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in mComponents.ToArray())
                if (c is MonoBehaviour mb && !mb.mDestroyed) found |= StandInPlayer.sendMessage(mb, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            // Unity's cube also gets a MeshFilter holding the cube mesh; this stub adds only the
            // MeshRenderer and the BoxCollider.
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            go.AddComponent<BoxCollider>();
            return go;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in StandInPlayer.allObjects(false)) if (go.name == name) return go;
            return null;
        }

        internal void destroyNow()
        {
            if (mDestroyed) return;
            foreach (Transform child in transform.mChildren.ToArray()) child.gameObject.destroyNow();
            foreach (Component c in mComponents.ToArray())
            {
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                c.mDestroyed = true;
            }
            if (transform.mParent != null) transform.mParent.mChildren.Remove(transform);
            StandInPlayer.sRoots.Remove(this);
            mDestroyed = true;
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;
        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }
        public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }

        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }

        // what the text view of the screen shows for this component; null shows nothing
        internal virtual string describe() { return null; }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this runs no callback here; in Unity, changing it on an active MonoBehaviour
        /// calls OnEnable or OnDisable.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken, mStarted;
        internal readonly List<Coroutine> mCoroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return startCoroutine(routine, null);
        }
        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator e = StandInPlayer.invoke(this, methodName, null) as IEnumerator;
            return e == null ? null : startCoroutine(e, methodName);
        }
        Coroutine startCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine, methodName);
            mCoroutines.Add(co);
            co.step();
            return co;
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in mCoroutines.ToArray()) if (co.mMethodName == methodName) co.stop();
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine co in mCoroutines.ToArray()) co.stop();
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    // what a coroutine yields when it waits for one frame (a web request here completes at once)
    public class AsyncOperation : YieldInstruction { }

    // a running coroutine and the time its last WaitForSeconds waits for (anything else waits one frame)
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly string mMethodName;
        readonly IEnumerator mRoutine;
        double mWaitUntil = double.MinValue;
        int mWaitFrame = -1;
        internal bool mDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            mOwner = owner; mMethodName = methodName; mRoutine = routine;
        }

        internal void stop()
        {
            mDone = true;
            mOwner.mCoroutines.Remove(this);
        }

        internal bool ready()
        {
            return Time.frameCount > mWaitFrame && Time.timeAsDouble + 1e-6 >= mWaitUntil;
        }

        internal void step()
        {
            bool more;
            try { more = mRoutine.MoveNext(); }
            catch (Exception e) { StandInPlayer.report(e); stop(); return; }
            if (mDone) return;
            if (!more) { stop(); return; }
            mWaitFrame = Time.frameCount;
            mWaitUntil = mRoutine.Current is WaitForSeconds ws ? Time.timeAsDouble + ws.mSeconds : double.MinValue;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() { }
    }
}
