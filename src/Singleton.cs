/*
 * Finds the one T in the scene on the first Instance call and caches it. SetInstance replaces the
 * cached object.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
  private static T _instance;

  public static T Instance () {
    if (_instance == null) {
      // When no T exists this returns null, and the search runs again on the next call.
      _instance = GameObject.FindObjectOfType(typeof(T)) as T;
    }

    return _instance;
  }

  public static void SetInstance(T instance) {
    _instance = instance;
  }
}
