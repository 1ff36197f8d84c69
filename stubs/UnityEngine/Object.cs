// Stand-in for the Unity engine: Object with its fake null, GameObject, Component, Transform and the
// behaviours. The scene graph and the lifecycle live in Player.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
  public class Object
  {
    public virtual string name { get; set; }
    internal bool destroyed;

    // A destroyed object compares equal to null and tests false, as in Unity.
    public static bool operator ==(Object a, Object b)
    {
      bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
      return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

    internal Object Copy() => (Object)MemberwiseClone();
    public override string ToString() => name + " (" + GetType().FullName + ")";

    public static void Destroy(Object o) => Player.destroyQueue.Add(o);
    public static T Instantiate<T>(T original, Transform parent = null) where T : Object => Player.Instantiate(original, parent);
    /// <summary>
    /// Here any object marks its root as kept; Unity honours DontDestroyOnLoad only for root
    /// objects and their components, and warns otherwise.
    /// </summary>
    public static void DontDestroyOnLoad(Object o) => Player.RootOf(o).kept = true;
    public static T[] FindObjectsOfType<T>() where T : Object => Player.Live().SelectMany(g => g.components).OfType<T>().ToArray();
    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
  }

  public sealed class GameObject : Object
  {
    internal readonly List<Component> components = new List<Component>();
    internal bool kept, inScene;
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }
    public GameObject gameObject => this;

    public GameObject(string name) : this(name, true) { }

    internal GameObject(string name, bool inScene)
    {
      this.name = name;
      // Every object gets a RectTransform here, whereas Unity gives objects outside the UI a plain
      // Transform.
      transform = new RectTransform();
      Attach(transform);
      if (inScene) Player.AddRoot(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent ? transform.parent.gameObject.activeInHierarchy : inScene);

    public void SetActive(bool value)
    {
      if (value == activeSelf) return;
      if (!value && activeInHierarchy) Player.Activation(this, false);
      activeSelf = value;
      if (value && activeInHierarchy) Player.Activation(this, true);
    }

    public T AddComponent<T>() where T : Component, new()
    {
      var c = new T();
      Attach(c);
      if (activeInHierarchy && !Player.loading) Player.Wake(c);
      return c;
    }

    internal void Attach(Component c)
    {
      c.gameObject = this;
      components.Add(c);
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
      Player.Tree(this, !includeInactive).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

    /// <summary>
    /// Matches the plain name only; Unity's Find also accepts a slash-separated path.
    /// </summary>
    public static GameObject Find(string name) => Player.Live().FirstOrDefault(g => g.name == name);
    public static GameObject[] FindGameObjectsWithTag(string tag) => Player.Live().Where(g => g.tag == tag).ToArray();
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
  }

  public class Transform : Component
  {
    internal readonly List<Transform> children = new List<Transform>();
    public Transform parent { get; private set; }
    public Vector3 localPosition;
    public int childCount => children.Count;

    public Vector3 position
    {
      // World position here is the sum of local positions; the parents' rotation and scale, which
      // Unity applies, don't exist in this stub.
      get => parent ? parent.position + localPosition : localPosition;
      set => localPosition = parent ? value - parent.position : value;
    }

    public Transform GetChild(int index) => children[index];
    public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

    /// <summary>
    /// localPosition is kept, so the world position changes with the new parent; Unity's SetParent
    /// keeps the world position by default.
    /// </summary>
    public void SetParent(Transform p)
    {
      bool was = gameObject.activeInHierarchy;
      if (parent) parent.children.Remove(this);
      else Player.RemoveRoot(gameObject);
      parent = p;
      if (p) p.children.Add(this);
      else Player.AddRoot(gameObject);
      if (was != gameObject.activeInHierarchy) Player.Activation(gameObject, !was);
    }
  }

  public class RectTransform : Transform
  {
    public Vector2 pivot, sizeDelta;
  }

  public class Behaviour : Component
  {
    internal bool awoken, started;
    bool isEnabled = true;

    public bool enabled
    {
      get => isEnabled;
      set
      {
        if (isEnabled == value) return;
        isEnabled = value;
        if (awoken && gameObject.activeInHierarchy) Player.Send(this, value ? "OnEnable" : "OnDisable");
      }
    }
  }

  public class MonoBehaviour : Behaviour
  {
    public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine);
    public void StopAllCoroutines() => Player.StopCoroutines(this);
  }

  public class ScriptableObject : Object { }

  public interface ISerializationCallbackReceiver
  {
    void OnBeforeSerialize();
    void OnAfterDeserialize();
  }

  [System.AttributeUsage(System.AttributeTargets.Field)]
  public class SerializeField : System.Attribute { }
}
