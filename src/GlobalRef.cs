/*
 * Static state shared across scenes: which level to load next, map unlock flags, shot angle limits
 * and the string formats.
 */
using UnityEngine;

public class GlobalRef {
  public static bool MapNewSmallLevelUnlocked = false;
  public static bool MapNewBigLevelUnlocked = false;
  public static bool MapPlayNextLevel = false;

  public static int BigLevelToLoad = 1;
  public static int SmallLevelToLoad = 1;
  public static int ColOffset = 0;

  /// <summary>
  /// These angles are in radians. 2π/3 is 120 degrees and π/3 is 60 degrees, which is 30 degrees
  /// either side of 90.
  /// </summary>
  public static float LeftShotAngle = Mathf.PI * 2 / 3;
  public static float RightShotAngle = Mathf.PI / 3;

  /// <summary>
  /// For example, big level 3 and small level 7 give "3-7".
  /// </summary>
  public static string GetMissionName () {
    return string.Format("{0}-{1}", BigLevelToLoad, SmallLevelToLoad);
  }

  public static bool StartSceneIsLoaded = false;

  public static StringFormatResource stringFormatResource;
}
