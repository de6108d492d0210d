// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. Not Unity's code: a plain headless version with the members the
// game calls, the script messages (Awake, OnEnable, Start, ...), Instantiate that clones a tree
// with its serialized fields, deferred Destroy and Invoke by method name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Host")]
[assembly: InternalsVisibleTo("Game.Tests")]

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    // The stand-in adds no required component and has no editor: these only mark the scripts.
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    public class Object
    {
        public string name { get; set; } = "";
        internal bool destroyed;

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        // Assets (textures and the like) are copied; game objects and components clone their tree.
        internal virtual Object CloneAsset() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, position, rotation);

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is T t) return t;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool inScene;
        public Transform transform { get; internal set; }
        /// <summary>
        /// Any string is accepted as a tag, whereas Unity throws when a tag is set that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            this.inScene = inScene;
            if (inScene) Engine.roots.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null ? inScene : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool parentActive = transform.parent == null ? inScene : transform.parent.gameObject.activeInHierarchy;
            if (!parentActive || destroyed) { activeSelf = value; return; }
            if (value) { activeSelf = true; Engine.Activate(this); }
            else { Engine.Deactivate(this); activeSelf = false; }
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.destroyed) return t; return default; }
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }

        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (var child in transform.children)
                if (child.gameObject.activeInHierarchy)
                {
                    T found = child.gameObject.GetComponentInChildren<T>();
                    if (found != null) return found;
                }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is RectTransform rt) { ReplaceTransform(rt); return rt; }
            if (c is IRectLayout && !(transform is RectTransform)) ReplaceTransform(new RectTransform());
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        void ReplaceTransform(RectTransform rt)
        {
            Transform old = transform;
            rt.gameObject = this;
            rt.CopyFrom(old);
            old.parent?.children.Insert(old.parent.children.IndexOf(old), rt);
            old.parent?.children.Remove(old);
            foreach (var child in old.children) child.parent = rt;
            components[components.IndexOf(old)] = rt;
            transform = rt;
        }
    }

    // Marks the components that need a RectTransform on their object (the UI's).
    internal interface IRectLayout { }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        internal bool awoken;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        // The engine's own components react to these; scripts get them as messages.
        internal virtual void EngineAwake() { }
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineDestroy() { }
        internal bool activeAndEnabled => !destroyed && gameObject.activeInHierarchy && (!(this is Behaviour b) || b.enabledSelf);
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool enabledSelf = true;
        public bool enabled
        {
            get => enabledSelf;
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                if (!awoken || destroyed || !gameObject.activeInHierarchy) return;
                if (value) EngineEnable(); else EngineDisable();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal override void EngineAwake() => Engine.SendMessage(this, "Awake");
        internal override void EngineEnable() => Engine.SendMessage(this, "OnEnable");
        internal override void EngineDisable() => Engine.SendMessage(this, "OnDisable");
        internal override void EngineDestroy() => Engine.SendMessage(this, "OnDestroy");

        /// <summary>
        /// The method name is not checked: a name with no matching method later does nothing here,
        /// while Unity logs an error that the invoked method couldn't be called.
        /// </summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, time = time, repeat = -1f });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, time = time, repeat = repeatRate });
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.target == (object)this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName);
        public bool IsInvoking(string methodName) => Engine.invokes.Any(i => i.target == (object)this && i.method == methodName);
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal void CopyFrom(Transform t) { localPos = t.localPos; localRot = t.localRot; localScl = t.localScl; parentTransform = t.parentTransform; }

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 lossyScale => parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);
        public Vector3 position
        {
            get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, q = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x != 0 ? q.x / s.x : 0, s.y != 0 ? q.y / s.y : 0, s.z != 0 ? q.z / s.z : 0);
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform) return;
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (wasActive && !(gameObject.activeSelf && (newParent == null ? gameObject.inScene : newParent.gameObject.activeInHierarchy)))
                Engine.Deactivate(gameObject);
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else if (gameObject.inScene) Engine.roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScl = new Vector3(ps.x != 0 ? scale.x / ps.x : 0, ps.y != 0 ? scale.y / ps.y : 0, ps.z != 0 ? scale.z / ps.z : 0);
            }
            if (!wasActive && gameObject.activeInHierarchy) Engine.Activate(gameObject);
        }

        public void Rotate(Vector3 eulers) => localRot = localRot * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        // Finds a child by name, or by a path of names split by '/'.
        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (var part in name.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform Find(string name) => FindChild(name);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// This is just the local position's x and y; in Unity it is measured from the anchor
        /// reference point, which matches this only when that point lies on the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        /// <summary>
        /// There are no pivot or anchors here: the rect is always centred on the object with
        /// sizeDelta as its size, as Unity's is only for a centre pivot with the anchors together.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    // Clones objects for Instantiate as a scene load would deserialize them: every serialized
    // field (public or [SerializeField], not [NonSerialized]) is copied, references to objects
    // inside the cloned tree point at their clones, the rest keep their constructor's values.
    static class Cloner
    {
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original is GameObject g ? g : original is Component c ? c.gameObject : null;
            // An asset's copy keeps the original's name here, whereas Unity's Instantiate adds
            // "(Clone)" to the name of every clone.
            if (source == null) return original.CloneAsset();
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, map);
            if (position.HasValue) root.transform.localPos = position.Value;
            if (rotation.HasValue) root.transform.localRot = rotation.Value;
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, pair.Value, from.GetType(), map);
            root.inScene = true;
            Engine.roots.Add(root);
            if (root.activeSelf) Engine.Activate(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name + (source.transform.parent == null ? "(Clone)" : ""), false);
            clone.tag = source.tag;
            clone.activeSelf = source.activeSelf;
            map[source] = clone;
            if (source.transform is RectTransform srt) { clone.AddComponent<RectTransform>(); ((RectTransform)clone.transform).sizeDelta = srt.sizeDelta; }
            clone.transform.CopyFrom(source.transform);
            clone.transform.parentTransform = null;
            map[source.transform] = clone.transform;
            foreach (var c in source.components)
                if (!(c is Transform))
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.gameObject = clone;
                    clone.components.Add(copy);
                    map[c] = copy;
                }
            foreach (var child in source.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentTransform = clone.transform;
                clone.transform.children.Add(cc.transform);
            }
            return clone;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && !f.Name.Contains("k__BackingField"))
                        if (TryCopy(f.GetValue(from), map, out object v)) f.SetValue(to, v);
        }

        static bool TryCopy(object value, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            switch (value)
            {
                // A null field stays null in the clone; Unity's serializer has no null for fields
                // of its own serializable classes and gives the clone a new instance instead.
                case null: return true;
                case Object o: result = map.TryGetValue(o, out var m) ? m : o; return true;
                case string _: return true;
                // Delegate fields are copied and pointed at the cloned objects here, whereas
                // Unity's serializer does not store plain C# delegates, so in Unity a clone's
                // delegate fields keep their constructor values.
                case Delegate d: result = Rebind(d, map); return true;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) if (TryCopy(a.GetValue(i), map, out var e)) arr.SetValue(e, i);
                    result = arr; return true;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) { TryCopy(item, map, out var e); copy.Add(e); }
                    result = copy; return true;
            }
            Type type = value.GetType();
            if (type.IsValueType) return true;
            if (!type.IsDefined(typeof(SerializableAttribute), false)) return false;
            object fresh = Activator.CreateInstance(type, true);
            CopyFields(value, fresh, type, map);
            result = fresh;
            return true;
        }

        static Delegate Rebind(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (var part in d.GetInvocationList())
                result = Delegate.Combine(result, part.Target is Object o && map.TryGetValue(o, out var m) ? Delegate.CreateDelegate(part.GetType(), m, part.Method) : part);
            return result;
        }
    }
}
