/*
 * A Unity component whose Start and Update methods are empty, so it adds no behaviour.
 */
using UnityEngine;

public class InGameDaojuManager
    : MonoBehaviour
{
    private void Start()
    {

    }

    private void Update()
    {

    }
}
