/*
 * A window that the window manager opens and closes by name. Register must run before Open or
 * Close, because it caches the transform and GameObject those methods use. It also adds the window
 * to the manager under windowName.
 */
using UnityEngine;
using DG.Tweening;

public class CommonWindow : MonoBehaviour {
  public string windowName;
  public bool canBeClosed = true;
  
  Transform selfTrans_;
  GameObject selfGo_;

  public void Open() {
    selfGo_.SetActive(true);
    // As the last sibling it draws above the other UI under the same parent.
    selfTrans_.SetAsLastSibling();
    // A close tween still running would hide the window once it ends, so it is killed first.
    selfTrans_.DOKill();
    // The window grows from 5% scale to full over 0.2 seconds.
    selfTrans_.localScale = 0.05f * Vector3.one;
    selfTrans_.DOScale(Vector3.one, 0.2f);
  }

  public void Register() {
    selfTrans_ = transform;
    selfGo_ = gameObject;
    if (Singleton<CommonWindowManager>.Instance() != null) {
      Singleton<CommonWindowManager>.Instance().RegisterWindow(windowName, this);
    }
  }

  /// <summary>
  /// With the tween, the window shrinks to 5% over 0.2 seconds and is deactivated when the shrink
  /// ends. Without it, the window hides at once.
  /// </summary>
  public void Close(bool closeWithTweenScale = true) {
    if (closeWithTweenScale) {
      selfTrans_.DOScale(0.05f * Vector3.one, 0.2f).OnComplete(() => {
        selfGo_.SetActive(false);
      });
    } else {
      selfGo_.SetActive(false);
    }
  }
}
