/// <summary>
/// Init while the level is built, Move while the grid slides, Shot from a shot until it has settled.
/// </summary>
public enum GridState
{
    Init,
    Ready,
    Move,
    Shot,
    Win,
    Lose,
    NoBubble,
}
