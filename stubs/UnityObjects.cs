// Stand-in for Unity's objects and components (UnityEngine.Object, GameObject, Transform and the
// components the scripts use): no rendering, no rigid-body dynamics, no joints. Components keep what
// they were given so that a run can show it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only the root copy comes out active whatever the original's state, unlike Unity, whose clone
    /// keeps the original's active state; each child copy keeps its own state because it is passed
    /// its name.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>Copies the object with its children and components (field values copied).</summary>
        public static GameObject Instantiate(GameObject original) => original.Copy(null);

        /// <summary>The copy keeps the original's local values under parent.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent) => original.Copy(parent);

        /// <summary>The copy is placed in world space under parent.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject copy = original.Copy(parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.destroyed.Add((GameObject)obj);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>A copy comes out active and in the scene; its root is named "name(Clone)", its children keep their names.</summary>
        internal GameObject Copy(Transform parent, string copyName = null)
        {
            GameObject copy = new GameObject(copyName ?? name + "(Clone)");
            copy.active = copyName == null || active;
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                Component clone = component.Clone();
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.started = false;
                }
                copy.Attach(clone);
            }
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            copy.transform.Attach(parent);
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Copy(copy.transform, child.gameObject.name);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        /// <summary>This object's and its active descendants' components of that type.</summary>
        public Component[] GetComponentsInChildren(Type type)
        {
            List<Component> found = new List<Component>();
            Collect(transform, type, found);
            return found.ToArray();
        }

        static void Collect(Transform node, Type type, List<Component> found)
        {
            if (!node.gameObject.activeInHierarchy)
            {
                return;
            }
            found.AddRange(node.gameObject.components.Where(type.IsInstanceOfType));
            foreach (Transform child in node.children)
            {
                Collect(child, type, found);
            }
        }

        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine at once up to its first yield.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting it keeps the world position, rotation and scale.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 worldPosition = position, worldScale = lossyScale;
                Quaternion worldRotation = rotation;
                Attach(value);
                position = worldPosition;
                rotation = worldRotation;
                localScale = value == null ? worldScale : Divide(worldScale, value.lossyScale);
            }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point) => Divide(Quaternion.Inverse(rotation) * (point - position), lossyScale);

        public Transform GetChild(int index) => children[index];

        public int GetChildCount() => children.Count;

        public void SetAsFirstSibling()
        {
            // On a transform with no parent this throws a NullReferenceException, unlike Unity,
            // which moves a root object first among the scene's roots.
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(0, this);
        }

        /// <summary>Moves this under parent, its local values unchanged.</summary>
        internal void Attach(Transform parent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
        }

        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }

    /// <summary>A box: the transform's world position and scale (rotation left out).</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public bool useGravity;
        public bool isKinematic;
        public float mass = 1;
        /// <summary>The stand-in's own: the sum of what AddForce was given (there are no dynamics).</summary>
        public Vector3 force;

        public void AddForce(Vector3 added) => force += added;
    }

    public class HingeJoint : Component
    {
        public bool useLimits = true;
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public class Animator : Behaviour
    {
        readonly Dictionary<AvatarIKGoal, Vector3> positions = new Dictionary<AvatarIKGoal, Vector3>();
        readonly Dictionary<AvatarIKGoal, Quaternion> rotations = new Dictionary<AvatarIKGoal, Quaternion>();
        readonly Dictionary<(AvatarIKGoal, bool), float> weights = new Dictionary<(AvatarIKGoal, bool), float>();

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => positions[goal] = goalPosition;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) => rotations[goal] = goalRotation;
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => weights[(goal, false)] = value;
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) => weights[(goal, true)] = value;
        /// <summary>
        /// A goal that was never set throws KeyNotFoundException in this stub, unlike Unity, which
        /// returns a position without one being set.
        /// </summary>
        public Vector3 GetIKPosition(AvatarIKGoal goal) => positions[goal];
        public float GetIKPositionWeight(AvatarIKGoal goal) => weights.GetValueOrDefault((goal, false));
        public float GetIKRotationWeight(AvatarIKGoal goal) => weights.GetValueOrDefault((goal, true));
    }

    public class Material : Object
    {
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>The stand-in's own: every clip PlayOneShot was given, in order.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public static class RenderSettings
    {
        public static Color fogColor;
    }

    /// <summary>Kept in memory: it outlives scene loads, not the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void SetInt(string key, int value) => values[key] = value;
        public static int GetInt(string key) => values.TryGetValue(key, out object value) && value is int i ? i : 0;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static float GetFloat(string key) => values.TryGetValue(key, out object value) && value is float f ? f : 0;
        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    /// <summary>Waits in game time.</summary>
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class HideInInspectorAttribute : Attribute
    {
    }

    public class ExecuteInEditModeAttribute : Attribute
    {
    }
}
