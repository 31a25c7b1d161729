// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour). Unity is a whole engine and is not rebuilt: this holds only the members
// that src/ calls, with the lifecycle driven by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        static int sNextId;
        readonly int mId = ++sNextId;
        internal bool destroyed;

        public string name { get; set; }

        public int GetInstanceID() { return mId; }

        /// <summary>
        /// Returns the bare name, whereas Unity appends the type in parentheses, so any text built
        /// from these objects differs from Unity's output.
        /// </summary>
        public override string ToString() { return name; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original); }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.AllObjects(false))
                foreach (var c in go.components)
                    if (c is T t && (!(c is Behaviour b) || b.enabled)) return t;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool dontDestroyOnLoad;
        internal bool isAsset;

        public Transform transform { get; private set; }
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, whose setter throws for a tag that
        /// is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public GameObject gameObject { get { return this; } }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = Engine.loadingAsset;
            transform = new Transform();
            transform.Attach(this);
            components.Add(transform);
            if (!isAsset) Engine.roots.Add(this);
        }

        /// <summary>Swaps the plain Transform for a RectTransform, as Unity's UI objects have.</summary>
        internal void UseRectTransform()
        {
            if (transform is RectTransform) return;
            var rt = new RectTransform();
            rt.Attach(this);
            rt.CopyFrom(transform);
            components[0] = rt;
            transform = rt;
        }

        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfFlag || destroyed) return false;
                var p = transform.parent;
                return p == null ? !isAsset : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            if (activeInHierarchy) Engine.Activate(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (var go in Engine.Walk(this, includeInactive))
                list.AddRange(go.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName); }

        public static GameObject Find(string name)
        {
            // Only the whole name is matched, exactly. Unity treats a name containing '/' as a
            // path through the hierarchy, which this stub does not.
            return Engine.AllObjects(false).FirstOrDefault(go => go.name == name);
        }

        /// <summary>
        /// Adds only a MeshRenderer with a Standard material. Unity also adds a MeshFilter holding
        /// the primitive's mesh and a collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            var r = go.AddComponent<MeshRenderer>();
            r.sharedMaterial = new Material(Shader.Find("Standard"));
            if (type == PrimitiveType.Quad) r.meshSize = new Vector3(1, 1, 0);
            return go;
        }
    }

    public class Component : Object
    {
        GameObject mGameObject;

        internal virtual void Attach(GameObject go) { mGameObject = go; }

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }

        public new string name { get { return mGameObject.name; } set { mGameObject.name = value; } }

        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool mEnabled = true;
        internal bool awoken, started, live;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                if (!awoken || destroyed || !gameObject.activeInHierarchy) return;
                if (value && !live) { live = true; Engine.Call(this, "OnEnable"); }
                else if (!value && live) { live = false; Engine.Call(this, "OnDisable"); }
            }
        }

        public bool isActiveAndEnabled { get { return !destroyed && mEnabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform mParent;

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localRotation = other.localRotation;
            localScale = other.localScale;
        }

        public Transform parent { get { return mParent; } set { SetParent(value); } }

        internal void ParentSilently(Transform p)
        {
            mParent = p;
            p.children.Add(this);
        }

        public Transform root { get { return mParent == null ? this : mParent.root; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// A root object is left where it is here, because the early return skips it when there is
        /// no parent list. Unity instead moves a root object to the front of the scene's root
        /// objects.
        /// </summary>
        public void SetAsFirstSibling()
        {
            var list = mParent != null ? mParent.children : null;
            if (list == null) return;
            list.Remove(this);
            list.Insert(0, this);
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == mParent) return;
            var go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 wPos = position, wScale = lossyScale;
            Quaternion wRot = rotation;

            if (mParent != null) mParent.children.Remove(this);
            else Engine.roots.Remove(go);
            mParent = newParent;
            if (newParent != null) newParent.children.Add(this);
            else if (!go.isAsset) Engine.roots.Add(go);

            if (worldPositionStays)
            {
                rotation = wRot;
                position = wPos;
                Vector3 ps = newParent != null ? newParent.lossyScale : Vector3.one;
                localScale = new Vector3(Div(wScale.x, ps.x), Div(wScale.y, ps.y), Div(wScale.z, ps.z));
            }

            bool now = go.activeInHierarchy;
            if (!was && now) Engine.Activate(go);
            else if (was && !now) Engine.Deactivate(go);
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return mParent == null ? local : mParent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.localToWorldMatrix.MultiplyPoint(localPosition); }
            set { localPosition = mParent == null ? value : mParent.worldToLocalMatrix.MultiplyPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (mParent == null) return localScale;
                Vector3 p = mParent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        /// <summary>
        /// Write-only here, unlike Unity, where localEulerAngles can also be read back.
        /// </summary>
        public Vector3 localEulerAngles { set { localRotation = Quaternion.Euler(value); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
