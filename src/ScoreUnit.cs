using UnityEngine;

public class ScoreUnit {
  /// <summary>
  /// Z will be modified to current shoot z.
  /// </summary>
  public Vector3 worldPos;

  public ScoreUnitType type;

  public ScoreUnit(Vector3 wPos, ScoreUnitType t) {
    worldPos = wPos;
    type = t;
  }
}
