/*
 * Keeps the gold-time tables for all levels in one instance that persists across scenes, and
 * answers which target time applies to a level and difficulty. The hundreds of the level number
 * pick the table type and the remainder picks the entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
  public class CLevelsConfig:MonoBehaviour
  {
    public static CLevelsConfig Instance;
    public List<float> LevelsGoldTime;
    public List<float> ExtraLevelsGoldTime;
    public List<float> CollectorGoldTime;
    public List<float> HardLevelsGoldTime;
    public List<float> HardExtraLevelsGoldTime;
    public List<float> HardCollectorGoldTime;
    /// <summary>
    /// Indexed as [difficulty, type]: difficulties 0 and 1 share the normal lists, and 2 uses the
    /// hard ones.
    /// </summary>
    List<float>[,] GoldTimeLists = new List<float>[3, 3];

    void Awake()
    {
      if (Instance != null && Instance != this)
        Destroy(gameObject);
      else
      {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        GoldTimeLists[0, 0] = LevelsGoldTime;
        GoldTimeLists[0, 1] = ExtraLevelsGoldTime;
        GoldTimeLists[0, 2] = CollectorGoldTime;
        GoldTimeLists[1, 0] = LevelsGoldTime;
        GoldTimeLists[1, 1] = ExtraLevelsGoldTime;
        GoldTimeLists[1, 2] = CollectorGoldTime;
        GoldTimeLists[2, 0] = HardLevelsGoldTime;
        GoldTimeLists[2, 1] = HardExtraLevelsGoldTime;
        GoldTimeLists[2, 2] = HardCollectorGoldTime;
      }
    }

    public float GetGoldTime(int level, DIFFICULTY_NAMES difficulty)
    {
      // Level 215 gives type 2 and index 15. Level 350 gives type 2 and index 50, because the type
      // is capped at 2.
      var type = Mathf.Min(level / 100, 2);
      var index = level % 100;
      return GetElementByIndex(GetGoldTimeList(type, difficulty), index);
    }

    private List<float> GetGoldTimeList(int type, DIFFICULTY_NAMES difficulty)
    {
      return GoldTimeLists[(int)difficulty, type];
    }

    private float GetElementByIndex(List<float> list, int i)
    {
      // Levels beyond the end of a list get a gold time of 0.
      if (i >= list.Count)
        return 0.0f;
      return list[i];
    }
  }
}
