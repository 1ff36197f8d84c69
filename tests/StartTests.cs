/*
 * Covers the start of the program. Each test starts fresh, loads LogoScene and follows it through
 * the logos, LoadingScene and MainMenuScene by waits and key presses. Screen-mode tests set the
 * profile's FullScreen string and the desktop resolution before loading and check the size and
 * mode chosen. Menu tests click buttons and check the scene and level number they lead to.
 */
using System.IO;
using game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static tests.Game;

namespace tests
{
  // Logos, custom logo, loading screen, screen mode and main menu.
  public class StartTests
  {
    public StartTests() => Fresh();

    [Fact]
    public void LogosFadeAndOnlyTheSkippableOneSkips()
    {
      // At 2 s the studio logo is fully shown. Space moves on to the publisher logo, which starts
      // faded, but a second Space does not skip it. LoadingScene follows two seconds later, and
      // the main menu 1.5 s after that.
      Player.Load("LogoScene");
      Do("wait 2");
      var logo = Find("Logo").GetComponent<Image>();
      Assert.Equal("studio", logo.sprite.name);
      Assert.True(logo.color.a >= 1);
      Do("key Space", "wait 0.1");
      Assert.Equal("publisher", logo.sprite.name);
      Assert.True(logo.color.a < 0.2f);
      Do("wait 1", "key Space");
      Assert.Equal("publisher", logo.sprite.name);
      Do("wait 2");
      Assert.Equal("LoadingScene", Scene);
      Do("wait 1.5");
      Assert.Equal("MainMenuScene", Scene);
    }

    [Fact]
    public void WithoutLogosItGoesStraightOn()
    {
      // An empty streaming assets folder means no logos, so LoadingScene follows within 0.02 s.
      Application.streamingAssetsPath = Directory.CreateTempSubdirectory().FullName;
      Player.Load("LogoScene");
      Do("wait 0.02");
      Assert.Equal("LoadingScene", Scene);
    }

    [Fact]
    public void MenuLogoIsTheCustomLogoAtHalfSize()
    {
      ToMenu();
      var logo = Find("logo").GetComponent<Image>();
      Assert.Equal("logo", logo.sprite.name);
      Assert.Equal(300f, logo.rectTransform.sizeDelta.x);
      Assert.Equal(120f, logo.rectTransform.sizeDelta.y);
    }

    [Fact]
    public void LoadingScreenShowsTheLevelAndActivatesIt()
    {
      ToMenu();
      // The level number is set to 2 by the first check, and the loading screen shows the level's
      // name, quote and photo.
      game.SceneManager.Instance.MoveToScene("level_2");
      Do("wait 0.04");
      Assert.Equal(2, GameController.CurrentLevelNumber);
      Assert.Equal("The Bridge", Text("Name"));
      Assert.Equal("Rocks on the road slow the wise and stop the fool.", Text("QuoteText"));
      Assert.Null(Find("Line"));
      Assert.NotNull(Find("Photo").GetComponent<Image>().sprite);
      var bar = Find("progress").GetComponent<Image>();
      Do("wait 0.2");
      // The bar is partly filled at 0.24 s. The level is active by 0.74 s with its Loading overlay
      // still up, and the overlay is gone 0.5 s later.
      Assert.InRange(bar.fillAmount, 0.1f, 0.9f);
      Do("wait 0.5");
      Assert.Equal("level_2", Scene);
      Assert.NotNull(Find("Loading"));
      Do("wait 0.5");
      Assert.Null(Find("Loading"));
      // A restart also passes through LoadingScene.
      game.SceneManager.Instance.RestartScene();
      Do("wait 0.02");
      Assert.Equal("LoadingScene", Scene);
      Do("wait 1");
      Assert.Equal("level_2", Scene);
    }

    [Fact]
    public void MoveToSceneFastSkipsTheLoadingScreen()
    {
      ToMenu();
      // The level number is set at once, and no 0.02 s step ever shows LoadingScene.
      game.SceneManager.Instance.MoveToSceneFast("level_3", 0);
      Assert.Equal(3, GameController.CurrentLevelNumber);
      for (int i = 0; i < 5; i++)
      {
        Do("wait 0.02");
        Assert.NotEqual("LoadingScene", Scene);
      }
      Assert.Equal("level_3", Scene);
    }

