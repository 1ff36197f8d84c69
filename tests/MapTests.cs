/*
 * Checks the level map against medals saved in the profile. The constructor starts fresh and goes
 * to the main menu. Map writes level<N>_medal properties, loads MapScene and waits briefly so the
 * map builds its buttons from them. The assertions cover which buttons open, their stars, the
 * roads, cartoons, achievements, collector mode, navigation and hover bubbles.
 */
using game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static tests.Game;

namespace tests
{
  // The map of levels: buttons, cartoons, achievements, collection, navigation and bubbles.
  public class MapTests
  {
    public MapTests()
    {
      Fresh();
      ToMenu();
    }

    static void Map(params (int level, int medals)[] medals)
    {
      // For example, (2, 1) writes level2_medal = 1.
      foreach (var (level, count) in medals) ProfileManager.SetProperty("level" + level + "_medal", count);
      Player.Load("MapScene");
      Do("wait 0.02");
    }

    static Button Level(int n) => Find("level_" + n).GetComponent<Button>();

    [Fact]
    public void LevelButtonsShowMedalsAndOpenAfterTheirPrerequisites()
    {
      ProfileManager.SetProperty("Owl (1)", 1);
      Map((1, 3), (2, 1));
      Assert.Equal("star_3", Level(1).GetComponent<Image>().sprite.name);
      // Images on the button beyond its own fixed ones count its medals: 3 for level 1 and 1 for
      // level 2.
      Assert.Equal(3, Level(1).GetComponentsInChildren<Image>().Length - 2);
      Assert.Equal("star_1", Level(2).GetComponent<Image>().sprite.name);
      Assert.Equal(1, Level(2).GetComponentsInChildren<Image>().Length - 1);
      // Level 3 opens because level 2 has a medal; level 102 stays closed.
      Assert.Equal("star_open", Level(3).GetComponent<Image>().sprite.name);
      Assert.True(Level(3).interactable);
      Assert.False(Level(102).interactable);
      // The owl shows because the profile holds Owl (1) = 1, and Road (2) is drawn but Road (3) is
      // not.
      Assert.True(Find("owl").GetComponent<Image>().enabled);
      Assert.NotNull(Find("Road (2)"));
      Assert.Null(Find("Road (3)"));
      // The pointer shares the x of level 3, the newest opened button.
      Assert.Equal(0f, Level(3).transform.position.x);
      Assert.Equal(0f, Find("StandartLevels").transform.Find("pointer").position.x);
    }

    [Fact]
    public void PackedPrerequisitesNeedEveryMedalAndMapCheatsOpenAll()
    {
      ProfileManager.SetProperty("level1_medal", 1);
      Player.Load("MapScene");
      // Set after Load but before the wait, so the map's setup reads it. With 10002 in slot 3,
      // level 3 stays closed on level 1's medal alone and opens once level 2 also has one.
      Object.FindObjectOfType<CMapScene>().standartLevelActivators[3] = 10002;
      Do("wait 0.02");
      Assert.False(Level(3).interactable);
      ProfileManager.SetProperty("level2_medal", 1);
      Player.Load("MapScene");
      Object.FindObjectOfType<CMapScene>().standartLevelActivators[3] = 10002;
      Do("wait 0.02");
      Assert.True(Level(3).interactable);
      GameController.IsMapCheats = true;
      Map();
      Assert.True(Level(102).interactable);
    }

    [Fact]
    public void CartoonsOpenWithTheirLevelsMedal()
    {
      // Level 10's medal opens cartoon_2 but not cartoon_1, and playing it records MapScene as the
      // scene to return to.
      Map((10, 1));
      Assert.True(Find("cartoon_2").GetComponent<Button>().interactable);
      Assert.False(Find("cartoon_1").GetComponent<Button>().interactable);
      Do("click cartoon_2", "wait 1.5");
      Assert.Equal("cartoon_2", Scene);
      Assert.Equal("MapScene", ProfileManager.GetString("AfterCartooneScene", ""));
    }

    [Fact]
    public void AchievementsReachTheAwardsOnce()
    {
      Map((1, 3), (2, 3), (3, 2), (101, 1));
      // A second load still gives 2 for the two 3-medal levels, so awards are not counted twice;
      // level 101's medal gives beer progress 1.
      Map();
      Assert.Equal(2, ProfileManager.GetProperty("ach_stars_progress"));
      Assert.Equal(2, ProfileManager.GetProperty("ach_stars"));
      Assert.Equal(1, ProfileManager.GetProperty("ach_beer_progress"));
    }

    [Fact]
    public void CollectorModeMarksAndReopensTheCollection()
    {
      Map((3, 1));
      Assert.Null(Find("collection_bubble"));
      GameController.IsCollectorMode = true;
      Map();
      Assert.True(Find("collection_mark").GetComponent<Image>().enabled);
      // Entering the map with current level 1002 brings up the CE panel. Its play goes to
      // level_1001, and to level_1002 once both have medals.
      GameController.CurrentLevelNumber = 1002;
      Map();
      Assert.NotNull(Find("CE"));
      Do("click ce_close", "click play", "wait 1.5");
      Assert.Equal(("level_1001", 1001), (Scene, GameController.CurrentLevelNumber));
      Map((1001, 1), (1002, 1));
      Do("click play", "wait 1.5");
      Assert.Equal("level_1002", Scene);
    }

    [Fact]
    public void NavigationButtons()
    {
      Map((1, 1));
      Do("click play", "wait 1.5");
      Assert.Equal(("level_2", 2), (Scene, GameController.CurrentLevelNumber));
      Map();
      // Reload brings back a bubble that a click had removed.
      Do("click gold_star_buble", "click reload", "wait 0.1");
      Assert.NotNull(Find("gold_star_buble"));
      Do("click menu", "wait 1.5");
      Assert.Equal("MainMenuScene", Scene);
      Map();
      Do("click quit");
      Assert.True(Player.HasQuit);
    }

    [Fact]
    public void BubblesShowNamesOfOpenButtonsOnly()
    {
      Map((10, 1));
      Do("hover level_1");
      Assert.Equal("The Old Farm", Text("bubble_text"));
      // Level_2 is closed without level 1's medal, so hovering it shows no bubble.
      Do("hover level_2");
      Assert.Null(Find("MapBubble"));
      Do("hover cartoon_2");
      Assert.Equal("Cartoon 2", Text("bubble_text"));
      Do("click gold_star_buble");
      Assert.Null(Find("gold_star_buble"));
    }
  }
}
