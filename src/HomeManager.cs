/*
 * Registers the home screen's windows with CommonWindowManager for as long as this object lives,
 * and on exit swaps from the home canvas back to the start canvas.
 */
using UnityEngine;

public class HomeManager : MonoBehaviour
{
    public CommonWindow[] homeCommonWindows;

    public GameObject homeCanvasGo;
    public GameObject startCanvasGo;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < homeCommonWindows.Length; i++)
        {
            homeCommonWindows[i].Register();
        }
    }

    void OnDestroy()
    {
        // Unregistering by windowName is skipped when Instance returns null.
        if (Singleton<CommonWindowManager>.Instance() != null)
        {
            for (int i = 0; i < homeCommonWindows.Length; i++)
            {
                Singleton<CommonWindowManager>.Instance().UnRegisterWindow(homeCommonWindows[i].windowName);
            }
        }
    }

    /// <summary>
    /// The toggle handlers only log the new value.
    /// </summary>
    public void OnMusicToggleValueChanged(bool isOn)
    {
        Debug.Log("Music is on? " + isOn);
    }

    public void OnSoundToggleValueChanged(bool isOn)
    {
        Debug.Log("Music is off? " + isOn);
    }

    public void OnExitButtonClick()
    {
        if (Singleton<CommonWindowManager>.Instance() != null)
        {
            // Any open window is closed before the home canvas is hidden.
            Singleton<CommonWindowManager>.Instance().CloseCurWindow(false, false);
        }
        homeCanvasGo.SetActive(false);
        startCanvasGo.SetActive(true);
    }
}
