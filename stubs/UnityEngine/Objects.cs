// Stand-in for Unity: objects, components and behaviours, with only the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Object {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool Gone(Object o) => o is null || o.destroyed;

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && Gone(this);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) {
            if (!Gone(obj)) {
                Host.toDestroy.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target) {
            GameObject gameObject = target as GameObject ?? ((Component)target).gameObject;
            // The root of the target's hierarchy is marked even when target is a child; Unity
            // applies DontDestroyOnLoad only to root objects and warns otherwise.
            gameObject.transform.root.gameObject.kept = true;
        }

        /// <summary>Clones the object with its children and components; the clone wakes at once.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            // The rotation argument is ignored, and original must be a GameObject or the cast
            // throws; Unity applies the rotation, and for a component it clones that component's
            // GameObject and returns the copied component.
            GameObject clone = ((GameObject)original).Clone(null);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.AwakeTree();
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Object {
            return Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;
        public string tag = "Untagged";
        public readonly Transform transform;

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) {
            // Awake does not run here when the component is added; Unity calls Awake at once for a
            // component added to an active GameObject.
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>Awake runs at once for the behaviours that wake up with this.</summary>
        public void SetActive(bool value) {
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive) {
                AwakeTree();
            }
        }

        internal void AwakeTree() {
            if (!activeInHierarchy) {
                return;
            }
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) {
                behaviour.AwakeOnce();
            }
            foreach (Transform child in transform) {
                child.gameObject.AwakeTree();
            }
        }

        /// <summary>Calls the method of that name, of any visibility, on every behaviour, as animation events do.</summary>
        public void SendMessage(string methodName, object value = null) {
            // Here a name that no behaviour has is ignored without a word, while Unity by default
            // logs an error that the message had no receiver.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) {
                behaviour.Call(methodName, value);
            }
        }

        /// <summary>
        /// The whole name is compared here and slashes are not walked as a path, while Unity treats
        /// a name with slashes as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) => Host.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        internal GameObject Clone(Transform parent) {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            foreach (Component component in components.Where(c => !(c is Transform))) {
                Component componentCopy = component.Copy();
                componentCopy.gameObject = copy;
                copy.components.Add(componentCopy);
            }
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.eulerAngles = transform.eulerAngles;
            foreach (Transform child in transform) {
                child.gameObject.Clone(copy.transform);
            }
            return copy;
        }

        internal void DestroyNow() {
            foreach (Transform child in transform) {
                child.gameObject.DestroyNow();
            }
            transform.SetParent(null);
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            Host.objects.Remove(this);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// Fields are copied shallowly, so in a clone a reference to another object of the original
        /// hierarchy still points at the original; Unity remaps such references to the copies.
        /// </summary>
        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken;
        internal bool started;

        internal override Component Copy() {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy.awoken = copy.started = false;
            return copy;
        }

        internal void AwakeOnce() {
            if (!awoken) {
                awoken = true;
                Call("Awake");
            }
        }

        MethodInfo FindMethod(string methodName, bool withArgument) {
            for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType) {
                MethodInfo[] methods = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == methodName && m.GetParameters().Length <= 1).ToArray();
                if (methods.Length > 0) {
                    return methods.FirstOrDefault(m => m.GetParameters().Length == (withArgument ? 1 : 0)) ?? methods[0];
                }
            }
            return null;
        }

        /// <summary>Calls a method by name as the engine does; an exception is printed and the frame goes on, as in Unity.</summary>
        internal object Call(string methodName, object value = null) {
            MethodInfo method = FindMethod(methodName, value != null);
            if (method == null) {
                return null;
            }
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length == 1 && value is string text && parameters[0].ParameterType != typeof(string)) {
                value = Convert.ChangeType(text, parameters[0].ParameterType, CultureInfo.InvariantCulture);
            }
            try {
                return method.Invoke(this, parameters.Length == 0 ? null : new[] { value });
            } catch (TargetInvocationException e) {
                Console.WriteLine("Exception in " + GetType().Name + "." + methodName + ": " + e.InnerException);
                return null;
            }
        }

        /// <summary>Runs at once up to the first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) {
            Coroutine coroutine = new Coroutine(this, routine);
            coroutine.Step();
            if (!coroutine.done) {
                Host.coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Call(methodName));
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float until;

        public WaitForSeconds(float seconds) {
            // The wait is timed from when the instruction is created; Unity counts it from when
            // the coroutine yields it.
            until = Time.time + seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        internal int steppedInFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Stopped => owner.gameObject == null || !owner.gameObject.activeInHierarchy;

        internal bool Ready => routine.Current switch {
            WaitForSeconds wait => Time.time >= wait.until - 0.0001f,
            Coroutine other => other.done,
            AsyncOperation operation => operation.isDone,
            _ => steppedInFrame != Host.frameCount
        };

        /// <summary>Goes on to the next yield; a coroutine that it waits for and that has already ended lets it go on at once.</summary>
        internal void Step() {
            steppedInFrame = Host.frameCount;
            do {
                if (Stopped || !routine.MoveNext()) {
                    done = true;
                    return;
                }
            } while (routine.Current is Coroutine other && other.done);
        }
    }
}
