/// <summary>
/// The 22 tutorials index TutorialManager's performed flags 0..21; None lies outside them.
/// </summary>
public enum TutorialType
{
    Shot,
    SwapBubble,
    ShotBounce,
    HowToWin,
    LanternEnergyIncrease,
    LanternActive,
    SkillBubbleActive,
    LanternPayFill,
    LanternCombo2,
    LanternCombo3,
    LanternCombo4,
    MetalBubble,
    FrozenBubble,
    SpikeBubble,
    MorphBubble,
    MinusBubble,
    PlusBubble,
    DeathBubble,
    FiveMoreBubble,
    Aimer,
    RainbowBubble,
    GuanyinStone,
    None,
}
