// Stand-in for the Unity engine: time, input, the display, the application, logging, stored
// preferences, resources, scene loading and the yield instructions of coroutines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
  public static class Time
  {
    public static float timeScale = 1, deltaTime, time;
    internal static float unscaledTime;
  }

  // Unity's numeric values for the keys that the game and the player use.
  public enum KeyCode
  {
    None = 0, Return = 13, Escape = 27, Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    C = 99, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271
  }

  // A key command presses and releases its key within one frame; a click holds mouse button 0
  // down for its frame.
  public static class Input
  {
    internal static KeyCode? key;
    internal static bool mouse;
    public static bool anyKey => key != null || mouse;
    public static bool anyKeyDown => anyKey;
    public static bool GetKeyUp(KeyCode k) => key == k;
    public static bool GetMouseButtonDown(int button) => mouse && button == 0;
    public static bool GetMouseButton(int button) => mouse && button == 0;

    internal static void Clear()
    {
      key = null;
      mouse = false;
    }
  }

  public static class Debug
  {
    public static void Log(object message) => Player.Out.WriteLine("log: " + message);
  }

  public static class Application
  {
    public static string streamingAssetsPath;
    public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game");
    public static void Quit() => Player.Quit();
  }

  public struct Resolution
  {
    public int width, height;
  }

  public static class SleepTimeout
  {
    public const int NeverSleep = -1, SystemSetting = -2;
  }

  // The display: currentResolution is the desktop's size.
  public static class Screen
  {
    public static Resolution currentResolution;
    public static int width, height, sleepTimeout;
    public static bool fullScreen;

    public static void SetResolution(int w, int h, bool full)
    {
      width = w;
      height = h;
      fullScreen = full;
    }
  }

  public static class PlayerPrefs
  {
    static readonly Dictionary<string, int> values = new Dictionary<string, int>();
    public static void SetInt(string key, int value) => values[key] = value;
  }

  // Resources/PATH.json beside the program, its public fields read from the JSON.
  public static class Resources
  {
    public static T Load<T>(string path) where T : Object
    {
      var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
      if (!File.Exists(file)) return null;
      var asset = (T)JsonSerializer.Deserialize(File.ReadAllText(file), typeof(T), new JsonSerializerOptions { IncludeFields = true });
      asset.name = Path.GetFileName(path);
      return asset;
    }

    public static void UnloadUnusedAssets() { }
  }

  public class AsyncOperation
  {
    internal string scene;
    public float progress;
    public bool isDone, allowSceneActivation = true;
  }

  public class WaitForSeconds
  {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
  }

  public class WaitForSecondsRealtime
  {
    internal readonly float seconds;
    public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
  }

  public class WaitForEndOfFrame { }
}

namespace UnityEngine.SceneManagement
{
  public struct Scene
  {
    public string name;
  }

  public static class SceneManager
  {
    public static void LoadScene(string name) => Player.pendingScene = name;
    public static Scene GetActiveScene() => new Scene { name = Player.activeScene };

    public static AsyncOperation LoadSceneAsync(string name)
    {
      var op = new AsyncOperation { scene = name };
      Player.loads.Add(op);
      return op;
    }
  }
}

namespace UnityEngine.Assertions
{
  public static class Assert { }
}
