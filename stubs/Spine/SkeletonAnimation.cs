// Stand-in for the Spine runtime's SkeletonAnimation: a component whose Reset restarts its animation.
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
    /// <summary>How many times the animation was restarted.</summary>
    public int resets;
    public void Reset() { resets++; }
}
