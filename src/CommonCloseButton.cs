/*
 * Makes the attached Button close the top window in the window manager after playing the button
 * sound, and reopen the saved window when openSavedWindow is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonCloseButton : MonoBehaviour {
  public bool openSavedWindow;

  Button closeBtn_;

  void Start () {
    closeBtn_ = GetComponent<Button>();
    closeBtn_.onClick.AddListener(() => {
      MasterAudio.PlaySoundAndForget("Button");
      Singleton<CommonWindowManager>.Instance().CloseCurWindow();
      if (openSavedWindow && Singleton<CommonWindowManager>.Instance() != null) {
        Singleton<CommonWindowManager>.Instance().OpenSavedWindow();
      }
    });
  }
}
