/*
 * Drives level scenes end to end. The constructor gives each test a fresh player and profile. Each
 * test runs level_1, or level_0 for cheats, through the Game helpers' click, wait and key
 * commands. It then asserts on the CLevelController singleton, on scene objects found by name, on
 * profile properties and on the sound lines in the captured output. Player, profile and
 * GameController flags are static and shared, so the tests rely on Fresh resetting them and on the
 * assembly running tests one at a time.
 */
using System.Linq;
using game;
using GameData;
using Interactable;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static tests.Game;

namespace tests
{
  // A level: its start, the objects, the economy, completion and the cheats.
  public class LevelTests
  {
    /// <summary>
    /// Read anew on each use, so after the second Fresh and Play in the cheats test it gives the
    /// new level's controller.
    /// </summary>
    static CLevelController level => CLevelController.Instance;
    /// <summary>
    /// First throws when no base resource has the name, so the test fails at once.
    /// </summary>
    static Sprite Res(string name) => ResourceList.BaseResources.First(s => s.name == name);
    static InteractableObject Thing(string name) => Find(name).GetComponent<InteractableObject>();

    public LevelTests() => Fresh();

    [Fact]
    public void LevelStartsFrozenWithItsStartPanelThenTheDialog()
    {
      Open("level_1");
      // Four counters in base-resource order, index 0 gold and index 1 wood, so level_1 starts
      // with 20 gold, no wood, 20 of the third and none of the fourth.
      Assert.Equal(new[] { "20", "0", "20", "0" }, level.resource_text.Select(t => t.text));
      Assert.Equal("The Old Farm", Text("level_number_text"));
      // Time stands still under the start panel and reaches 1 only after the panel and both dialog
      // pages close.
      Assert.Equal(0, Time.timeScale);
      Assert.Equal(7, level.LevelObjectsList.Count);
      Assert.NotNull(Find("farm").transform.Find("marker_V(Clone)"));
      Assert.True(Find("bridge_point").GetComponent<Point>().IsBlocked);
      Assert.Equal(Find("station").transform.position.x, Find("wagon").transform.position.x);
      Assert.Null(Find("fireworks"));
      Do("click start_close");
      Assert.Equal("Welcome, my lord! The farm and the sawmill are yours.", Text("phrase"));
      Do("click next", "click next");
      Assert.Equal(1, Time.timeScale);
      // Fresh routes Player.Out into Output, where sounds appear as "sound: name" lines.
      Assert.Contains("sound: level_start", Output.ToString());
    }

    [Fact]
    public void ClickingObjectsPaysEarnsAndMovesOn()
    {
      Play();
      // With a flat bonus of 2, the farm adds 17 food, taking it from 20 to 37, and the last
      // income label reads 17.
      level.AddBonusIncomeResource(Res("food"), 2);
      Do("click farm");
      Assert.Equal("37", level.resource_text[2].text);
      Assert.Equal("17", Find("incomes").GetComponentsInChildren<Text>().Last().text);
      // The house click changes no counter; instead an exclamation marks the sawmill, and none is
      // left on the farm.
      Do("click house");
      Assert.Equal("37", level.resource_text[2].text);
      Assert.NotNull(Find("sawmill").transform.Find("exclamation(Clone)"));
      Assert.Null(Find("farm").transform.Find("exclamation(Clone)"));
      // After two sawmill runs the house goes through: gold and wood read 10 each and one key is
      // held. The house keeps no state, and its objective and the builder achievement advance.
      Do("click sawmill", "click sawmill", "click house");
      Assert.Equal(("10", "10", "1"), (level.resource_text[0].text, level.resource_text[1].text, Text("key")));
      Assert.Null(Thing("house").CurrentState);
      Assert.Equal("house: 1/1\nrocks: 0/1", Text("objectives"));
      Assert.Equal(1, ProfileManager.GetProperty("ach_builder_progress"));
      Do("click tower");
      // The hero walking to the tower's x with its work flag on shows the tower is being worked.
      Assert.Equal(Find("tower").transform.position.x, Find("hero").transform.position.x);
      Assert.True(Find("hero").GetComponent<Animator>().GetBool("work"));
      Do("click menu", "click farm");
      Assert.Equal("grow", Thing("farm").CurrentState.StateName);
      Assert.Equal(1, level.GetObjectCount("farm", "grow"));
    }

