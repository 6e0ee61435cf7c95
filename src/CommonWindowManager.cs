/*
 * Keeps registered windows by name and a stack of open ones, so closing always acts on the top
 * window. OpenWindow pushes a window and CloseCurWindow pops one. CloseCurWindow can also record
 * the closed window's name, so that OpenSavedWindow brings that window back later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CommonWindowManager : Singleton<CommonWindowManager> {
  /// <summary>
  /// Maps name to window. The first window registered under a name keeps it, and later windows with
  /// the same name are ignored.
  /// </summary>
  Dictionary<string, CommonWindow> allRegisteredCommonWindow_;
  Stack<CommonWindow> commonWindowStack_;
  string savedWindow_;

  void Awake () {
    allRegisteredCommonWindow_ = new Dictionary<string, CommonWindow>();
    commonWindowStack_ = new Stack<CommonWindow>();
    savedWindow_ = null;
  }

  /// <summary>
  /// Only the top of the stack is compared, so a window lower in the stack is not treated as open.
  /// </summary>
  bool isWindowOpened (string name) {
    if (hasWindowOpened && commonWindowStack_.Peek().windowName.Equals(name)) {
      return true;
    }
    return false;
  }
  
  public void RegisterWindow (string windowName, CommonWindow commonWindow) {
    if (allRegisteredCommonWindow_.ContainsKey(windowName)) {
      return;
    }
    allRegisteredCommonWindow_.Add(windowName, commonWindow);
  }

  public void UnRegisterWindow (string windowName) {
    if (allRegisteredCommonWindow_.ContainsKey(windowName)) {
      allRegisteredCommonWindow_.Remove(windowName);
    }
  }

  public void OpenWindow (string windowName) {
    CommonWindow window;

    // Names that were never registered do nothing.
    if (allRegisteredCommonWindow_.TryGetValue(windowName, out window)) {
      if (!isWindowOpened(window.windowName)) {
        window.Open();
        commonWindowStack_.Push(window);
      }
    }
  }

  /// <summary>
  /// An empty stack does nothing. A popped entry whose window has been destroyed is dropped without
  /// a Close call.
  /// </summary>
  public void CloseCurWindow (bool closeWithTweenScale = true, bool saveWindow = false) {
    if (commonWindowStack_.Count > 0) {
      CommonWindow window = commonWindowStack_.Pop();
      if (window != null) {
        if (saveWindow) {
          savedWindow_ = window.windowName;
        }
        window.Close(closeWithTweenScale);
      }
    }
  }

  public bool hasWindowOpened { get { return commonWindowStack_.Count > 0; } }

  /// <summary>
  /// Gives false when nothing is open, and otherwise the top window's canBeClosed flag.
  /// </summary>
  public bool canCloseCurWindow { get { return commonWindowStack_.Count > 0 ? commonWindowStack_.Peek().canBeClosed : false; } }

  public void OpenSavedWindow() {
    if (savedWindow_ != null) {
      OpenWindow(savedWindow_);
      // The saved name is used once, even when no registered window matches it.
      savedWindow_ = null;
    }
  }
}
