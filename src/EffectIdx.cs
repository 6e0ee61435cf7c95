/// <summary>
/// Follows the order of EffectManager.EffectName.
/// </summary>
public enum EffectIdx
{
    DeathEffect,
    SkillBombEffect,
    SkillFireEffect,
    SkillSnakeEffect,
    SkillHorzEffect,
    SkillUltimateEffect,
    Pop1Effect,
    Pop2Effect,
    Pop3Effect,
    Pop4Effect,
}
