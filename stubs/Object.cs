// Stand-in for Unity's engine (UnityEngine), not the engine: only the object, component and
// transform members that the scripts in src/ call, so that they build and run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Matrix4x4 = System.Numerics.Matrix4x4;
using NQuaternion = System.Numerics.Quaternion;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object obj) {
            return obj != null && !obj.destroyed;
        }

        // A clone with its children and components, at that world position and rotation under
        // parent (null: the scene root).
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object {
            // Only GameObject originals work here: for any other T, the as cast gives null and
            // Copy throws. Unity can also clone a component's object and return that component.
            GameObject clone = Copy(original as GameObject, parent);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone as T;
        }

        // Only GameObjects are destroyed here, at the end of the frame.
        public static void Destroy(GameObject obj) {
            PlayerLoop.destroying.Add(obj);
        }

        private static GameObject Copy(GameObject original, Transform parent) {
            Transform[] children = original.transform.children.ToArray();
            GameObject copy = new GameObject(original.name) { activeSelf = original.activeSelf };
            copy.transform.Attach(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Skip(1)) {
                // Clones get no OnEnable here, since Add sends nothing, whereas Unity sends Awake
                // and OnEnable to an active clone's scripts.
                Component added = copy.Add((Component)Activator.CreateInstance(component.GetType()));
                // The inspector's fields: public ones and [SerializeField] ones.
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)) {
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField))) {
                        // Values are assigned as they are, so a list or array field is shared with
                        // the original, unlike Unity, whose serialization gives the clone its own
                        // copy.
                        field.SetValue(added, field.GetValue(component));
                    }
                }
            }
            foreach (Transform child in children) {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            activeSelf = true;
            Add(new Transform());
            PlayerLoop.Objects.Add(this);
        }

        public bool activeSelf { get; internal set; }
        public Transform transform => (Transform)components[0];

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = Add(new T());
            if (activeSelf) {
                // No Awake is sent anywhere in this stub, unlike Unity.
                component.Send("OnEnable");
            }
            return component;
        }

        /// <summary>
        /// Deactivating sends no OnDisable here, unlike Unity.
        /// </summary>
        public void SetActive(bool value) {
            bool enabling = value && !activeSelf;
            activeSelf = value;
            if (enabling) {
                foreach (Component component in components.ToArray()) {
                    component.Send("OnEnable");
                }
            }
        }

        // The host's way to deliver a message such as OnCollisionEnter to every component.
        public void SendMessage(string methodName, object value) {
            foreach (Component component in components.ToArray()) {
                component.Send(methodName, value);
            }
        }

        internal T Add<T>(T component) where T : Component {
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name => gameObject.name;

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        // Calls the handler of that name, private ones too, as Unity does.
        internal void Send(string message, params object[] args) {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }
    }

    public class MonoBehaviour : Component {
        private class Routine {
            public IEnumerator steps;
            public int frame;
            public float time;
        }

        private readonly List<Routine> routines = new List<Routine>();
        internal bool started;

        /// <summary>
        /// Setting enabled sends neither OnEnable nor OnDisable here, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;

        // The first step runs at once; the next after a frame, or after WaitForSeconds' time.
        public void StartCoroutine(IEnumerator routine) {
            Routine added = new Routine { steps = routine };
            routines.Add(added);
            Step(added);
        }

        public void StopAllCoroutines() {
            routines.Clear();
        }

        internal void StepCoroutines() {
            foreach (Routine routine in routines.ToArray()) {
                if (routines.Contains(routine) && PlayerLoop.frame >= routine.frame && PlayerLoop.time >= routine.time) {
                    Step(routine);
                }
            }
        }

        private void Step(Routine routine) {
            if (!routine.steps.MoveNext()) {
                routines.Remove(routine);
                return;
            }
            routine.frame = PlayerLoop.frame + 1;
            routine.time = PlayerLoop.time + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0f);
        }
    }

    public class Transform : Component, IEnumerable {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent { get; private set; }

        public Vector3 localEulerAngles {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        private Matrix4x4 World {
            get {
                Matrix4x4 local = Matrix4x4.CreateScale(localScale) * Matrix4x4.CreateFromQuaternion(localRotation) * Matrix4x4.CreateTranslation(localPosition);
                return parent == null ? local : local * parent.World;
            }
        }

        public Vector3 position {
            get => World.Translation;
            set {
                Matrix4x4.Invert(parent == null ? Matrix4x4.Identity : parent.World, out Matrix4x4 inverse);
                localPosition = System.Numerics.Vector3.Transform(value, inverse);
            }
        }

        public Quaternion rotation {
            get => parent == null ? localRotation : (NQuaternion)parent.rotation * localRotation;
            set => localRotation = parent == null ? value : NQuaternion.Inverse(parent.rotation) * value;
        }

        // Keeps the world position and rotation.
        public void SetParent(Transform parent) {
            // World scale is not kept, unlike Unity's SetParent, which also adjusts localScale.
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Attach(parent);
            position = worldPosition;
            rotation = worldRotation;
        }

        public IEnumerator GetEnumerator() {
            return children.GetEnumerator();
        }

        internal void Attach(Transform parent) {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }
    }
}
