/*
 * Tracks one item kind's owned count and unlocked flag, both persisted in PlayerPrefs. The type
 * field must be set before Init, which picks that type's pair of PlayerPrefs keys, loads both
 * values, and writes zero defaults for keys not yet stored. Add, UnLoock and Use then change the
 * in-memory value and write it back under the same key, so they depend on Init having run first.
 */
using UnityEngine;

public class DaojuItem
{
    public ItemType type;
    public int count
    {
        private set;
        get;
    }

    public string name;
    public string des;
    public int price;
    public int unlockLevel;

    public static string ADD_FIVE_BUBBLE_COUNT_KEY = "addFiveBubble_count";
    public static string ADD_FIVE_BUBBLE_UNLOCK_KEY = "addFiveBubble_unlock";

    public static string SUPER_AIMER_COUNT_KEY = "superAimer_count";
    public static string SUPER_AIMER_UNLOCK_KEY = "superAimer_unlock";

    public static string RAINBOW_BUBBLE_COUNT_KEY = "rainbowBubble_count";
    public static string RAINBOW_BUBBLE_UNLOCK_KEY = "rainbowBubble_unlock";

    public static string GUANYIN_STONE_COUNT_KEY = "guanyinStone_count";
    public static string GUANYIN_STONE_UNLOCK_KEY = "guanyinStone_unlock";

    /// <summary>
    /// Set by Init from type, and left null for types the switch does not list.
    /// </summary>
    private string countKey_ = null;
    private string unlockKey_ = null;
    public bool isUnlocked
    {
        private set;
        get;
    }

    public DaojuItem()
    {
    }

    public void Init()
    {
        countKey_ = null;
        unlockKey_ = null;

        switch (type)
        {
            case ItemType.AddFiveBubble:
                countKey_ = ADD_FIVE_BUBBLE_COUNT_KEY;
                unlockKey_ = ADD_FIVE_BUBBLE_UNLOCK_KEY;
                break;
            case ItemType.SuperAimer:
                countKey_ = SUPER_AIMER_COUNT_KEY;
                unlockKey_ = SUPER_AIMER_UNLOCK_KEY;
                break;
            case ItemType.RainbowBubble:
                countKey_ = RAINBOW_BUBBLE_COUNT_KEY;
                unlockKey_ = RAINBOW_BUBBLE_UNLOCK_KEY;
                break;
            case ItemType.GuanyinStone:
                countKey_ = GUANYIN_STONE_COUNT_KEY;
                unlockKey_ = GUANYIN_STONE_UNLOCK_KEY;
                break;
            default:
                break;
        }

        if (PlayerPrefs.HasKey(countKey_))
        {
            count = PlayerPrefs.GetInt(countKey_);
        } else
        {
            count = 0;
            PlayerPrefs.SetInt(countKey_, count);
        }

        if (PlayerPrefs.HasKey(unlockKey_))
        {
            // Any stored nonzero value counts as unlocked, while UnLoock itself always writes 1.
            isUnlocked = (PlayerPrefs.GetInt(unlockKey_) == 0 ? false : true);
        } else
        {
            isUnlocked = false;
            PlayerPrefs.SetInt(unlockKey_, 0);
        }

    }

    public void Add(int cnt)
    {
        // The new total is saved right away, so it survives restarts.
        count = count + cnt;
        PlayerPrefs.SetInt(countKey_, count);
    }

    public void UnLoock()
    {
        // Null before Init, and also after Init for a type with no case.
        if (unlockKey_ == null)
        {
            return;
        }
        if (isUnlocked)
        {
            return;
        }
        isUnlocked = true;
        PlayerPrefs.SetInt(unlockKey_, 1);
    }

    public bool Use(int cnt)
    {
        // A request above the held count fails with no change: with count 2, Use(3) returns false
        // and count stays 2, while Use(2) succeeds and leaves 0.
        if (cnt > count)
        {
            return false;
        }
        count -= cnt;
        PlayerPrefs.SetInt(countKey_, count);
        return true;
    }

    
}
