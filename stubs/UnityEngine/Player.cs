// Stand-in for the Unity engine: the player. It holds the loaded objects, loads scenes from the
// builders that the host registers, sends the lifecycle messages, runs coroutines on frames of
// virtual time and reads the console commands (click, hover, key, wait, fullscreen, quit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
  public sealed class Coroutine
  {
    internal MonoBehaviour owner;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal object wait;
    internal float until;
    internal int frame;
    internal bool done;
  }

  public static class Player
  {
    /// <summary>
    /// Every frame advances virtual time by this fixed 0.02 s, scaled by timeScale for Time.time;
    /// Unity's frames take real, varying time.
    /// </summary>
    public const float Step = 0.02f;
    public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
    public static TextWriter Out = Console.Out;
    public static bool HasQuit { get; internal set; }

    internal static readonly List<GameObject> roots = new List<GameObject>();
    internal static readonly List<Object> destroyQueue = new List<Object>();
    internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
    internal static bool loading;
    internal static string activeScene = "", pendingScene;
    internal static AsyncOperation pendingOperation;
    static int frame;
    static GameObject hovered;

    // A fresh player: nothing loaded, clocks at zero, the desktop at 1920x1080 in full screen.
    public static void Reset()
    {
      foreach (var g in roots.ToList()) Kill(g);
      destroyQueue.Clear();
      loads.Clear();
      coroutines.Clear();
      pendingScene = null;
      HasQuit = false;
      Time.time = Time.unscaledTime = Time.deltaTime = 0;
      Time.timeScale = 1;
      Input.Clear();
      Random.generator = new System.Random(1);
      Screen.currentResolution = new Resolution { width = 1920, height = 1080 };
      Screen.SetResolution(1920, 1080, true);
      Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
    }

    public static void Run(string firstScene, TextReader input)
    {
      Reset();
      Load(firstScene);
      PrintScreen();
      string line;
      while (!HasQuit && (line = input.ReadLine()) != null && line.Trim() != "quit")
      {
        if (line.Trim() == "") continue;
        try { Command(line.Trim()); }
        catch (Exception e) { Out.WriteLine("error: " + e.Message); }
        PrintScreen();
      }
    }

    public static void Command(string line)
    {
      var words = line.Split(' ', 2);
      var arg = words.Length > 1 ? words[1] : "";
      switch (words[0])
      {
        case "click": Click(arg); break;
        case "hover": Hover(arg); break;
        case "key":
          Input.key = Enum.Parse<KeyCode>(arg);
          Frame();
          break;
        case "wait":
          for (float t = float.Parse(arg, CultureInfo.InvariantCulture); t > Step / 2 && !HasQuit; t -= Step) Frame();
          break;
        case "fullscreen":
          Screen.fullScreen = !Screen.fullScreen;
          Frame();
          break;
        default: throw new ArgumentException("unknown command: " + line);
      }
    }

    static void Click(string name)
    {
      var g = GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);
      Input.mouse = true;
      var button = g.GetComponent<Button>();
      var collider = g.GetComponent<Collider2D>();
      // The named object's button or collider gets the click directly, with no ray test against
      // the camera or other objects. In Unity, only the topmost object under the pointer receives
      // it, and a button fires on release.
      if (button && button.enabled && button.interactable) button.onClick.Invoke();
      else if (collider && collider.enabled)
        foreach (var b in g.components.ToList()) Send(b, "OnMouseDown");
      Frame();
    }

    static void Hover(string name)
    {
      // EventTrigger events are invoked directly here, not through an EventSystem and raycaster as
      // in Unity.
      if (hovered && hovered.GetComponent<EventTrigger>()) hovered.GetComponent<EventTrigger>().pointerExit.Invoke();
      hovered = GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);
      if (hovered.GetComponent<EventTrigger>()) hovered.GetComponent<EventTrigger>().pointerEnter.Invoke();
      Frame();
    }

    // Loads a scene at once, as the player does with the first one.
    public static void Load(string name)
    {
      foreach (var g in roots.Where(r => !r.kept).ToList()) Kill(g);
      activeScene = name;
      int kept = roots.Count;
      loading = true;
      try { if (Scenes.TryGetValue(name, out var build)) build(); }
      finally { loading = false; }
      var fresh = roots.Skip(kept).ToList();
      foreach (var r in fresh)
        foreach (var c in r.GetComponentsInChildren<ISerializationCallbackReceiver>(true)) c.OnAfterDeserialize();
      foreach (var r in fresh)
        if (r.activeSelf) Activation(r, true);
    }

    public static void Frame()
    {
      frame++;
      Time.deltaTime = Step * Time.timeScale;
      Time.time += Time.deltaTime;
      Time.unscaledTime += Step;
      foreach (var b in Behaviours())
        if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
        {
          b.started = true;
          Send(b, "Start");
        }
      // Only Update and LateUpdate are sent each frame; Unity also sends FixedUpdate and OnGUI,
      // which no behaviour receives here.
      Each("Update");
      RunCoroutines(false);
      Each("LateUpdate");
      RunCoroutines(true);
      foreach (var op in loads.ToList())
      {
        // Async loads gain 0.3 progress per pass, capped at 0.9, so a load with activation allowed
        // switches scenes on the third frame that processes it; Unity's progress follows the real
        // loading work.
        op.progress = Math.Min(0.9f, op.progress + 0.3f);
        if (op.allowSceneActivation && op.progress >= 0.9f)
        {
          loads.Remove(op);
          pendingScene = op.scene;
          pendingOperation = op;
        }
      }
      var dead = destroyQueue.ToList();
      destroyQueue.Clear();
      foreach (var o in dead) Kill(o);
      if (pendingScene != null)
      {
        var op = pendingOperation;
        Load(pendingScene);
        pendingScene = null;
        pendingOperation = null;
        if (op != null)
        {
          op.isDone = true;
          op.progress = 1;
        }
      }
      Input.Clear();
    }

    // The screen: the scene, the display mode, then each active object that shows something.
    public static void PrintScreen()
    {
      Out.WriteLine($"== {activeScene} {Screen.width}x{Screen.height} {(Screen.fullScreen ? "fullscreen" : "windowed")}");
      foreach (var r in roots.Where(r => r.activeSelf).ToList()) Print(r, 1);
    }

    static void Print(GameObject g, int depth)
    {
      var parts = new List<string>();
      foreach (var c in g.components)
        switch (c)
        {
          case Text t when t.enabled: parts.Add("\"" + t.text + "\""); break;
          case Button b when b.enabled: parts.Add(b.interactable ? "[button]" : "[button, locked]"); break;
          case Image i when i.enabled && i.sprite && i.color.a > 0:
            parts.Add("image " + i.sprite.name + (i.fillAmount < 1 ? $" {(int)(i.fillAmount * 100)}%" : ""));
            break;
          case SpriteRenderer s when s.enabled && s.sprite: parts.Add("sprite " + s.sprite.name); break;
          case Collider2D col when col.enabled: parts.Add("[clickable]"); break;
        }
      if (parts.Count > 0) Out.WriteLine(new string(' ', 2 * depth) + g.name + ": " + string.Join(" ", parts));
      foreach (var t in g.transform.children.ToList())
        if (t.gameObject.activeSelf) Print(t.gameObject, depth + 1);
    }

    internal static void AddRoot(GameObject g)
    {
      roots.Add(g);
      g.inScene = true;
    }

    internal static void RemoveRoot(GameObject g)
    {
      roots.Remove(g);
      g.inScene = false;
    }

    // Takes an object out of the scene: a prefab, which only Instantiate brings in.
    public static void Prefab(GameObject g) => RemoveRoot(g);

    internal static GameObject RootOf(Object o)
    {
      var t = o is GameObject g ? g.transform : ((Component)o).transform;
      while (t.parent) t = t.parent;
      return t.gameObject;
    }

    internal static IEnumerable<GameObject> Tree(GameObject g, bool activeOnly = false)
    {
      yield return g;
      foreach (var t in g.transform.children.ToList())
        if (!activeOnly || t.gameObject.activeSelf)
          foreach (var x in Tree(t.gameObject, activeOnly)) yield return x;
    }

    internal static List<GameObject> Live() => roots.Where(r => r.activeSelf).ToList().SelectMany(r => Tree(r, true)).ToList();

    static List<MonoBehaviour> Behaviours() => Live().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.awoken).ToList();

    static void Each(string message)
    {
      foreach (var b in Behaviours())
        if (b.started && b.enabled && b && b.gameObject.activeInHierarchy) Send(b, message);
    }

    internal static void Send(Component c, string message)
    {
      if (!(c is MonoBehaviour b)) return;
      var type = c.GetType();
      if (!methods.TryGetValue((type, message), out var m))
      {
        // The most derived type's method first, private ones included, as Unity finds them.
        for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
          m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
        methods[(type, message)] = m;
      }
      if (m == null) return;
      try
      {
        if (m.Invoke(c, null) is IEnumerator routine) b.StartCoroutine(routine);
      }
      catch (TargetInvocationException e)
      {
        Out.WriteLine("error: " + e.InnerException);
      }
    }

    internal static void Wake(Component c)
    {
      if (!(c is Behaviour b) || b.awoken) return;
      b.awoken = true;
      Send(b, "Awake");
      if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
    }

    internal static void Activation(GameObject g, bool on)
    {
      if (loading) return;
      foreach (var o in Tree(g, true).ToList())
        foreach (var b in o.components.OfType<Behaviour>().ToList())
          if (on && !b.awoken) Wake(b);
          else if (b.awoken && b.enabled) Send(b, on ? "OnEnable" : "OnDisable");
    }

    internal static void Quit()
    {
      foreach (var b in Behaviours()) Send(b, "OnApplicationQuit");
      HasQuit = true;
    }

    static void Kill(Object o)
    {
      if (o.destroyed) return;
      if (o is Component c)
      {
        if (c is Behaviour b && b.awoken)
        {
          if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
          Send(b, "OnDestroy");
        }
        StopCoroutines(c);
        c.gameObject.components.Remove(c);
      }
      else if (o is GameObject g)
      {
        foreach (var x in Tree(g).ToList())
          foreach (var k in x.components.ToList()) Kill(k);
        foreach (var x in Tree(g).ToList()) x.destroyed = true;
        if (g.transform.parent) g.transform.parent.children.Remove(g.transform);
        else RemoveRoot(g);
      }
      o.destroyed = true;
    }

    internal static T Instantiate<T>(T original, Transform parent) where T : Object
    {
      var source = original as GameObject ?? (original as Component).gameObject;
      var copy = Clone(source);
      copy.name = source.name + "(Clone)";
      if (parent) copy.transform.SetParent(parent);
      else
      {
        AddRoot(copy);
        if (copy.activeInHierarchy) Activation(copy, true);
      }
      if (original is GameObject) return copy as T;
      return (T)(Object)copy.components[source.components.IndexOf(original as Component)];
    }

    static GameObject Clone(GameObject source)
    {
      var copy = new GameObject(source.name, false) { tag = source.tag };
      copy.SetActive(source.activeSelf);
      var t = (RectTransform)copy.transform;
      var s = (RectTransform)source.transform;
      t.localPosition = s.localPosition;
      t.pivot = s.pivot;
      t.sizeDelta = s.sizeDelta;
      foreach (var c in source.components.Skip(1))
      {
        // Components are copied field by field with MemberwiseClone, so lists, events and
        // references to objects in the source hierarchy still point at the originals. Unity's
        // Instantiate gives the copy its own serialized data and remaps references into the new
        // hierarchy.
        var k = (Component)c.Copy();
        if (k is Behaviour b) b.awoken = b.started = false;
        copy.Attach(k);
      }
      foreach (var child in s.children)
      {
        var cc = Clone(child.gameObject);
        cc.transform.SetParent(t);
      }
      return copy;
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
      var c = new Coroutine { owner = owner };
      c.stack.Push(routine);
      coroutines.Add(c);
      Advance(c);
      return c;
    }

    internal static void StopCoroutines(Component owner)
    {
      foreach (var c in coroutines)
        if (c.owner == (object)owner) c.done = true;
    }

    // Runs a coroutine to its next yield; a nested IEnumerator runs at once.
    static void Advance(Coroutine c)
    {
      c.frame = frame;
      while (c.stack.Count > 0)
      {
        bool more;
        try { more = c.stack.Peek().MoveNext(); }
        catch (Exception e)
        {
          Out.WriteLine("error: " + e);
          break;
        }
        if (!more)
        {
          c.stack.Pop();
          continue;
        }
        var y = c.stack.Peek().Current;
        if (y is IEnumerator nested)
        {
          c.stack.Push(nested);
          continue;
        }
        c.wait = y;
        c.until = y is WaitForSeconds w ? Time.time + w.seconds
          : y is WaitForSecondsRealtime r ? Time.unscaledTime + r.seconds : 0;
        return;
      }
      c.done = true;
    }

    static bool Ready(Coroutine c, bool endOfFrame)
    {
      if (c.wait is WaitForEndOfFrame) return endOfFrame;
      if (endOfFrame || c.frame == frame) return false;
      return c.wait switch
      {
        WaitForSeconds _ => Time.time >= c.until,
        WaitForSecondsRealtime _ => Time.unscaledTime >= c.until,
        AsyncOperation op => op.isDone,
        Coroutine other => other.done,
        _ => true
      };
    }

    static void RunCoroutines(bool endOfFrame)
    {
      foreach (var c in coroutines.ToList())
      {
        if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true;
        if (!c.done && Ready(c, endOfFrame)) Advance(c);
      }
      coroutines.RemoveAll(c => c.done);
    }
  }
}
