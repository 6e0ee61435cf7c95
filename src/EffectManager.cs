/*
 * Drives the visual side of skill and pop events on a bubble grid. It spawns pooled particle
 * effects by name, pops the bubbles at given grid cells in timed waves, and tracks when that work
 * ends. PerformSkillEffect records a SkillEffectInfo and starts the coroutine picked by its type.
 * Each coroutine reads the info's cell lists, turns cells into bubbles and world positions through
 * GridManager, and sets isDone when its final wait ends. Callers poll isEffectFinished and
 * isDropFinished, which read the two record lists, and call Clear to reset them; Start must run
 * before the other members, since it fetches both pools and creates both lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using PathologicalGames;


public class EffectManager : Singleton<EffectManager>
{
    /// <summary>
    /// Pool prefab names, indexed by the integer value of EffectIdx in GetEffectNameByIdx, so the
    /// order here must follow that enum's order; inserting a name in the middle shifts every later
    /// effect to the wrong prefab.
    /// </summary>
    public static string[] EffectName = {"DeathEffect", "SkillBombEffect", "SkillFireEffect", "SkillSnakeEffect", "SkillHorzEffect",
        "SkillUltimateEffect", "Pop1Effect", "Pop2Effect", "Pop3Effect", "Pop4Effect"};

    /// <summary>
    /// Every SkillEffectInfo handed to PerformSkillEffect since the last Clear, finished or not;
    /// isEffectFinished scans it.
    /// </summary>
    List<SkillEffectInfo> allEffectRecordList_;
    /// <summary>
    /// Pool every particle effect here is spawned from, fetched by name in Start.
    /// </summary>
    private SpawnPool effectPool_;

    /// <summary>
    /// Bubbles registered through AddDropEffect; a bubble counts as still dropping while its
    /// transform is spawned in bubblePool_.
    /// </summary>
    private List<Bubble> allDropEffectList_;
    private SpawnPool bubblePool_;

    GridManager gridManager_;


    /// <summary>
    /// Returns the live list itself, not a copy, so changes made through it alter what
    /// isDropFinished checks.
    /// </summary>
    public List<Bubble> dropEffectList
    {
        get { return allDropEffectList_; }
    }

	// Use this for initialization
	void Start ()
    {
        // Both pools are looked up by name, so pools named "EffectPool" and "BubblePool" must
        // already be registered in PoolManager.Pools when Start runs.
        effectPool_ = PoolManager.Pools["EffectPool"];
        allEffectRecordList_ = new List<SkillEffectInfo>();

        bubblePool_ = PoolManager.Pools["BubblePool"];
        allDropEffectList_ = new List<Bubble>();

        // Cached once; every coroutine resolves cells to bubbles and world positions through this
        // instance.
        gridManager_ = GridManager.Instance();
    }

    void Update()
    {
        // Pressing X spawns the ultimate effect outside any skill and without a record, so
        // isEffectFinished does not wait for it. Its y is a fifth of the screen height in pixels,
        // passed straight in as a world coordinate.
        if (Input.GetKeyDown(KeyCode.X))
        {
            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillUltimateEffect), new Vector3(0, Screen.height/ 5f, 0), Quaternion.identity);
        }
    }


    public static string GetEffectNameByIdx(EffectIdx idx)
    {
        // Casts the enum to its integer value and indexes EffectName; a value outside 0 to 9
        // throws IndexOutOfRangeException.
        return EffectName[(int)idx];
    }

    #region public method
    /// <summary>
    /// True only when every recorded info has isDone set, and also true when nothing is recorded;
    /// with two records whose second coroutine is still waiting, the loop returns false at index 1.
    /// </summary>
    public bool isEffectFinished
    {
        get
        {
            for (int i = 0; i < allEffectRecordList_.Count; i++)
            {
                if (!allEffectRecordList_[i].isDone)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public bool isDropFinished
    {
        get 
        {
            // A drop is over once its bubble's transform is no longer spawned in bubblePool_, that
            // is, it has been despawned back to the pool. One still-spawned bubble makes the whole
            // check false, and an empty list gives true.
            for (int i = 0; i < allDropEffectList_.Count; i++)
            {
                if (bubblePool_.IsSpawned(allDropEffectList_[i].selfTrans))
                {
                    return false;
                }
            }
            return true;
        }
    }

    public void Clear()
    {
        // Only forgets the records; coroutines already running keep going and still set isDone on
        // their own info objects.
        allEffectRecordList_.Clear();
        allDropEffectList_.Clear();
    }



    /// <summary>
    /// 产生技能效果
    /// </summary>
    /// <param name="skillEffectInfo"></param>
    public void PerformSkillEffect(SkillEffectInfo skillEffectInfo)
    {
        // Marking the info unfinished and recording it before the coroutine starts makes
        // isEffectFinished read false at once. Unity runs a started coroutine up to its first
        // yield inside StartCoroutine, so the first pops happen before this method returns.
        skillEffectInfo.isDone = false;
        allEffectRecordList_.Add(skillEffectInfo);

        switch (skillEffectInfo.type)
        {
            case SkillType.SkillA:
                StartCoroutine(ExcuteSkill_A(skillEffectInfo));
                break;
            case SkillType.SkillB:
                StartCoroutine(ExcuteSkill_B(skillEffectInfo));
                break;
            case SkillType.SkillC:
                StartCoroutine(ExcuteSkill_C(skillEffectInfo));
                break;
            case SkillType.SkillD:
                StartCoroutine(ExcuteSkill_D(skillEffectInfo));
                break;
            case SkillType.SkillAB:
                StartCoroutine(ExcuteSkill_AB(skillEffectInfo));
                break;
            case SkillType.SkillAC:
                StartCoroutine(ExcuteSkill_AC(skillEffectInfo));
                break;
            case SkillType.SkillAD:
                StartCoroutine(ExcuteSkill_AD(skillEffectInfo));
                break;
            case SkillType.SkillBC:
                StartCoroutine(ExcuteSkill_BC(skillEffectInfo));
                break;
            case SkillType.SkillBD:
                StartCoroutine(ExcuteSkill_BD(skillEffectInfo));
                break;
            case SkillType.SkillCD:
                StartCoroutine(ExcuteSkill_CD(skillEffectInfo));
                break;
            case SkillType.SkillThree:
                StartCoroutine(ExcuteSkill_Three(skillEffectInfo));
                break;
            case SkillType.SkillUltimate:
                StartCoroutine(ExcuteSkill_Ultimate(skillEffectInfo));
                break;
            // An unhandled type is still recorded with isDone false, and nothing sets it true, so
            // isEffectFinished stays false until Clear.
            default:
                break;
        }
    }


    /// <summary>
    /// 产生爆炸(Eg, Normal, Magic)
    /// </summary>
    public void PerformDestroyEffect(Vector3 worldPos, EffectIdx popEffectIdx = EffectIdx.Pop2Effect)
    {
        // Spawned with the pool's default placement; only the world position is set afterwards.
        Transform popEftTrans = effectPool_.Spawn(GetEffectNameByIdx(popEffectIdx));
        popEftTrans.position = worldPos;
    }

    public void PerformDestroyEffect(Transform parentTrans, EffectIdx popEffectIdx = EffectIdx.Pop2Effect)
    {
        Transform popEftTrans = effectPool_.Spawn(GetEffectNameByIdx(popEffectIdx));
        // Parenting first and then zeroing the local position makes the effect sit on parentTrans
        // and move with it.
        popEftTrans.SetParent(parentTrans);
        popEftTrans.localPosition = Vector3.zero;
    }

    /// <summary>
    /// 产生死亡特效
    /// </summary>
    public void PerformDeathEffect(Vector3 worldPos)
    {
        Transform deathEftTrans = effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.DeathEffect));
        // The effect is placed at worldPos with a z of -10, which keeps it in front of the bubbles.
        deathEftTrans.position = new Vector3(worldPos.x, worldPos.y, -10);
    }

    /// <summary>
    ///  记录下落效果
    /// </summary>
    /// <param name="dropBubble"></param>
    public void AddDropEffect(Bubble dropBubble)
    {
        // No duplicate check; the same bubble added twice is simply checked twice by
        // isDropFinished.
        allDropEffectList_.Add(dropBubble);
    }

    /// <summary>
    /// 取出指定行
    /// </summary>
    List<RowCol> GetLimitRowOfRowColList(List<RowCol> rcList, int upper)
    {
        // Builds a new list of the entries in rcList whose row equals upper; rcList itself is not
        // changed.
        List<RowCol> limitRcList = new List<RowCol>();

        // Callers pass a center row minus an offset, which can go negative, for example row 2
        // minus 3 gives -1. That yields an empty list, so the caller still waits for that step but
        // pops nothing.
        if (upper < 0)
        {
            return limitRcList;
        }
        for (int i = 0; i < rcList.Count; i++)
        {
            RowCol rc = rcList[i];
            if (rc.row == upper)
            {
                limitRcList.Add(rc);
            }
        }
        return limitRcList;
    }
    #endregion

    #region private method
    /// 技能炸弹A效果
    private IEnumerator ExcuteSkill_A(SkillEffectInfo skillEffectInfo)
    {
        // Every cell gets a bomb effect and a pop, with waits only after index 0 and index 6. With
        // ten cells, cell 0 pops, 0.15 s pass, cells 1 to 6 pop, 0.15 s pass, cells 7 to 9 pop,
        // then 0.7 s pass before isDone.
        for (int i = 0; i < skillEffectInfo.bubbleToPopList.Count; i++)
        {
            RowCol rc = skillEffectInfo.bubbleToPopList[i];
            Bubble curBubble = gridManager_.GetBubbleByRowCol(rc);
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);

            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillBombEffect), worldPos, Quaternion.identity);
            // Cells with no bubble still get the effect; only the pop is skipped.
            if (curBubble != null)
            {
                curBubble.PerformPop();
            }
            if (i == 0)
            {
                yield return new WaitForSeconds(0.15f);
            }
            if (i == 6) 
            {
                yield return new WaitForSeconds(0.15f);
            }
        }
        
        yield return new WaitForSeconds(0.7f);
        skillEffectInfo.isDone = true;
    }

    /// 技能蛇B效果
    private IEnumerator ExcuteSkill_B(SkillEffectInfo skillEffectInfo)
    {
        //蛇
        for (int i = 0; i < skillEffectInfo.snakeList.Count; i++)
        {
            RowCol rc = skillEffectInfo.snakeList[i];
          
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);

            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillSnakeEffect), worldPos, Quaternion.identity);      
        }
        // All snake effects spawn in one frame first. Pops then wait 0.15 s after every even
        // index, so five cells pop as 0, then 1 and 2, then 3 and 4, followed by a final 0.2 s.
        for (int i = 0; i < skillEffectInfo.bubbleToPopList.Count; i++)
        {
            RowCol rc = skillEffectInfo.bubbleToPopList[i];
            Bubble curBubble = gridManager_.GetBubbleByRowCol(rc);
            if (curBubble != null)
            {
                curBubble.PerformPop();
            }
            //每两个
            if (i % 2 == 0)
            {
                yield return new WaitForSeconds(0.15f);
            }
        }

        yield return new WaitForSeconds(0.2f);
        skillEffectInfo.isDone = true;
    }

    /// 技能直升机C效果
    private IEnumerator ExcuteSkill_C(SkillEffectInfo skillEffectInfo)
    {
        // The fire effect and pop for each cell happen in the same frame with no wait, so all pops
        // finish inside the StartCoroutine call; the 0.8 s wait only delays isDone.
        for (int i = 0; i < skillEffectInfo.bubbleToPopList.Count; i++)
        {
            RowCol rc = skillEffectInfo.bubbleToPopList[i];
            Bubble curBubble = gridManager_.GetBubbleByRowCol(rc);
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);

            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillFireEffect), worldPos, Quaternion.identity);
            if (curBubble != null)
            {
                curBubble.PerformPop();
            }
        }
        yield return new WaitForSeconds(0.8f);
        skillEffectInfo.isDone = true;
    }

    /// 技能水平D效果
    private IEnumerator ExcuteSkill_D(SkillEffectInfo skillEffectInfo)
    {
        //水平
        for (int i = 0; i < skillEffectInfo.horzList.Count; i++)
        {
            RowCol rc = skillEffectInfo.horzList[i];
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);
            // Setting x to 0 keeps the row's height but centers the horizontal effect across the
            // board, one effect per listed cell.
            worldPos.x = 0;
            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillHorzEffect), worldPos, Quaternion.identity);
        }

        // The line effects play for 0.4 s before every bubble in bubbleToPopList pops in a single
        // frame.
        yield return new WaitForSeconds(0.4f);

        for (int i = 0; i < skillEffectInfo.bubbleToPopList.Count; i++)
        {
            RowCol rc = skillEffectInfo.bubbleToPopList[i];
            Bubble curBubble = gridManager_.GetBubbleByRowCol(rc);
            if (curBubble != null)
            {
                curBubble.PerformPop();
            }
        }
        yield return new WaitForSeconds(0.3f);
        skillEffectInfo.isDone = true;
    }

    /// 技能炸弹A+蛇B效果(AB)
    private IEnumerator ExcuteSkill_AB(SkillEffectInfo skillEffectInfo)
    {
        //炸弹
        for (int i = 0; i < skillEffectInfo.bombList.Count; i++)
        {
            RowCol rc = skillEffectInfo.bombList[i];
            Bubble curBubble = gridManager_.GetBubbleByRowCol(rc);
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);

            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillBombEffect), worldPos, Quaternion.identity);
            if (curBubble != null)
            {
                curBubble.PerformPop();
            }
            // The bomb phase over bombList keeps the same pauses after index 0 and index 6 as
            // ExcuteSkill_A.
            if (i == 0)
            {
                yield return new WaitForSeconds(0.15f);
            }
            if (i == 6)
            {
                yield return new WaitForSeconds(0.15f);
            }
        }
        //蛇
        for (int i = 0; i < skillEffectInfo.snakeList.Count; i++)
        {
            RowCol rc = skillEffectInfo.snakeList[i];
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);

            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillSnakeEffect), worldPos, Quaternion.identity);
        }

        // Snake effects get 0.15 s on screen before the row-by-row wave starts.
        yield return new WaitForSeconds(0.15f);

        //首个中心
        RowCol centerRc = skillEffectInfo.bombList[0];
        // The first entry of bombList is the center, so bombList must hold at least one cell or
        // the indexing above throws. Step i pops the bubbleToPopList cells whose row is the center
        // row minus i, then waits 0.15 s; a center in row 8 pops rows 7, 6, 5, 4, 3 and 2 in turn.
        // Cells in other rows are not popped by this loop.
        for (int i = 1; i < 7; i++)
        {
            List<RowCol> upperRCList = GetLimitRowOfRowColList(skillEffectInfo.bubbleToPopList, centerRc.row - i);
            for (int j = 0; j < upperRCList.Count; j++)
            {
                RowCol rc = upperRCList[j];
                Bubble curBubble = gridManager_.GetBubbleByRowCol(rc);
                if (curBubble != null)
                {
                    curBubble.PerformPop();
                }
            }
            yield return new WaitForSeconds(0.15f);
        }

        yield return new WaitForSeconds(0.6f);
        skillEffectInfo.isDone = true;
    }

    /// 技能炸弹A+直升机C效果(AC)
    private IEnumerator ExcuteSkill_AC(SkillEffectInfo skillEffectInfo)
    {
        // Same steps and timing as ExcuteSkill_C.
        for (int i = 0; i < skillEffectInfo.bubbleToPopList.Count; i++)
        {
            RowCol rc = skillEffectInfo.bubbleToPopList[i];
            Bubble curBubble = gridManager_.GetBubbleByRowCol(rc);
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);

            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillFireEffect), worldPos, Quaternion.identity);
            if (curBubble != null)
            {
                curBubble.PerformPop();
            }
        }
        yield return new WaitForSeconds(0.8f);
        skillEffectInfo.isDone = true;
    }

    /// 技能炸弹A+水平D效果(AD)
    private IEnumerator ExcuteSkill_AD(SkillEffectInfo skillEffectInfo)
    {
        //水平
        for (int i = 0; i < skillEffectInfo.horzList.Count; i++)
        {
            RowCol rc = skillEffectInfo.horzList[i];
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);
            worldPos.x = 0;
            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillHorzEffect), worldPos, Quaternion.identity);
        }
        //炸弹
        for (int i = 0; i < skillEffectInfo.bombList.Count; i++)
        {
            RowCol rc = skillEffectInfo.bombList[i];
            Bubble curBubble = gridManager_.GetBubbleByRowCol(rc);
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);

            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillFireEffect), worldPos, Quaternion.identity);
            if (curBubble != null)
            {
                curBubble.PerformPop();
            }
            // The bomb cells pop with the same pauses after index 0 and index 6 as ExcuteSkill_A,
            // while the line effects spawned above are already playing.
            if (i == 0)
            {
                yield return new WaitForSeconds(0.15f);
            }
            if (i == 6)
            {
                yield return new WaitForSeconds(0.15f);
            }
        }
        //remain
        for (int i = 0; i < skillEffectInfo.bubbleToPopList.Count; i++)
        {
            // The remaining cells all pop in one frame right after the last bomb cell, with no
            // effect of their own.
            RowCol rc = skillEffectInfo.bubbleToPopList[i];
            Bubble curBubble = gridManager_.GetBubbleByRowCol(rc);
            if (curBubble != null)
            {
                curBubble.PerformPop();
            }
        }

        yield return new WaitForSeconds(0.8f);
        skillEffectInfo.isDone = true;
    }

    /// 技能直升机C+蛇B效果(BC)
    private IEnumerator ExcuteSkill_BC(SkillEffectInfo skillEffectInfo)
    {
        //直升机
        for (int i = 0; i < skillEffectInfo.fireList.Count; i++)
        {
            // Fire cells pop at once; the snake effects spawn 0.3 s later.
            RowCol rc = skillEffectInfo.fireList[i];
            Bubble curBubble = gridManager_.GetBubbleByRowCol(rc);
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);

            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillFireEffect), worldPos, Quaternion.identity);
            if (curBubble != null)
            {
                curBubble.PerformPop();
            }
        }

        yield return new WaitForSeconds(0.3f);

        //蛇
        for (int i = 0; i < skillEffectInfo.snakeList.Count; i++)
        {
            RowCol rc = skillEffectInfo.snakeList[i];
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);

            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillSnakeEffect), worldPos, Quaternion.identity);
        }

        yield return new WaitForSeconds(0.15f);

        //中心轴
        for (int i = 1; i < 7; i++)
        {
            // Each of the six steps uses every snake cell as a center, popping the bubbleToPopList
            // cells whose row is that center's row minus i. With snake cells in rows 5 and 9, step
            // 2 pops rows 3 and 7 together before the shared 0.15 s wait.
            for (int j = 0; j < skillEffectInfo.snakeList.Count; j++)
            {
                RowCol centerRc = skillEffectInfo.snakeList[j];
                List<RowCol> upperRCList = GetLimitRowOfRowColList(skillEffectInfo.bubbleToPopList, centerRc.row - i);
                for (int k = 0; k < upperRCList.Count; k++)
                {
                    RowCol rc = upperRCList[k];
                    Bubble curBubble = gridManager_.GetBubbleByRowCol(rc);
                    if (curBubble != null)
                    {
                        curBubble.PerformPop();
                    }
                }
            }

            yield return new WaitForSeconds(0.15f);
        }
        yield return new WaitForSeconds(0.5f);
        skillEffectInfo.isDone = true;
    }   

    /// 技能蛇B+水平D(BD)
    private IEnumerator ExcuteSkill_BD(SkillEffectInfo skillEffectInfo)
    {
        // The first entry of bubbleToPopList is the target cell and pops at once, so the list must
        // not be empty.
        RowCol dstRc = skillEffectInfo.bubbleToPopList[0];
        Bubble curBubble = gridManager_.GetBubbleByRowCol(dstRc);
        if (curBubble != null)
        {
            curBubble.PerformPop();
        }

        for (int i = 0; i < skillEffectInfo.horzList.Count; i++)
        {
            RowCol rc = skillEffectInfo.horzList[i];
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);
            worldPos.x = 0;
            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillHorzEffect), worldPos, Quaternion.identity);
        }

        yield return new WaitForSeconds(0.15f);
        // Offsets -1, 0 and 1 cover the target's row and its two neighbours: a target in row 4
        // pops the bubbleToPopList cells in rows 3, 4 and 5.
        for (int i = -1; i <= 1; i++)
        {
            int row = dstRc.row + i;
            List<RowCol> rowList = GetLimitRowOfRowColList(skillEffectInfo.bubbleToPopList, row);
            for (int j = 0; j < rowList.Count; j++)
            {
                RowCol rc = rowList[j];
                curBubble = gridManager_.GetBubbleByRowCol(rc);
                if (curBubble != null)
                {
                    curBubble.PerformPop();
                }
            }
        }

        for (int j = 0; j < skillEffectInfo.snakeList.Count; j++)
        {
            RowCol rc = skillEffectInfo.snakeList[j];
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);

            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillSnakeEffect), worldPos, Quaternion.identity);
        }

        yield return new WaitForSeconds(0.15f);

        // Then the same six-step climb per snake cell as ExcuteSkill_BC follows.
        for (int i = 1; i < 7; i++)
        {
            for (int j = 0; j < skillEffectInfo.snakeList.Count; j++)
            {
                RowCol centerRc = skillEffectInfo.snakeList[j];
                List<RowCol> upperRCList = GetLimitRowOfRowColList(skillEffectInfo.bubbleToPopList, centerRc.row - i);
                for (int k = 0; k < upperRCList.Count; k++)
                {
                    RowCol rc = upperRCList[k];
                    curBubble = gridManager_.GetBubbleByRowCol(rc);
                    if (curBubble != null)
                    {
                        curBubble.PerformPop();
                    }
                }
            }

            yield return new WaitForSeconds(0.15f);
        }
       
        // There is no closing wait here; isDone is set right after the last 0.15 s step.
        skillEffectInfo.isDone = true;
    }

   
    /// 技能直升机C+水平D(CD)
    private IEnumerator ExcuteSkill_CD(SkillEffectInfo skillEffectInfo)
    {
        // Three phases: fire cells pop, 0.2 s, line effects spawn, 0.2 s, then all of
        // bubbleToPopList pops at once, followed by 0.6 s before isDone.
        for (int i = 0; i < skillEffectInfo.fireList.Count; i++)
        {
            RowCol rc = skillEffectInfo.fireList[i];
            Bubble curBubble = gridManager_.GetBubbleByRowCol(rc);
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);

            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillFireEffect), worldPos, Quaternion.identity);
            if (curBubble != null)
            {
                curBubble.PerformPop();
            }
        }
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < skillEffectInfo.horzList.Count; i++)
        {
            RowCol rc = skillEffectInfo.horzList[i];
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);
            worldPos.x = 0;
            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillHorzEffect), worldPos, Quaternion.identity);
        }
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < skillEffectInfo.bubbleToPopList.Count; i++)
        {
            RowCol rc = skillEffectInfo.bubbleToPopList[i];
            Bubble curBubble = gridManager_.GetBubbleByRowCol(rc);

            if (curBubble != null)
            {
                curBubble.PerformPop();
            }
        }

        yield return new WaitForSeconds(0.6f);
        skillEffectInfo.isDone = true;
    }

    /// 技能3个效果
    private IEnumerator ExcuteSkill_Three(SkillEffectInfo skillEffectInfo)
    {
        // Only bombList cells pop here. horzList cells only get line effects, and bubbleToPopList
        // is not read.
        for (int i = 0; i < skillEffectInfo.bombList.Count; i++)
        {
            RowCol rc = skillEffectInfo.bombList[i];
            Bubble curBubble = gridManager_.GetBubbleByRowCol(rc);
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);

            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillFireEffect), worldPos, Quaternion.identity);
            if (curBubble != null)
            {
                curBubble.PerformPop();
            }
        }
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < skillEffectInfo.horzList.Count; i++)
        {
            RowCol rc = skillEffectInfo.horzList[i];
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);
            worldPos.x = 0;
            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillHorzEffect), worldPos, Quaternion.identity);
        }

        yield return new WaitForSeconds(0.8f);
        skillEffectInfo.isDone = true;
    }

    /// 技能超大效果
    private IEnumerator ExcuteSkill_Ultimate(SkillEffectInfo skillEffectInfo)
    {
        // The large effect spawns first at x 0, with y set to a seventh of the screen height in
        // pixels; the steps after it match ExcuteSkill_Three.
        effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillUltimateEffect), new Vector3(0, Screen.height / 7f, 0), Quaternion.identity);
        for (int i = 0; i < skillEffectInfo.bombList.Count; i++)
        {
            RowCol rc = skillEffectInfo.bombList[i];
            Bubble curBubble = gridManager_.GetBubbleByRowCol(rc);
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);

            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillFireEffect), worldPos, Quaternion.identity);
            if (curBubble != null)
            {
                curBubble.PerformPop();
            }
        }
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < skillEffectInfo.horzList.Count; i++)
        {
            RowCol rc = skillEffectInfo.horzList[i];
            Vector3 worldPos = gridManager_.GetWorldPosByRowCol(rc);
            worldPos.x = 0;
            effectPool_.Spawn(GetEffectNameByIdx(EffectIdx.SkillHorzEffect), worldPos, Quaternion.identity);
        }

        yield return new WaitForSeconds(0.8f);
        skillEffectInfo.isDone = true;
    }
#endregion
}
