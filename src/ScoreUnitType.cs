/// <summary>
/// Indexes ScoreConfig's four-entry pop and drop tables.
/// </summary>
public enum ScoreUnitType
{
    Basic,
    SuperBubble,
    Target,
    Obstacle,
}
