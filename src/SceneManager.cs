/*
 * Persists across scenes and handles scene changes. MoveToScene shows LoadingScene and stores the
 * target in next_scene. StartLoading then loads the target in the background and holds its
 * activation until ActivateScene is called, while GetLoadProgress reports progress.
 * MoveToSceneFast loads the target directly and activates it after a delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace game
{
  public class SceneManager : MonoBehaviour {

    public static SceneManager Instance;

    public string next_scene = "";

    private AsyncOperation async;

    void Awake()
    {
      if (Instance == null) //если такогго объекта не существует
      {
        DontDestroyOnLoad(gameObject);//не уничтожать данный объект при переходах между сценами
        Instance = this;//задать статическую ссылку на объект
        TrySetCurrentLevelNumber(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
      }
      else if (Instance != this) //если объект уже существует
        Destroy(gameObject);//уничтожить
    }

    public void RestartScene()
    {
      MoveToScene(GetActiveSceneName());
    }

    public void MoveToSceneFast(string name, float delay) //минует LoadingScene
    {
      if (name == "")
        return;
      StartCoroutine(DelayedLoad(name, delay));
      TrySetCurrentLevelNumber(name);
    }

    public void MoveToScene(string _name)
    {
      // LoadScene takes effect at the end of the frame, so next_scene is already set when the
      // loading scene starts.
      UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingScene");
      next_scene = _name;
      TrySetCurrentLevelNumber(_name);
    }

    private void TrySetCurrentLevelNumber(string _name)
    {
      // Any name containing evel is read as a level: the first six characters are dropped and the
      // rest is parsed, so Level12 sets level 12. Such names need only digits after the sixth
      // character, or int.Parse throws.
      if (_name.Contains("evel"))
      {
        GameController.CurrentLevelNumber = int.Parse(_name.Remove(0, 6));
      }
    }

    public void StartLoading()
    {
      if (next_scene == "")
        return;
      // Frees memory before the next scene starts loading.
      System.GC.Collect();
      System.GC.WaitForPendingFinalizers();
      Resources.UnloadUnusedAssets();
      StartCoroutine(Load());
    }

    public string GetActiveSceneName()
    {
      return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }

    IEnumerator Load()
    {
      Debug.Log("LOAD " + next_scene);
      async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(next_scene);
      async.allowSceneActivation = false;
      yield return async;
    }

    IEnumerator DelayedLoad(string name, float delay)
    {
      Debug.Log("LOAD " + name);
      async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name);
      async.allowSceneActivation = false;
      yield return new WaitForSeconds(delay);
      async.allowSceneActivation = true;
      yield return async;
    }

    public float GetLoadProgress()
    {
      // Returns -1 when no load has started. While activation is held back, Unity's progress stops
      // at 0.9 instead of reaching 1.
      if (async == null)
        return -1;  
      if (async.isDone)
        return 1;
      return async.progress;
    }

    public void ActivateScene()
    {
      async.allowSceneActivation = true;
    }
  }

}
