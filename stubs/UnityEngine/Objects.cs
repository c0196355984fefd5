// Stand-in for Unity's objects and components (not Unity): GameObject, Transform, MonoBehaviour, plain physics parts, art that holds values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject can be cloned here: a component gives a NullReferenceException,
            // while Unity clones that component's object.
            GameObject source = original as GameObject;
            GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                // Components are shallow copies, so a clone of a started object keeps started and
                // never gets Start, unlike Unity; child objects are not copied.
                Component clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            return copy as T;
        }

        public static void Destroy(GameObject obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.live.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;
        public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public static GameObject FindGameObjectWithTag(string tag) => Engine.live.Find(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Transform parent { get; private set; }
        readonly List<Transform> children = new List<Transform>();

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public Transform Find(string n) => children.Find(c => c.gameObject.name == n);
        public void Translate(Vector3 v) => position += rotation * v;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1, drag;
        public bool useGravity = true;
        internal Vector3 force;
        public void AddForce(Vector3 f) => force += f;
        public void AddRelativeForce(Vector3 f) => force += transform.rotation * f;
    }

    public class HingeJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public class Collider : Component
    {
        public float radius = 0.5f;
        public Vector3 center;
        public bool isTrigger;
        internal Vector3 worldCenter => transform.position + transform.rotation * center;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public ContactPoint[] contacts;
    }

    public class Camera : Component
    {
        const float PixelsPerUnit = 16;

        /// <summary>
        /// Uses a flat 16 pixels per unit from the screen center, ignoring rotation and projection,
        /// and z is always 0, unlike Unity's depth.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(
            Screen.width / 2 + (p.x - transform.position.x) * PixelsPerUnit,
            Screen.height / 2 + (p.y - transform.position.y) * PixelsPerUnit, 0);
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
