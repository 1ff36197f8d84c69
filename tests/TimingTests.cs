/*
 * Checks level timing and the result. Open and Play start a level, and Finish completes level_1's
 * objectives after a given wait and then waits past the result panel. The tests then check
 * CLevelTiming's medal and timers, the config's gold times, the result panel's text and medal
 * images, and the best medal kept in the profile.
 */
using game;
using Majong;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static tests.Game;

namespace tests
{
  // Medal timers, gold times, the result and the time bar.
  public class TimingTests
  {
    static CLevelTiming timing => CLevelTiming.Instance;

    public TimingTests() => Fresh();

    static void Finish(float seconds)
    {
      // The clicks meet level_1's two objectives, and wait 11 outlasts the delay before the result
      // panel.
      Do("wait " + seconds, "click farm", "click sawmill", "click sawmill", "click house", "click rocks", "click next", "wait 11");
    }

    [Fact]
    public void MedalTimersDrainGoldThenSilverThenBronze()
    {
      Open("level_1");
      Do("wait 5");
      // The main timer does not run while the start panel holds time at 0.
      Assert.Equal(0, Object.FindObjectOfType<CLevelTiming>().game_main_timer);
      Do("click start_close", "click next", "click next", "wait 29.8");
      // Gold ends at 30 s of play, removing its bar and playing a timeout sound; silver ends by
      // 110.1 s.
      Assert.Equal(3, timing.medal);
      Do("wait 0.2");
      Assert.Equal(2, timing.medal);
      Assert.Null(Find("gold_bar"));
      Assert.True(Find("gold_medal").GetComponent<Animator>().enabled);
      Assert.Contains("sound: timeout", Output.ToString());
      Do("wait 80.1");
      Assert.Equal(1, timing.medal);
      // Taking 30 s starts the snow effect. Bronze holds through more waiting and after StopTimer,
      // and externalChangedTime keeps the -30.
      timing.ChangeCurentTimer(-30);
      Assert.True(Find("snow").GetComponent<Animator>().GetBool("isWorking"));
      Do("wait 80");
      Assert.Equal(1, timing.medal);
      timing.StopTimer();
      Do("wait 20");
      Assert.Equal(1, timing.medal);
      Assert.Equal(-30, timing.externalChangedTime);
    }

    [Fact]
    public void EasyHidesTheTimersAndKeepsTheMedals()
    {
      // On easy no bars show and gold holds after 200 s, while the main timer keeps counting.
      ProfileManager.CurrentProfileDifficulty = DIFFICULTY_NAMES.EASY;
      Play("level_1");
      Do("click castle", "wait 200");
      Assert.Equal(3, timing.medal);
      Assert.Null(Find("gold_bar"));
      Assert.True(timing.game_main_timer > 199);
    }

    [Fact]
    public void GoldTimesByLevelAndDifficulty()
    {
      ToMenu();
      var config = CLevelsConfig.Instance;
      // Gold time depends on level and difficulty: level 2 is 45 s on normal and 30 on hard, and
      // level 9 gives 0. Gold_time reads the current level and the profile difficulty, giving 40
      // for level 3 on hard.
      Assert.Equal(30, config.GetGoldTime(1, DIFFICULTY_NAMES.EASY));
      Assert.Equal(45, config.GetGoldTime(2, DIFFICULTY_NAMES.NORMAL));
      Assert.Equal(30, config.GetGoldTime(2, DIFFICULTY_NAMES.HARD));
      Assert.Equal(50, config.GetGoldTime(102, DIFFICULTY_NAMES.NORMAL));
      Assert.Equal(50, config.GetGoldTime(1002, DIFFICULTY_NAMES.HARD));
      Assert.Equal(0, config.GetGoldTime(9, DIFFICULTY_NAMES.NORMAL));
      ProfileManager.CurrentProfileDifficulty = DIFFICULTY_NAMES.HARD;
      GameController.CurrentLevelNumber = 3;
      Assert.Equal(40, CLevelConfig.Gold_time);
    }

    [Fact]
    public void ResultShowsNameTimeAndMedalsAndKeepsTheBest()
    {
      Play("level_1");
      // After 40 s of waiting the result reads 0:50 and silver, with medal_2 opaque, medal_3 clear
      // and 2 saved. A 200 s replay shows bronze, but the profile keeps 2.
      Finish(40);
      Assert.Equal("The Old Farm", Text("title"));
      Assert.Equal("Time: 0:50", Text("time"));
      Assert.Equal(0, Find("medal_3").GetComponent<Image>().color.a);
      Assert.Equal(1, Find("medal_2").GetComponent<Image>().color.a);
      Assert.Equal(2, ProfileManager.GetProperty("level1_medal"));
      Do("click Restart", "wait 1.5", "click start_close", "click next", "click next");
      Finish(200);
      Assert.Equal(1, Find("medal_1").GetComponent<Image>().color.a);
      Assert.Equal(0, Find("medal_2").GetComponent<Image>().color.a);
      Assert.Equal(2, ProfileManager.GetProperty("level1_medal"));
    }

    [Fact]
    public void ExtraLevelsTakeTimeAndMedalFromTheMajongTimer()
    {
      // level_101 is timed by a MajongTimer: its full time stays under 61 s, and the result shows
      // 1:00 and medal 2.
      Play("level_101");
      Finish(60);
      Assert.True(Object.FindObjectOfType<MajongTimer>().FullTime < 61);
      Assert.Equal("Time: 1:00", Text("time"));
      Assert.Equal(2, ProfileManager.GetProperty("level101_medal"));
    }

    [Fact]
    public void MaskTimeBarFollowsTheFill()
    {
      Play("level_1");
      var mask = Find("timebar").GetComponent<SpriteMask>();
      // The mask's alpha cutoff starts at 1 and reads 0.5 after 30 s, to two places.
      Assert.Equal(1, mask.alphaCutoff, 2);
      Do("wait 30");
      Assert.Equal(0.5f, mask.alphaCutoff, 2);
    }
  }
}
