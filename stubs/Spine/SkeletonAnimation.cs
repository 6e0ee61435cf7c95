// Stand-in for the Spine runtime's SkeletonAnimation: a component whose Reset restarts its animation.
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
    public void Reset() { }
}
