// Stand-in for the Unity engine: cameras, canvases, sprites, colliders, animators, the sound device
// (a clip that plays is printed), UI components, events and the event trigger.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
  public class Camera : Behaviour
  {
    public static Camera current;
    public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
    public static void SetupCurrent(Camera camera) => current = camera;
  }

  public class Canvas : Behaviour
  {
    public Camera worldCamera;
  }

  public class Texture2D : Object
  {
    public int width, height;
    public Texture2D(int width, int height) { this.width = width; this.height = height; }

    // Reads the size from a PNG's header.
    public bool LoadImage(byte[] data)
    {
      // Only PNG data is accepted here, and only its size is read; Unity's LoadImage also takes
      // JPG and loads the pixels.
      if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
      width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
      height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
      return true;
    }
  }

  /// <summary>
  /// Create here ignores the texture and pixelsPerUnit, which in Unity give the sprite its pixels
  /// and world size.
  /// </summary>
  public class Sprite : Object
  {
    public Rect rect;
    public Vector2 pivot;

    // The pivot is given as a fraction of the rect and kept in pixels.
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
      new Sprite { rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
  }

  public class SpriteRenderer : Behaviour
  {
    public Sprite sprite;
    public Color color = Color.white;
  }

  public class SpriteMask : Behaviour
  {
    public float alphaCutoff;
  }

  public class Collider2D : Behaviour { }

  public class Animator : Behaviour
  {
    readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
    public void SetBool(string name, bool value) => bools[name] = value;
    public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
  }

  public class AudioClip : Object { }

  public class AudioSource : Behaviour
  {
    public float volume = 1;
    /// <summary>
    /// The source's volume is not applied to the printed sound; Unity scales a one-shot by it.
    /// </summary>
    public void PlayOneShot(AudioClip clip) => PlayClipAtPoint(clip, Vector3.zero);
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Player.Out.WriteLine("sound: " + clip.name);
  }
}

namespace UnityEngine.UI
{
  public class Text : Behaviour
  {
    public string text = "";
  }

  public class Image : Behaviour
  {
    public Sprite sprite;
    public Color color = Color.white;
    public float fillAmount = 1;
    public RectTransform rectTransform => (RectTransform)transform;

    public void SetNativeSize()
    {
      if (sprite) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
    }
  }

  public class Button : Behaviour
  {
    public bool interactable = true;
    public UnityEvent onClick = new UnityEvent();
  }

  public class ScrollRect : Behaviour
  {
    public Vector2 normalizedPosition;
  }
}

namespace UnityEngine.Events
{
  public delegate void UnityAction();

  public class UnityEvent
  {
    readonly List<UnityAction> calls = new List<UnityAction>();
    public void AddListener(UnityAction call) => calls.Add(call);
    public void Invoke() => calls.ToList().ForEach(call => call());
  }
}

namespace UnityEngine.EventSystems
{
  // Pointer enter and exit, as an EventTrigger's entries call them.
  public class EventTrigger : MonoBehaviour
  {
    public UnityEvent pointerEnter = new UnityEvent(), pointerExit = new UnityEvent();
  }
}
