/*
 * Time helpers: whole UTC seconds since the Unix epoch, and whether local time falls on a Saturday
 * or Sunday from 18:00 to 19:59.
 */
using UnityEngine;

public class TimeUtility {
	public static int GetUnixTimeSeconds () {
    // The cast to int drops the fractional seconds.
    return (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
	}

  public static bool IsPreferentialTime () {
    if (System.DateTime.Now.DayOfWeek == System.DayOfWeek.Saturday || System.DateTime.Now.DayOfWeek == System.DayOfWeek.Sunday) {
      if (System.DateTime.Now.Hour >= 18) {
        if (System.DateTime.Now.Hour < 20) {
          return true;
        }
      }
    }

    return false;
  }
}
