/*
 * Type of GlobalRef.stringFormatResource: holds text templates for level titles, unlocks, star
 * counts and the Preferential message.
 */
using UnityEngine;

public class StringFormatResource {
  public string playLevelTitle;
  public string playLevelUnlockStr;
  public string preferentialOverStr;
  public string bigLevelUnlock;
  public string starCount;
}
