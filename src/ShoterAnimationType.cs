/// <summary>
/// Indexes ShoterController.shoterAnimationArr.
/// </summary>
public enum ShoterAnimationType
{
    /// <summary>
    /// The array needs ten entries laid out in exactly this order.
    /// </summary>
    Idle_Left,
    Idle_Middle,
    Idle_Right,
    Shot_Left,
    Shot_Middle,
    Shot_Right,
    Win,
    Win_Idle,
    Lose,
    Lose_Idle,
}
