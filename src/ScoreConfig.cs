/*
 * Static scoring tables and lookups. They give base points per bubble type for pops and drops, and
 * random bonuses drawn from bands chosen by how many bubbles one shot popped or dropped, or by the
 * combo count.
 */
using System;
using UnityEngine;

public class ScoreConfig {
  public static int[] PopScoreConfig = new int[4] {10, 50, 500, 200};

  public static int[] DropScoreConfig = new int[4] {20, 100, 800, 100};

  public static int RemainBubbleScore = 500;

  public static int[] ComboScoreConfig = new int[7] {0, 50, 100, 200, 400, 1000, 2000};
  public static int[] RewardScoreConditionConfig = new int[5] {5, 8, 12, 16, 20};

  public static int[] PopRewardScoreConfig = new int[7] {0, 50, 100, 200, 400, 1000, 1500};

  public static int[] DropRewardScoreConfig = new int[7] {0, 100, 200, 400, 800, 1600, 2000};

  public static string[] PraiseStrConfig = new string[5] {
    "COOL!",
    "NICE!",
    "SUPER!",
    "GREAT!",
    "AWESOME!"
  };

  /// <summary>
  /// Maps a count to a band from 1 to 6. The boundaries 5, 8, 12, 16 and 20 are written inline;
  /// they equal RewardScoreConditionConfig but are not read from it. For example, 10 gives 3 and 25
  /// gives 6.
  /// </summary>
  private static int GetRewardIdx(int cnt) {
    if (cnt < 5) {
      return 1;
    }
    if (cnt >= 5 && cnt < 8) {
      return 2;
    }
    if (cnt >= 8 && cnt < 12) {
      return 3;
    }
    if (cnt >= 12 && cnt < 16) {
      return 4;
    }
    if (cnt >= 16 && cnt < 20) {
      return 5;
    }
    return 6;
  }

  /// <summary>
  /// The ScoreUnitType value is used directly as the array index, so it must lie between 0 and 3
  /// for this table and the drop table.
  /// </summary>
  public static int GetPopScore(ScoreUnitType type) {
    return PopScoreConfig[(int) type];
  }

  public static int GetDropScore(ScoreUnitType type) {
    return DropScoreConfig[(int) type];
  }

  /// <summary>
  /// Band 6 is clamped to 5, so 16 or more bubbles always give the last string. Lower bands pick at
  /// random among entries 1 to idx; for example, 9 bubbles (band 3) yields entry 1, 2 or 3.
  /// </summary>
  public static string GetPraiseStr(int cnt) {
    var idx = GetRewardIdx(cnt);
    if (idx > PraiseStrConfig.Length) {
      idx = PraiseStrConfig.Length;
    }
    if (idx < PraiseStrConfig.Length) {
      return PraiseStrConfig[UnityEngine.Random.Range(1, idx + 1)];
    }
    return PraiseStrConfig[idx-1];
  }

  public static int GetPopRewardScore(int popCount) {
    var idx = GetRewardIdx(popCount);
    if (idx <= 0) {
      return 0;
    }
    if (idx > 5) {
      idx = 6;
    }
    // Both bounds come from the pop table; with idx 2 the result is random in 50..100.
    return UnityEngine.Random.Range(PopRewardScoreConfig[idx - 1], PopRewardScoreConfig[idx]+1);
  }

  /// <summary>
  /// Uses the same banding as the pop reward with the drop table, so 20 or more dropped bubbles
  /// draw between 1600 and 2000.
  /// </summary>
  public static int GetDropRewardScore(int dropCount) {
    var idx = GetRewardIdx(dropCount);
    if (idx <= 0) {
      return 0;
    }
    if (idx > 5) {
      idx = 6;
    }
    return UnityEngine.Random.Range(DropRewardScoreConfig[idx - 1], DropRewardScoreConfig[idx] + 1);
  }

  /// <summary>
  /// A combo n above zero draws an integer between table entries n-1 and n inclusive. Combo 1 gives
  /// 0..50, and combo 6 or more gives 1000..2000.
  /// </summary>
  public static int GetComboScore(int combo) {
    if (combo <= 0) {
      return 0;
    }
    if (combo > 5) {
      combo = 6;
    }
    return UnityEngine.Random.Range(ComboScoreConfig[combo - 1], ComboScoreConfig[combo] + 1);
  }
}