    [Fact]
    public void EconomyCalls()
    {
      Play();
      // The key is a sprite made on the spot, outside the base resources, so it goes to the
      // inventory.
      Sprite gold = Res("gold"), wood = Res("wood"), key = Sprite.Create(null, default, default);
      key.name = "key";
      var price = new ResourceList(new[] { 10, 10 });
      Assert.False(level.EnoughResources(price));
      // The deficit lists only short resources, as held minus needed: wood gives 0 - 10 = -10, and
      // gold, which covers its 10, is absent.
      Assert.Equal(-10, level.GetResourcesDeficit(price)[wood]);
      Assert.False(level.GetResourcesDeficit(price).ContainsKey(gold));
      // A failed PayPrice takes nothing; gold stays 20 until the 5-gold price succeeds and leaves
      // 15.
      Assert.False(level.PayPrice(price));
      // A request for 0 wood fails while wood is 0, yet 20 of 20 gold passes and 21 fails.
      Assert.True(level.EnoughResource(gold, 20) && !level.EnoughResource(gold, 21) && !level.EnoughResource(wood, 0));
      Assert.True(level.PayPrice(new ResourceList(new[] { 5 })));
      Assert.Equal("15", level.resource_text[0].text);
      var bonus = new ResourceList(new[] { 0, 3 });
      // The bonus list is added on top and shown apart: wood becomes 10 + 3 = 13, and the label
      // reads 10+3.
      level.AddResource(new ResourceList(new[] { 0, 10 }), Vector3.zero, bonus);
      Assert.Equal("13", level.resource_text[1].text);
      Assert.Equal("10+3", Find("incomes").GetComponentsInChildren<Text>().Last().text);
      // With 25 percent and a flat 2 on gold, 10 gold yields 14, and a list with no gold yields 0.
      // A repeat call still gives 14, so the bonus is not used up. Wood, with no bonus, passes 7
      // through.
      level.AddBonusIncomeResourcePercent(gold, 25);
      level.AddBonusIncomeResource(gold, 2);
      Assert.Equal(14, level.UseAllIncomeResourcesBonus(new ResourceList(new[] { 10, 0 }))[gold]);
      Assert.Equal(0, level.UseAllIncomeResourcesBonus(new ResourceList(new[] { 0 }))[gold]);
      Assert.Equal(14, level.UseAllIncomeResourcesBonus(gold, 10));
      Assert.Equal(7, level.UseAllIncomeResourcesBonus(wood, 7));
      level.AddResource(new ResourceList { [key] = 2 }, Vector3.zero);
      Assert.Equal(2, level.GetInventoryObjectCount(key));
      // A null resource counts 0 instead of failing.
      Assert.Equal(0, level.GetInventoryObjectCount(null));
      var award = Sprite.Create(null, default, default);
      award.name = "ach_test";
      // A hidden award named ach_test is counted in the inventory and sets ach_test_progress to 4,
      // while the visible gold counter stays 15.
      level.AddHiddenResources(new ResourceList { [award] = 4 });
      Assert.Equal(4, level.GetInventoryObjectCount(award));
      Assert.Equal(4, ProfileManager.GetProperty("ach_test_progress"));
      Assert.Equal("15", level.resource_text[0].text);
      // The random reward is checked by totals. Its amount, read from the income label, is a
      // multiple of 5 from 20 to 50, and it raises both the inventory sum and the displayed sum by
      // exactly that much.
      var total = ResourceList.BaseResources.Sum(level.GetInventoryObjectCount);
      level.AddRandomRes(Vector3.zero);
      var amount = int.Parse(Find("incomes").GetComponentsInChildren<Text>().Last().text);
      Assert.True(amount >= 20 && amount <= 50 && amount % 5 == 0);
      Assert.Equal(total + amount, ResourceList.BaseResources.Sum(level.GetInventoryObjectCount));
      Assert.Equal(total + amount, level.resource_text.Sum(t => int.Parse(t.text)));
    }