    [Theory]
    [InlineData("1", 1920, 1080, 1920, 1080, true)]
    [InlineData("1", 2560, 1080, 1920, 1080, true)]
    [InlineData("1", 1280, 1024, 1280, 960, true)]
    [InlineData("0", 1920, 1080, 1440, 810, false)]
    public void ScreenModeFollowsTheProfile(string fullScreen, int desktopWidth, int desktopHeight, int width, int height, bool full)
    {
      // Full screen keeps a 1920x1080 desktop and fits others: 2560x1080 gives 1920x1080 and
      // 1280x1024 gives 1280x960. Windowed takes three quarters of each side, so 1920x1080 gives
      // 1440x810.
      ProfileManager.SetString("FullScreen", fullScreen);
      Screen.currentResolution = new Resolution { width = desktopWidth, height = desktopHeight };
      Player.Load("LogoScene");
      Do("wait 0.1");
      Assert.Equal((width, height, full), (Screen.width, Screen.height, Screen.fullScreen));
    }

    [Fact]
    public void SmallDesktopWarnsAndStaysFullScreen()
    {
      // An 800x600 desktop gets no window: full screen stays on, and a warning panel appears with
      // its canvas given a camera.
      ProfileManager.SetString("FullScreen", "0");
      Screen.currentResolution = new Resolution { width = 800, height = 600 };
      Player.Load("LogoScene");
      Do("wait 0.1");
      Assert.True(Screen.fullScreen);
      Assert.Equal("The screen is too small", Text("WarningTitle"));
      Assert.NotNull(Find("WarningPanel(Clone)").GetComponent<Canvas>().worldCamera);
    }

    [Fact]
    public void FullScreenToggleIsFollowedAndSaved()
    {
      Player.Load("LogoScene");
      // The fullscreen command toggles the mode and saves it as "0" or "1"; windowed on the
      // default desktop is 1440x810.
      Do("wait 0.1", "fullscreen");
      Assert.Equal((1440, 810, false), (Screen.width, Screen.height, Screen.fullScreen));
      Assert.Equal("0", ProfileManager.GetString("FullScreen", ""));
      Do("fullscreen");
      Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
      Assert.Equal("1", ProfileManager.GetString("FullScreen", ""));
    }

    [Theory]
    [InlineData("standart_map", "MapScene", 1)]
    [InlineData("ce_map", "MapScene", 1001)]
    [InlineData("all_cartoon", "AllCartoon", 0)]
    [InlineData("collectors_content", "CollectorsContent", 0)]
    public void MenuButtonsLoadTheirScene(string button, string scene, int level)
    {
      ToMenu();
      Do("click " + button, "wait 1.5");
      Assert.Equal(scene, Scene);
      // Only the map buttons set a level number, 1 for the standard map and 1001 for the
      // collection map; 0 skips the check.
      if (level > 0) Assert.Equal(level, GameController.CurrentLevelNumber);
    }

    [Fact]
    public void CollectionMapNeedsLevel61sMedalUnlessCheats()
    {
      ToMenu();
      // Without level 61's medal a close panel appears instead, and closing it stays in the menu.
      // With the medal the map opens at level 1001, and gameplay cheats open it even after Fresh
      // has cleared the medal.
      Do("click collection_map");
      Assert.NotNull(Find("collection_close_panel"));
      Do("click collection_close", "wait 0.1");
      Assert.Equal("MainMenuScene", Scene);
      ProfileManager.SetProperty("level61_medal", 1);
      Do("click collection_map", "wait 1.5");
      Assert.Equal(("MapScene", 1001), (Scene, GameController.CurrentLevelNumber));
      Fresh();
      GameController.IsGamePlayCheats = true;
      ToMenu();
      Do("click collection_map", "wait 1.5");
      Assert.Equal("MapScene", Scene);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
      ToMenu();
      Do("click quit");
      Assert.True(Player.HasQuit);
    }
  }
}
