// Stand-in for Unity's engine (UnityEngine), not the engine: objects, components and the life cycle
// that Unity runs for them, as far as the game's scripts and the example host use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
  public class Object {
    public virtual string name { get; set; }
    internal bool destroyed;
    static readonly List<GameObject> pending = new List<GameObject> ();

    // As in Unity, a destroyed object compares equal to null.
    public static bool operator == (Object a, Object b) {
      bool aNull = (object) a == null || a.destroyed, bNull = (object) b == null || b.destroyed;
      return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
    }
    public static bool operator != (Object a, Object b) { return !(a == b); }
    public override bool Equals (object other) { return ReferenceEquals (this, other); }
    public override int GetHashCode () { return base.GetHashCode (); }

    public static T Instantiate<T> (T original) where T : Object { return Instantiate (original, null); }

    // Copies the whole hierarchy with its components; fields that point inside it point at the copies.
    public static T Instantiate<T> (T original, Transform parent) where T : Object {
      GameObject source = original as GameObject ?? ((Component) (Object) original).gameObject;
      var map = new Dictionary<Object, Object> ();
      GameObject copy = Clone (source, parent, map);
      foreach (Object o in map.Values)
        if (o is Component && !(o is Transform)) Remap (o, map);
      copy.Refresh ();
      return (T) map [original];
    }

    static GameObject Clone (GameObject source, Transform parent, Dictionary<Object, Object> map) {
      // The copy keeps the source's name, where Unity's Instantiate appends "(Clone)" to it.
      var go = new GameObject (source.name) { tag = source.tag, active = source.active };
      Transform from = source.transform;
      if (from is RectTransform rect) go.AddComponent<RectTransform> ().sizeDelta = rect.sizeDelta;
      go.transform.localPosition = from.localPosition;
      go.transform.localRotation = from.localRotation;
      go.transform.localScale = from.localScale;
      go.transform.SetParent (parent);
      map [source] = go;
      map [from] = go.transform;
      foreach (Component c in source.components)
        if (!(c is Transform)) go.components.Add ((Component) (map [c] = c.Copy (go)));
      foreach (Transform child in from.children) Clone (child.gameObject, go.transform, map);
      return go;
    }

    static void Remap (Object target, Dictionary<Object, Object> map) {
      for (Type type = target.GetType (); type != typeof (Component); type = type.BaseType)
        foreach (FieldInfo f in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          object value = f.GetValue (target);
          if (value is Object o && map.TryGetValue (o, out Object copy)) f.SetValue (target, copy);
          else if (value is Object[] array) {
            array = (Object[]) array.Clone ();
            for (int i = 0; i < array.Length; i++)
              if ((object) array [i] != null && map.TryGetValue (array [i], out copy)) array [i] = copy;
            f.SetValue (target, array);
          }
        }
    }

    // Takes effect at the end of the step.
    public static void Destroy (Object obj) {
      // Destroy on a component takes its whole GameObject here, while in Unity it removes only
      // that component.
      pending.Add (obj as GameObject ?? ((Component) obj).gameObject);
    }

    internal static void FlushDestroys () {
      GameObject[] now = pending.ToArray ();
      pending.Clear ();
      foreach (GameObject go in now) DestroyNow (go);
      GameObject.all.RemoveAll (go => go.destroyed);
    }

    internal static void DestroyNow (GameObject go) {
      if (go.destroyed) return;
      foreach (Transform child in go.transform.children.ToArray ()) DestroyNow (child.gameObject);
      foreach (Component c in go.components) {
        if (c is MonoBehaviour b && b.awoken) EngineLoop.Call (b, "OnDestroy");
        c.destroyed = true;
      }
      go.transform.SetParent (null);
      go.destroyed = true;
    }

    public static void DontDestroyOnLoad (Object target) {
      (target as GameObject ?? ((Component) target).gameObject).persistent = true;
    }

    public static Object FindObjectOfType (Type type) {
      Object[] found = FindObjectsOfType (type);
      return found.Length > 0 ? found [0] : null;
    }

    public static Object[] FindObjectsOfType (Type type) {
      var found = new List<Object> ();
      foreach (GameObject go in GameObject.all)
        if (!go.destroyed && go.activeInHierarchy)
          foreach (Component c in go.components) if (type.IsInstanceOfType (c)) found.Add (c);
      return found.ToArray ();
    }
  }

  public sealed class GameObject : Object {
    internal static readonly List<GameObject> all = new List<GameObject> ();
    // While a scene is being built, Awake and OnEnable wait until it is whole.
    internal static bool loading;
    internal readonly List<Component> components = new List<Component> ();
    internal bool active = true, persistent;
    public string tag = "Untagged";

    public GameObject (string name) {
      this.name = name;
      components.Add (new Transform { gameObject = this });
      all.Add (this);
    }

    public Transform transform { get { return (Transform) components [0]; } }
    public bool activeSelf { get { return active; } }
    public bool activeInHierarchy {
      get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
    }

    public void SetActive (bool value) {
      if (active == value) return;
      active = value;
      Refresh ();
    }

    // Runs Awake (once) and OnEnable for behaviours that have become active in the hierarchy, and
    // stops the coroutines of those that no longer are.
    internal void Refresh () {
      if (loading) return;
      foreach (Component c in components.ToArray ()) {
        bool live = activeInHierarchy;
        if (!(c is MonoBehaviour b) || b.live == live) continue;
        b.live = live;
        // Unity calls OnDisable when a behaviour leaves the active hierarchy and before OnDestroy;
        // this stub never calls OnDisable and only drops the coroutines.
        if (!live) {
          b.routines.Clear ();
          continue;
        }
        if (!b.awoken) {
          b.awoken = true;
          EngineLoop.Call (b, "Awake");
        }
        EngineLoop.Call (b, "OnEnable");
      }
      foreach (Transform child in transform.children.ToArray ()) child.gameObject.Refresh ();
    }

    public T AddComponent<T> () where T : Component, new () {
      T c = new T { gameObject = this };
      if (c is Transform t) t.Replace (transform);
      else components.Add (c);
      Refresh ();
      return c;
    }

    public T GetComponent<T> () {
      foreach (Component c in components) if (c is T found) return found;
      return default (T);
    }

    public static GameObject Find (string name) {
      foreach (GameObject go in all) if (go.name == name && !go.destroyed && go.activeInHierarchy) return go;
      return null;
    }

    public void SendMessage (string methodName, object value) {
      foreach (Component c in components.ToArray ()) if (c is MonoBehaviour b) EngineLoop.Call (b, methodName, value);
    }
  }

  public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform { get { return gameObject.transform; } }
    public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
    public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

    public T GetComponent<T> () { return gameObject.GetComponent<T> (); }

    internal virtual Component Copy (GameObject owner) {
      // MemberwiseClone copies every field, private and non-serialized ones included, where
      // Unity's Instantiate copies only serialized fields.
      var c = (Component) MemberwiseClone ();
      c.gameObject = owner;
      return c;
    }
  }

  public class MonoBehaviour : Component {
    internal bool awoken, started, live;
    internal List<Routine> routines = new List<Routine> ();

    internal override Component Copy (GameObject owner) {
      var b = (MonoBehaviour) base.Copy (owner);
      b.awoken = b.started = b.live = false;
      b.routines = new List<Routine> ();
      return b;
    }

    // Runs at once up to its first yield, then on from the loop.
    public void StartCoroutine (IEnumerator routine) {
      // Unity's StartCoroutine returns a Coroutine handle; this one returns nothing.
      var r = new Routine { body = routine, born = EngineLoop.frame };
      if (r.Next ()) routines.Add (r);
    }

    public void Invoke (string methodName, float time) {
      StartCoroutine (InvokeAfter (methodName, time));
    }

    IEnumerator InvokeAfter (string methodName, float time) {
      yield return new WaitForSeconds (time);
      EngineLoop.Call (this, methodName);
    }

    internal void RunRoutines (bool endOfFrame) {
      foreach (Routine r in routines.ToArray ())
        if (live && r.endOfFrame == endOfFrame && r.Due () && !r.Next ()) routines.Remove (r);
    }
  }

  internal class Routine {
    internal IEnumerator body;
    internal int born;
    internal float wait;
    internal bool endOfFrame;

    internal bool Due () {
      if (endOfFrame) return true;
      if (born == EngineLoop.frame) return false;
      wait -= Time.deltaTime;
      return wait < 0.001f;
    }

    internal bool Next () {
      if (!body.MoveNext ()) return false;
      wait = body.Current is WaitForSeconds w ? w.seconds : 0;
      endOfFrame = body.Current is WaitForEndOfFrame;
      return true;
    }
  }

  public class WaitForSeconds {
    internal readonly float seconds;
    public WaitForSeconds (float seconds) { this.seconds = seconds; }
  }

  public class WaitForEndOfFrame { }
}
