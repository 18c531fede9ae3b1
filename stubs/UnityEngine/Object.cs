// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform): a plain stand-in that lets the game's scripts run on .NET, not a rebuild of Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null and tests false.
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && !this;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj, float t = 0f) => Engine.DestroyAt(obj, Time.time + t);

        public static void DestroyImmediate(Object obj) => obj.Kill();

        internal virtual void Kill() => destroyed = true;

        /// <summary>
        /// Clones original's GameObject with its children and components; references inside the
        /// original point at their copies. The copy wakes at once when active.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copies = new Dictionary<Object, Object>();
            GameObject root = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = root.CloneTree(null, copies);
            foreach (Object o in copies.Values) o.Relink(copies);
            // The rotation argument is never applied in this stub, while Unity sets the clone's
            // rotation from it. Only the position is set, after the whole tree is copied and
            // relinked.
            copy.transform.position = position;
            Engine.Add(copy);
            return (T)copies[original];
        }

        internal Object Copy()
        {
            var copy = (Object)MemberwiseClone();
            copy.Cloned();
            return copy;
        }

        internal virtual void Cloned() { }

        void Relink(Dictionary<Object, Object> copies)
        {
            for (Type t = GetType(); t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(this);
                    if (value is Object o && copies.TryGetValue(o, out Object c)) f.SetValue(this, c);
                    else if (value is Array array)
                    {
                        var copy = (Array)array.Clone();
                        if (copy is Object[] objects)
                            for (int i = 0; i < objects.Length; i++)
                                if (!(objects[i] is null) && copies.TryGetValue(objects[i], out Object e)) objects[i] = e;
                        f.SetValue(this, copy);
                    }
                }
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        bool active = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Engine.Wake(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>A RectTransform takes the place of the Transform.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this, name = name };
            if (c is Transform) components[0] = c;
            else components.Add(c);
            return c;
        }

        public bool CompareTag(string t) => tag == t;

        /// <summary>
        /// A tag that no object carries gives an empty array in this stub. Unity throws when the
        /// tag is not defined in the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string t) =>
            Engine.objects.Where(o => o.tag == t && o.activeInHierarchy).ToArray();

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = (GameObject)Copy();
            copies[this] = copy;
            copy.components = components.Select(c => { Object cc = c.Copy(); copies[c] = cc; return (Component)cc; }).ToList();
            copy.transform.parentTransform = parent;
            foreach (Transform child in transform.children)
                copy.transform.children.Add(child.gameObject.CloneTree(copy.transform, copies).transform);
            return copy;
        }

        internal override void Kill()
        {
            foreach (GameObject o in Tree().ToList())
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
                Engine.objects.Remove(o);
            }
            transform.parent?.children.Remove(transform);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string t) => gameObject.CompareTag(t);

        internal override void Kill()
        {
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;

        internal override void Cloned() => awoken = started = false;
    }

    public class Coroutine { }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Calls the method by name after delay seconds, private ones too.</summary>
        public void Invoke(string methodName, float time) =>
            Engine.Schedule(this, Time.time + time, () => Engine.Call(this, methodName));

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Engine.Step(this, routine);
            return new Coroutine();
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        internal override void Cloned() => children = new List<Transform>();

        /// <summary>A child moves with its parent.</summary>
        public Vector3 position
        {
            // A child's world position here is only its parent's position plus localPosition.
            // Unity also applies the parent's rotation and scale, which this stub's Transform does
            // not have.
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        /// <summary>Setting a parent keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 keep = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = keep;
            }
        }

        public void Translate(float x, float y, float z) => position += new Vector3(x, y, z);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        /// <summary>Bottom-left, top-left, top-right, bottom-right.</summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            // The corners here lie half of sizeDelta around position, with no pivot, anchors,
            // rotation or scale. Unity builds the rect from pivot and anchors and then transforms
            // its corners by rotation and scale.
            Vector3 p = position, h = new Vector3(sizeDelta.x / 2, sizeDelta.y / 2, 0);
            corners[0] = new Vector3(p.x - h.x, p.y - h.y, p.z);
            corners[1] = new Vector3(p.x - h.x, p.y + h.y, p.z);
            corners[2] = new Vector3(p.x + h.x, p.y + h.y, p.z);
            corners[3] = new Vector3(p.x + h.x, p.y - h.y, p.z);
        }
    }
}
