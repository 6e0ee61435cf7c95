/*
 * Grabs its Text component on wake, and in DespawnSelf asks OpManager to recompute the remaining
 * count. The type field picks the branch, but either value leads to the same call.
 */
#region

using UnityEngine;
using UnityEngine.UI;

#endregion

public class FloatPlusMinusText : MonoBehaviour {
  #region Nested type: FloatPlusMinusTextType

  public enum FloatPlusMinusTextType {
    Plus,
    Minus,
  }

  #endregion

  // For easy assignment.
  public FloatPlusMinusTextType type;

  private Text text_;

  #region Unity callback

  private void Awake() {
    text_ = GetComponent<Text>();
  }

  private void DespawnSelf() {
    if (type == FloatPlusMinusTextType.Minus) {
      // Use realtime computation as score instead.
      OpManager.Instance().UpdateRemainingCount();
    } else if (type == FloatPlusMinusTextType.Plus) {
      OpManager.Instance().UpdateRemainingCount();
    }
  }

  #endregion
}
