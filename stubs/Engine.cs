// Stand-in for the Unity engine (not a rebuild of it): game objects and components, the messages the
// engine sends scripts by name, coroutines, Invoke, and the host's frame loop, Engine.Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
   public class Object
   {
      internal bool destroyed;
      internal virtual bool alive => !destroyed;

      // As in Unity, a destroyed object compares equal to null.
      public static bool operator ==(Object a, Object b) => a is null || !a.alive ? b is null || !b.alive : ReferenceEquals(a, b);
      public static bool operator !=(Object a, Object b) => !(a == b);
      public override bool Equals(object other) => ReferenceEquals(this, other);
      public override int GetHashCode() => base.GetHashCode();

      /// <summary>
      /// Destruction waits for the end of the current Run frame, as in Unity. Remove, however,
      /// sends no OnDisable or OnDestroy, which Unity does send.
      /// </summary>
      public static void Destroy(Object obj) => Engine.doomed.Add(obj);
      /// <summary>
      /// Does nothing here; Unity keeps such an object alive across scene loads.
      /// </summary>
      public static void DontDestroyOnLoad(Object obj) { }

      /// <summary>Copies an object with its children and its components' serialized fields; the copy is active.</summary>
      public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
      {
         var map = new Dictionary<Object, Object>();
         var copy = Copy(original, null, map);
         foreach (var (from, to) in map.Where(pair => pair.Key is Component && !(pair.Key is Transform)))
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
               foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                  if (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly)
                  {
                     var value = f.GetValue(from);
                     f.SetValue(to, value is Object o && map.TryGetValue(o, out var inCopy) ? inCopy : value);
                  }
         copy.transform.position = position;
         copy.transform.rotation = rotation;
         // The copy is always active here, while Unity gives a clone the original's active state.
         copy.SetActive(true);
         return copy;
      }

      static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
      {
         var copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name) { tag = original.tag };
         copy.SetActive(parent != null && original.activeSelf);
         map[original] = copy;
         map[original.transform] = copy.transform;
         if (parent != null) copy.transform.SetParent(parent);
         copy.transform.localPosition = original.transform.localPosition;
         copy.transform.localRotation = original.transform.localRotation;
         copy.transform.localScale = original.transform.localScale;
         foreach (var c in original.components.Where(c => !(c is Transform)))
            map[c] = copy.Add((Component)Activator.CreateInstance(c.GetType(), true));
         foreach (var child in original.transform.children) Copy(child.gameObject, copy.transform, map);
         return copy;
      }
   }

   public sealed class GameObject : Object
   {
      public string name;
      public string tag = "Untagged";
      internal readonly List<Component> components = new List<Component>();
      bool active = true;

      public GameObject(string name = "GameObject")
      {
         this.name = name;
         transform = Add(new Transform());
         Engine.objects.Add(this);
      }

      public Transform transform { get; }
      public bool activeSelf => active;
      public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

      public void SetActive(bool value)
      {
         if (value == active) return;
         var was = activeInHierarchy;
         active = value;
         if (was != activeInHierarchy) Activate(value);
      }

      // Awake and OnEnable on becoming active, OnDisable on becoming inactive, through the children.
      void Activate(bool on)
      {
         foreach (var b in components.OfType<MonoBehaviour>().ToList()) Switch(b, on);
         foreach (var child in transform.children.ToList())
            if (child.gameObject.activeSelf) child.gameObject.Activate(on);
      }

      public T AddComponent<T>() where T : Component, new() => Add(new T());

      internal T Add<T>(T component) where T : Component
      {
         component.gameObject = this;
         components.Add(component);
         if (component is MonoBehaviour b && activeInHierarchy) Switch(b, true);
         return component;
      }

      static void Switch(MonoBehaviour b, bool on)
      {
         if (on && !b.awoken) { b.awoken = true; b.Send("Awake"); }
         b.Send(on ? "OnEnable" : "OnDisable");
      }

      public T GetComponent<T>() => components.Where(c => c.alive).OfType<T>().FirstOrDefault();

      public T GetComponentInChildren<T>()
      {
         var found = GetComponent<T>();
         foreach (var child in transform.children)
            if (found == null) found = child.gameObject.GetComponentInChildren<T>();
         return found;
      }

      public bool CompareTag(string tag) => this.tag == tag;
   }

   public class Component : Object
   {
      public GameObject gameObject { get; internal set; }
      internal override bool alive => !destroyed && gameObject.alive;
      public Transform transform => gameObject.transform;
      public T GetComponent<T>() => gameObject.GetComponent<T>();
      public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
      public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
      public bool CompareTag(string tag) => gameObject.CompareTag(tag);
   }

   public class Behaviour : Component { }

   public class MonoBehaviour : Behaviour
   {
      internal bool awoken, started;
      static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

      // Messages are found by name, private ones too, as Unity does.
      internal object Send(string message, params object[] args)
      {
         var key = (GetType(), message);
         if (!messages.TryGetValue(key, out var method))
            messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
         return method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
      }

      public void Invoke(string methodName, float time) => Engine.Schedule(this, time, () => Send(methodName));
      public void StartCoroutine(string methodName, object value) => StartCoroutine((IEnumerator)Send(methodName, value));

      /// <summary>Runs the routine to its first yield at once, then on from each yield.</summary>
      public void StartCoroutine(IEnumerator routine)
      {
         if (!routine.MoveNext()) return;
         // Routines keep running while their object is inactive and stop only once it is
         // destroyed, whereas Unity stops them when the object is deactivated. A routine started
         // in Update that yields anything but WaitForSeconds resumes in that same frame's timer
         // pass, not on the next frame as in Unity.
         Engine.Schedule(this, routine.Current is WaitForSeconds wait ? wait.seconds : 0, () => StartCoroutine(routine));
      }
   }

   public class WaitForSeconds
   {
      internal readonly float seconds;
      public WaitForSeconds(float seconds) => this.seconds = seconds;
   }

   public static class Time
   {
      /// <summary>Each frame's length; the loop runs at 60 frames a second unless it is set.</summary>
      public static float captureDeltaTime = 1 / 60f;
      /// <summary>
      /// Derived from the frame count, so changing captureDeltaTime rescales time already past;
      /// Unity accumulates time instead.
      /// </summary>
      public static float time => Engine.frame * captureDeltaTime;
      public static float deltaTime => captureDeltaTime;
      /// <summary>
      /// Fixed at 0.02 and read-only, while Unity lets fixedDeltaTime be set.
      /// </summary>
      public static float fixedDeltaTime => 0.02f;
   }

   /// <summary>The host's loop: frames of Time.captureDeltaTime, physics steps of Time.fixedDeltaTime.</summary>
   public static class Engine
   {
      internal static readonly List<GameObject> objects = new List<GameObject>();
      internal static readonly List<Object> doomed = new List<Object>();
      static readonly List<(MonoBehaviour owner, float at, Action run)> timers = new List<(MonoBehaviour, float, Action)>();
      internal static int frame, steps;

      public static IEnumerable<GameObject> Objects => objects;

      internal static List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

      internal static void Schedule(MonoBehaviour owner, float delay, Action run) => timers.Add((owner, Time.time + delay, run));

      public static void Run(float seconds)
      {
         for (var end = frame + (int)Math.Round(seconds / Time.deltaTime); frame < end && !Application.quitting;)
         {
            frame++;
            foreach (var b in Live<MonoBehaviour>().Where(b => !b.started)) { b.started = true; b.Send("Start"); }
            while ((steps + 1) * Time.fixedDeltaTime <= Time.time + 1e-4f)
            {
               steps++;
               foreach (var b in Live<MonoBehaviour>()) b.Send("FixedUpdate");
               Physics.Step(Time.fixedDeltaTime);
            }
            foreach (var b in Live<MonoBehaviour>().Where(b => b.started)) b.Send("Update");
            foreach (var timer in timers.Where(t => t.at <= Time.time + 1e-4f).ToList())
            {
               timers.Remove(timer);
               if (timer.owner != null) timer.run();
            }
            DG.Tweening.DOTween.Update(Time.deltaTime);
            foreach (var obj in doomed.ToList()) Remove(obj);
            doomed.Clear();
         }
      }

      static void Remove(Object obj)
      {
         obj.destroyed = true;
         if (obj is Component c) c.gameObject.components.Remove(c);
         if (!(obj is GameObject go)) return;
         objects.Remove(go);
         go.transform.SetParent(null);
         foreach (var child in go.transform.children.ToList()) Remove(child.gameObject);
      }

      /// <summary>Destroys everything, so that a fresh scene can be built.</summary>
      public static void Reset()
      {
         foreach (var go in objects) go.destroyed = true;
         objects.Clear();
         doomed.Clear();
         timers.Clear();
         DG.Tweening.DOTween.tweens.Clear();
         Physics.touching.Clear();
         frame = steps = 0;
         Time.captureDeltaTime = 1 / 60f;
         Application.quitting = false;
         Random.generator = new System.Random(1);
      }
   }

   [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
   /// <summary>
   /// Does nothing here; Unity adds the named component when this one is added.
   /// </summary>
   [AttributeUsage(AttributeTargets.Class)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
   [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}

namespace UnityEngine.Serialization
{
   [AttributeUsage(AttributeTargets.Field)] public class FormerlySerializedAs : Attribute { public FormerlySerializedAs(string oldName) { } }
}
