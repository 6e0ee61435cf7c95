/*
 * Angle helpers working in radians for the aimer and the shot limits.
 */
using UnityEngine;

/// <summary>
/// Game Utility.
/// </summary>
public class GameUtility {

    /// <summary>
    /// Adds GameConfig.AimerAngle, given in degrees, and wraps any result above π by subtracting
    /// 2π. CalculateRightAngle subtracts the same amount without wrapping.
    /// </summary>
    public static float CalculateLeftAngle(float angle)
    {
        float newAngle = angle + GameConfig.AimerAngle * Mathf.Deg2Rad;

        if (newAngle > Mathf.PI)
        {
            return newAngle - Mathf.PI * 2;
        }
        else
        {
            return newAngle;
        }
    }

    public static float CalculateRightAngle(float angle)
    {
        return angle - GameConfig.AimerAngle * Mathf.Deg2Rad;
    }

    /// <summary>
    /// A shot is allowed from MostSmallShotAngle to 170 degrees, both included. For example, π/2
    /// radians converts to 90 degrees.
    /// </summary>
    public static bool IsAngleCanShot(float angle)
    {
        float deg = angle * Mathf.Rad2Deg;

        if (deg < GameConfig.MostSmallShotAngle || deg > 170f)
        {
            return false;
        }

        return true;
    }
}
