using UnityEngine;

/// <summary>
/// Holds no logic: both lifecycle methods are empty.
/// </summary>
public class BubbleEffectProcessor : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