    [Fact]
    public void ObjectQueriesAndAlarms()
    {
      Play();
      // Without a state every farm counts. With a state only objects in it count, and an empty
      // state still matches the castle.
      Assert.Equal(1, level.GetObjectCount("farm"));
      Assert.Equal(1, level.GetObjectCount("farm", "grow"));
      Assert.Equal(0, level.GetObjectCount("castle", "grow"));
      Assert.Equal(1, level.GetObjectCount("castle", ""));
      Assert.Equal("rocks", level.GetObjectByPlacePos(Find("bridge_point").GetComponent<Point>()).Name);
      level.ShowDanger(Find("bridge_point").GetComponent<Point>());
      Assert.NotNull(Find("rocks").transform.Find("exclamation(Clone)"));
      // The big hero's alarm marks the tower and the worker's tints the worker yellow; both end
      // within 2.1 s.
      level.AlarmBuildingContainsHero(E_PEOPLE_TYPE.E_HERO_BIG);
      Assert.NotNull(Find("tower").transform.Find("exclamation(Clone)"));
      Assert.Equal(Color.white, Find("worker").GetComponent<SpriteRenderer>().color);
      level.AlarmBuildingContainsHero(E_PEOPLE_TYPE.E_WORKER);
      Assert.Equal(Color.yellow, Find("worker").GetComponent<SpriteRenderer>().color);
      Do("wait 2.1");
      Assert.Null(Find("exclamation(Clone)"));
      Assert.Equal(Color.white, Find("worker").GetComponent<SpriteRenderer>().color);
      Assert.False(level.IsUIPanelVisible());
      Do("click menu");
      Assert.True(level.IsUIPanelVisible());
    }

    [Fact]
    public void CompletingTheLevelEndsItThenShowsTheResult()
    {
      Play();
      // These five clicks meet both objectives, house and rocks, and end the level.
      Do("click farm", "click sawmill", "click sawmill", "click house", "click rocks");
      Assert.Equal("Well done! The road is open.", Text("phrase"));
      // On completion objects stop taking clicks, the tutorial and hint go, level_end plays and
      // the UI panel is up.
      Assert.False(Find("farm").GetComponent<Collider2D>().enabled);
      Assert.Null(Find("tutorial"));
      Assert.Null(Find("hint"));
      Assert.Contains("sound: level_end", Output.ToString());
      Assert.True(level.IsUIPanelVisible());
      Do("click next", "wait 0.2");
      Assert.Equal(Find("finish").transform.position.x, Find("hero").transform.position.x);
      Assert.True(Find("hero").GetComponent<Animator>().GetBool("dance"));
      Assert.False(Find("finish").transform.Find("marker_V(Clone)").GetComponent<SpriteRenderer>().enabled);
      // The result panel appears between 9.7 and 10.2 s after the dialog closes.
      Do("wait 9.5");
      Assert.Null(Find("level_result_panel"));
      Do("wait 0.5");
      Assert.NotNull(Find("level_result_panel"));
      Do("click continue_button", "wait 1.5");
      Assert.Equal("MapScene", Scene);
      Assert.True(Find("level_2").GetComponent<Button>().interactable);
      Assert.Equal("star_3", Find("level_1").GetComponent<Image>().sprite.name);
    }

    [Theory]
    [InlineData("Restart", "level_1")]
    [InlineData("MapScene", "MapScene")]
    public void ResultButtonsLoadTheirScene(string button, string scene)
    {
      Play();
      // SetLevelComplete ends the level without the objectives, and wait 11 outlasts the delay
      // before the result panel.
      level.SetLevelComplete();
      Do("click next", "wait 11", "click " + button, "wait 1.5");
      Assert.Equal(scene, Scene);
      Assert.Equal("MapScene", ProfileManager.GetString("AfterCartooneScene", ""));
    }

    [Fact]
    public void CheatsWorkOnLevelZeroOnly()
    {
      Play("level_0");
      // Alpha1 and Alpha3 each add 50, taking gold and the third counter from 20 to 70.
      Do("key Alpha1", "key Alpha3");
      Assert.Equal(("70", "70"), (level.resource_text[0].text, level.resource_text[2].text));
      // KeypadPlus doubles the time scale, 1 to 2 to 4, and KeypadMinus halves it back to 2.
      Do("key KeypadPlus", "key KeypadPlus");
      Assert.Equal(4, Time.timeScale);
      Do("key KeypadMinus");
      Assert.Equal(2, Time.timeScale);
      Do("key Alpha0");
      Assert.Equal(Find("Main Camera").GetComponent<Camera>(), Camera.current);
      ProfileManager.SetProperty("level5_medal", 1);
      Do("key C");
      Assert.Equal(0, ProfileManager.GetProperty("level5_medal"));
      Do("key KeypadEnter");
      Assert.True(level.IsUIPanelVisible());
      // A mid-test Fresh resets player and profile, so on level_1 the same key leaves gold at 20.
      Fresh();
      Play();
      Do("key Alpha1");
      Assert.Equal("20", level.resource_text[0].text);
      Assert.Null(Object.FindObjectOfType<CLevelCheats>());
    }
  }
}
