/*
 * Maps bubble types to asset names and sorts types into groups by ranges of enum values. The range
 * checks rely on enum declaration order: base colours run from BUBBLE_COLOR_BLUE to
 * BUBBLE_COLOR_GREEN, random types from BUBBLE_RANDOM_ALL to BUBBLE_RANDOM_BLUE_P, and super types
 * from SUPER_BUBBLE_BOMB to SUPER_BUBBLE_HORZ. GetBaseRandomType and GetNextMorphType treat the
 * enum values 0 to BUBBLE_COLOR_COUNT-1 as the base colours.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Bubble utility.
/// </summary>
public class BubbleUtility {

    /// <summary>
    /// These strings double as keys into BubbleFactory's sprite dictionary.
    /// </summary>
    private static string bubble_color_blue = "Bubble_Color_Blue";
    private static string bubble_color_red = "Bubble_Color_Red";
    private static string bubble_color_yellow = "Bubble_Color_Yellow";
    private static string bubble_color_green = "Bubble_Color_Green";

    /// <summary>
    /// Super bubble names are used as pool prefab names for effects, not as sprite names.
    /// </summary>
    private static string bubble_super_bomb = "BombEffect";
    private static string bubble_super_snake = "SnakeEffect";
    private static string bubble_super_fire = "FireEffect";
    private static string bubble_super_horz = "HorzEffect";

    private static string bubble_obstacle_metal = "Bubble_Metal";
    private static string bubble_obstacle_spike = "Bubble_Spike";
    private static string bubble_obstacle_frozen = "Bubble_Frozen";
    private static string bubble_obstacle_death = "Bubble_Death";
    private static string bubble_obstacle_minus = "Bubble_Minus";
    private static string bubble_obstacle_plus = "Bubble_Plus";
    private static string bubble_obstacle_morph = "Bubble_Morph";

    private static string bubble_rainbow = "Bubble_Rainbow";

    private static string bubble_target = "Bubble_Target";

    /// <summary>
    /// Returns null for any type without a case, such as BUBBLE_UNKNOWN or the random types.
    /// </summary>
    public static string GetSpriteNameByType(BubbleTypeEnum type)
    {
        switch (type)
        {
            case BubbleTypeEnum.BUBBLE_COLOR_BLUE:
                return bubble_color_blue;
            case BubbleTypeEnum.BUBBLE_COLOR_RED:
                return bubble_color_red;
            case BubbleTypeEnum.BUBBLE_COLOR_YELLOW:
                return bubble_color_yellow;
            case BubbleTypeEnum.BUBBLE_COLOR_GREEN:
                return bubble_color_green;
            case BubbleTypeEnum.SUPER_BUBBLE_BOMB:
                return bubble_super_bomb;
            case BubbleTypeEnum.SUPER_BUBBLE_SNAKE:
                return bubble_super_snake;
            case BubbleTypeEnum.SUPER_BUBBLE_HORZ:
                return bubble_super_horz;
            case BubbleTypeEnum.SUPER_BUBBLE_FIREWORK:
                return bubble_super_fire;
            case BubbleTypeEnum.OBSTACLE_BUBBLE_METAL:
                return bubble_obstacle_metal;
            case BubbleTypeEnum.OBSTACLE_BUBBLE_SPIKE:
                return bubble_obstacle_spike;
            case BubbleTypeEnum.OBSTACLE_BUBBLE_FROZEN:
                return bubble_obstacle_frozen;
            case BubbleTypeEnum.OBSTACLE_BUBBLE_DEATH:
                return bubble_obstacle_death;
            case BubbleTypeEnum.OBSTACLE_BUBBLE_MINUS:
                return bubble_obstacle_minus;
            case BubbleTypeEnum.OBSTACLE_BUBBLE_PLUS:
                return bubble_obstacle_plus;
            case BubbleTypeEnum.OBSTACLE_BUBBLE_MORPH:
                return bubble_obstacle_morph;
            case BubbleTypeEnum.TARGET_BUBBLE:
                return bubble_target;
            case BubbleTypeEnum.BUBBLE_RAINBOW:
                return bubble_rainbow;
            default:
                break;
        }

        return null;
    }

    public static bool IsBasicBubble(BubbleTypeEnum type)
    {
        // The bounds are inclusive, so any enum value declared between BLUE and GREEN counts as
        // basic.
        if (type >= BubbleTypeEnum.BUBBLE_COLOR_BLUE && type <= BubbleTypeEnum.BUBBLE_COLOR_GREEN)
        {
            return true;
        }

        return false;
    }

    public static bool IsRandomBubbleType(BubbleTypeEnum type)
    {
        if (type >= BubbleTypeEnum.BUBBLE_RANDOM_ALL && type <= BubbleTypeEnum.BUBBLE_RANDOM_BLUE_P)
        {
            return true;
        }

        return false;
    }

    public static bool IsSuperBubbleType(BubbleTypeEnum type)
    {
        // The check uses the declared order of the enum. Only values that lie between BOMB and
        // HORZ, both included, count as super.
        if (type >= BubbleTypeEnum.SUPER_BUBBLE_BOMB && type <= BubbleTypeEnum.SUPER_BUBBLE_HORZ)
        {
            return true;
        }

        return false;
    }

    public static bool CanBubbleBePopped(BubbleTypeEnum type)
    {
        // Only metal, frozen and spike are reported as unpoppable. Every other type, including
        // death and morph, returns true.
        if (type == BubbleTypeEnum.OBSTACLE_BUBBLE_METAL || type == BubbleTypeEnum.OBSTACLE_BUBBLE_FROZEN || type == BubbleTypeEnum.OBSTACLE_BUBBLE_SPIKE)
        {
            return false;
        }

        return true;
    }

    public static BubbleTypeEnum GetBaseRandomType()
    {
        // The int overload of Random.Range excludes its upper bound. With a colour count of 4, the
        // result is an enum value from 0 to 3.
        return (BubbleTypeEnum)(UnityEngine.Random.Range(0, (int)BubbleTypeEnum.BUBBLE_COLOR_COUNT));
    }

    public static BubbleTypeEnum GetNextMorphType(BubbleTypeEnum curType)
    {
        List<BubbleTypeEnum> typeList = new List<BubbleTypeEnum>();

        // Collects every base colour except curType. For a colour curType with four colours, that
        // leaves three candidates. For a non-colour curType, all colours stay in the list.
        for (int i = 0; i < (int)BubbleTypeEnum.BUBBLE_COLOR_COUNT; i++)
        {
            if (curType != (BubbleTypeEnum)i)
            {
                typeList.Add((BubbleTypeEnum)i);
            }
        }

        // One candidate is picked uniformly, so a morph never repeats its current colour.
        int randomIndex = Random.Range(0, typeList.Count);

        return typeList[randomIndex];
    }
}
