/// <summary>
/// Single skills A (bomb), B (snake), C (firework), D (horizontal), their pairs, three and all four.
/// </summary>
public enum SkillType
{
    SkillNone,
    SkillA,
    SkillB,
    SkillC,
    SkillD,
    SkillAB,
    SkillAC,
    SkillAD,
    SkillBC,
    SkillBD,
    SkillCD,
    SkillThree,
    SkillUltimate,
}
