/*
 * Carries one skill activation's type and the grid cells that an EffectManager coroutine reads,
 * plus the isDone flag that the coroutine sets when it ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillEffectInfo
{

    public SkillType type;

    public List<RowCol> bombList;
    public List<RowCol> fireList;
    public List<RowCol> snakeList;
    public List<RowCol> horzList;
    public List<RowCol> ultimateList;

    public List<RowCol> bubbleToPopList;

    /// <summary>
    /// Every list starts empty, not null, so coroutines can loop over lists a caller never fills.
    /// </summary>
    public SkillEffectInfo()
    {
        bombList        = new List<RowCol>();
        fireList        = new List<RowCol>();
        snakeList       = new List<RowCol>();
        horzList        = new List<RowCol>();
        ultimateList    = new List<RowCol>();
        bubbleToPopList = new List<RowCol>();
        isDone = false;
    }
    public bool isDone { get; set; }
    
}
