using System.IO;
using game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
  // A fresh player and profile for each test, the example's scenes, and the player's commands.
  public static class Game
  {
    public static StringWriter Output;

    public static void Fresh()
    {
      Player.Out = Output = new StringWriter();
      example.Scenes.Register();
      Player.Reset();
      Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
      ProfileManager.DeleteAllProperty();
      GameController.IsGamePlayCheats = GameController.IsMapCheats = GameController.IsCollectorMode = false;
    }

    // From the start to the main menu, past the logos and the loading screen.
    public static void ToMenu()
    {
      Player.Load("LogoScene");
      Do("wait 8");
    }

    // A level through the loading screen: its start panel shows; Play closes it and its dialog.
    public static void Open(string scene)
    {
      ToMenu();
      game.SceneManager.Instance.MoveToScene(scene);
      Do("wait 1.5");
    }

    public static void Play(string scene = "level_1")
    {
      Open(scene);
      Do("click start_close");
      while (Find("next")) Do("click next");
      Do("wait 0.1");
    }

    public static void Do(params string[] commands)
    {
      foreach (var command in commands) Player.Command(command);
    }

    public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    public static GameObject Find(string name) => GameObject.Find(name);
    public static string Text(string name) => Find(name).GetComponent<Text>().text;
  }
}
