/*
 * Keeps persistent progress for one level, identified by a big and a small level id: its best
 * score, star rating and unlocked flag. The constructor builds one PlayerPrefs key per value by
 * inserting both ids into a format string. Init loads the stored values, or writes zeros for
 * absent keys. The update methods only ever raise values and save them, and score and star updates
 * are ignored while the level is locked.
 */
using UnityEngine;

public class LevelInfo
{
    public static string LEVEL_HIGHSCORE_KEY = "level_highscore_{0}_{1}";
    public static string LEVEL_SCORESTAR_KEY = "level_scorestar_{0}_{1}";
    public static string LEVEL_UNLOCKED_KEY = "level_unlocke_{0}_{1}";

    public int bigLevelId;
    public int smallLevelId;
    public int highScore;
    public int scoreStar;
    public int unlocked;

    private string highscoreKey_;
    private string scorestarKey_;
    private string unlockedKey_;

	public LevelInfo(int bigLevel, int smallLevel)
    {
        bigLevelId = bigLevel;
        smallLevelId = smallLevel;
		
		highScore = 0;
		scoreStar = 0;
        unlocked = 0;

        // For example, big level 2 and small level 5 give the key level_highscore_2_5.
        highscoreKey_ = string.Format(LEVEL_HIGHSCORE_KEY, bigLevelId, smallLevelId);
        scorestarKey_ = string.Format(LEVEL_SCORESTAR_KEY, bigLevelId, smallLevelId);
        unlockedKey_ = string.Format(LEVEL_UNLOCKED_KEY, bigLevelId, smallLevelId);
	}

    public void Init()
    {
        if (PlayerPrefs.HasKey(highscoreKey_))
        {
            highScore = PlayerPrefs.GetInt(highscoreKey_);
        }
        else
        {
            highScore = 0;
            PlayerPrefs.SetInt(highscoreKey_, highScore);
        }

        if (PlayerPrefs.HasKey(scorestarKey_))
        {
            scoreStar = PlayerPrefs.GetInt(scorestarKey_);
        }
        else
        {
            scoreStar = 0;
            PlayerPrefs.SetInt(scorestarKey_, scoreStar);
        }

        if (PlayerPrefs.HasKey(unlockedKey_))
        {
            unlocked = PlayerPrefs.GetInt(unlockedKey_);
        }
        else
        {
            unlocked = 0;
            PlayerPrefs.SetInt(unlockedKey_, unlocked);
        }
        
    }

    public bool IsUnlocked()
    {
        // Only exactly 1 counts as unlocked, and Unlock writes 1.
        return unlocked == 1;
    }

    public void Unlock()
    {
        if (unlocked == 1)
        {
            return;
        }
        unlocked = 1;
        PlayerPrefs.SetInt(unlockedKey_, unlocked);
    }

    public void UpdateHighScore(int score)
    {
        if (unlocked == 0)
        {
            return;
        }
        // Equal or lower scores are dropped: with highScore 500, both 400 and 500 are ignored,
        // while 600 is stored and saved.
        if (score <= highScore)
        {
            return;
        }
        highScore = score;
        PlayerPrefs.SetInt(highscoreKey_, highScore);
    }

    public void UpdateScoreStar(int star)
    {
        if (unlocked == 0)
        {
            return;
        }
        // Stars work the same way, so a replay can never lower the saved rating.
        if (star <= scoreStar)
        {
            return;
        }
        scoreStar = star;
        PlayerPrefs.SetInt(scorestarKey_, scoreStar);
    }

}
