// Stand-in for the Unity engine, not Unity's own code: objects, game objects, components and
// scripts, with only the members that the game's scripts and the example's host call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        internal virtual bool destroyed => false;

        /// <summary>
        /// An active copy in the scene, awoken at once when the scene is loaded.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = original.Clone(null);
            Engine.Wake();
            return copy;
        }

        /// <summary>
        /// Takes the object and its children out of the scene at once; they compare equal to null.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            // Unlike Unity, which destroys at the end of the frame and accepts any Object, this
            // stub destroys a GameObject at once.
            obj.transform.parent?.children.Remove(obj.transform);
            obj.DestroyTree();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.ActiveObjects().SelectMany(o => o.components).OfType<T>().ToArray();
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            // Plain reference equality, whereas Unity's Equals compares as == does, so a destroyed
            // object equals null there.
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool activeSelf = true;
        private bool isDestroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform(this);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        internal override bool destroyed => isDestroyed;

        internal bool activeInHierarchy => !isDestroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Wake();
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.Wake();
            return component;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.ActiveObjects().FirstOrDefault(o => o.tag == tag);
        }

        public static GameObject Find(string name)
        {
            // Matches the whole name only; Unity's Find also treats a name containing '/' as a
            // path through the hierarchy.
            return Engine.ActiveObjects().FirstOrDefault(o => o.name == name);
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, layer = layer, activeSelf = activeSelf };
            copy.transform.SetParent(parent, false);
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            copy.components.AddRange(components.Select(c => c.CloneTo(copy)));
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(copy.transform);
            }
            return copy;
        }

        internal void DestroyTree()
        {
            foreach (Transform child in transform.children)
            {
                child.gameObject.DestroyTree();
            }
            isDestroyed = true;
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        internal override bool destroyed => gameObject.destroyed;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// Its own object first, then the children, depth first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            // Inactive children are searched too, whereas Unity's GetComponentInChildren returns a
            // component only from an active GameObject.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found != null)
                {
                    break;
                }
                found = child.GetComponentInChildren<T>();
            }
            return found;
        }

        public bool CompareTag(string tag)
        {
            return gameObject.tag == tag;
        }

        internal Component CloneTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            if (copy is MonoBehaviour script)
            {
                script.awoken = false;
            }
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;

        /// <summary>
        /// Runs the routine at once up to its first yield; the engine resumes it after Update.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine);
        }
    }
}
