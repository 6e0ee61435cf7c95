/// <summary>
/// Compile-time tuning constants: starting coins and energy, level and star counts, bubble size and
/// grid limits, spawn rate per frame, shot, drop and firework motion, elastic bounce, score text
/// float, lantern fill, snake rows and the Preferential values. They are shared by name across the
/// game. Changing a value changes every use at once.
/// </summary>
public class GameConfig
{
    public const int InitCoint = 0;
    public const int InitMaxEnergy = 5;
    public const int EnergyUpgradeStep = 3;
    public const int EnergyRecoverTime = 300; // 5 * 60

    public const int MaxLevel = 100;

    public const int StarNeededEveryBigLevel = 27;
    
    public const float BubbleSize = 66;

    public const int MaxRow = 150;
    public const int MaxCol = 12;
    /// <summary>
    /// Limits how many bubbles are created in a single frame, which spreads building a large grid
    /// over several frames.
    /// </summary>
    public const int BubbleSpawnPerFrame = 10;
    public const float GridTopOffset = -40;

    public const float FlyBubbleSpeed = 2000;
    public const float DistanceEps = 1.2f;
    public const float MaxCollideAngle = 50;
    
    public const float MaxDropVelocityX = 500;
    public const float MaxFireWorkVelocityX = 500;
    public const float MaxFireWorkVelocityY = 1800;
    public const float FireWorkDuration = 1;
    public const float DropGravity = 1500;
    /// <summary>
    /// This distance and time work together as one bounce: a bubble moves 8 units and back in 0.1
    /// seconds.
    /// </summary>
    public const float BubbleElasticDis = 8;
    public const float BubbleElasticTime = 0.1f;

    public const float GridMoveSpeed = 600;

    public const float AimerAngle = 30;
    public const float AimerLineLength = 0.75f;

    public const int PlusBubbleAddCount = 2;

    public const int MinusBubbleDecCount = 2;

    public const float ScoreTextFloatDis = 30;
    public const float ScoreTextFoatTime = 1.5f;
    public const int MaxBaseScoreTextCount = 30;

    public const float MostSmallShotAngle = 10;

    public const float LanternFillRate = 0.25f;

    public const float CommonEffectDuration = 1;

    public const int MaxSnakeRow = 6;

    public const int PreferentialUpper = 20;
    public const int PreferentialTime = 17;
}
