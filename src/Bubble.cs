/*
 * Drives one pooled bubble: its layered type values, its grid cell, its attached mask and
 * super-bubble effects, and its motion and teardown when it leaves the grid. PerformPop empties
 * the grid cell, then runs the skill, target and neighbour-thaw rules, the plus and minus counts,
 * scoring and the death check before returning the bubble to the BubblePool. PerformDrop and
 * PerformFireWork instead move it under gravity in a coroutine and score it before despawning. The
 * pool callbacks clear the super flags on spawn and, on despawn, hand the mask and effects back to
 * the pool and play a pop effect. Tweens are stored so that later bumps, pops and drops can stop
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Bubble : MonoBehaviour
{
    /// <summary>
    /// type drives the pop, sound, frozen, morph and death checks. The other layers serve separate
    /// rules: normalType for targets and plus/minus, basicType for thawing and morphing, skillType
    /// for skills, and obstacleType for scoring.
    /// </summary>
    public BubbleTypeEnum type { get; set; }
    public BubbleTypeEnum normalType { get; set; }
    public BubbleTypeEnum basicType { get; set; }
    public BubbleTypeEnum skillType { get; set; }
    public BubbleTypeEnum obstacleType { get; set; }

    /// <summary>
    /// Grid cell of the bubble; GetRowCol packs it for GridManager lookups.
    /// </summary>
    public int row { get; set; }
    public int col { get; set; }

    /// <summary>
    /// Checked in priority order, so a target bubble scores as Target even with a super flag set,
    /// and an obstacle carrying a super flag scores as SuperBubble.
    /// </summary>
    public ScoreUnitType scoreUnitType
    {
        get
        {
            if (normalType == BubbleTypeEnum.TARGET_BUBBLE)
            {
                return ScoreUnitType.Target;
            }

            if (isBomb || isSnake || isFire || isHorz)
            {
                return ScoreUnitType.SuperBubble;
            }

            if (obstacleType != BubbleTypeEnum.BUBBLE_UNKNOWN)
            {
                return ScoreUnitType.Obstacle;
            }

            return ScoreUnitType.Basic;
        }
    }

    //为了加速球是否存在这些效果
    public bool isBomb { get; set; }

    /// <summary>
    /// The super flags are set only by AddBubbleEffect and cleared in Awake and OnSpawned, so a
    /// reused pooled bubble starts with none set.
    /// </summary>
    public bool isSnake { get; set; }

    public bool isFire { get; set; }

    public bool isHorz { get; set; }

    public bool isRainbow { get; set; }

    //小孩私有的
    private Transform selfTrans_;

    public Transform selfTrans
    {
        get
        {
            return selfTrans_;
        }
    }

    /// <summary>
    /// Cached in Awake; the sprite property reads and writes through it.
    /// </summary>
    private SpriteRenderer spriteRender_;

    // transfrom of bg
    private Transform maskTransform_;

    public Vector3 localPos
    {
        get
        {
            return selfTrans_.localPosition;
        }
        set
        {
            selfTrans_.localPosition = value;
        }
    }

    public Sprite sprite
    {
        get
        {
            return spriteRender_.sprite;
        }
        set
        {
            spriteRender_.sprite = value;
        }
    }

    /// <summary>
    /// Setting a mask parents it to the bubble and centres it; assigning null only drops the
    /// reference and leaves the old mask where it is.
    /// </summary>
    public Transform maskTransform
    {
        get
        {
            return maskTransform_;
        }
        set
        {
            maskTransform_ = value;
            if (maskTransform_ != null)
            {
                maskTransform_.SetParent(selfTrans_);
                maskTransform.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Holds the effects attached by AddBubbleEffect; the list is created on first use, and
    /// OnDespawned returns its effects to the pool and clears it.
    /// </summary>
    private List<Transform> bubbleEffectTransList_;

    /// <summary>
    /// Kept so that later motion can stop a running adjust or bump tween.
    /// </summary>
    private Tweener adjustPosTweener_;
    private Tweener elasticTweener_;

    public RowCol GetRowCol()
    {
        return new RowCol(row, col);
    }

    /// <summary>
    /// Caches the transform and renderer that the properties and tweens use, and starts with no
    /// effects and no super flags.
    /// </summary>
    private void Awake()
    {
        selfTrans_ = transform;
        spriteRender_ = GetComponent<SpriteRenderer>();

        bubbleEffectTransList_ = null;

        isBomb = false;
        isSnake = false;
        isFire = false;
        isHorz = false;
        isRainbow = false;
    }

    /// <summary>
    /// Only target bubbles report to GridManager and send their mask back to the BubblePool; the
    /// mask is reparented to the pool first and despawned only if the pool still counts it as
    /// spawned.
    /// </summary>
    private void CheckTarget()
    {
        if (normalType == BubbleTypeEnum.TARGET_BUBBLE)
        {
            Singleton<GridManager>.Instance().GetTarget(GetRowCol());

            if (maskTransform_ != null)
            {
                var pool = PathologicalGames.PoolManager.Pools["BubblePool"];
                maskTransform_.parent = pool.transform;
                if (pool.IsSpawned(maskTransform_))
                {
                    pool.Despawn(maskTransform_);
                }
            }
        }
    }

    private void CheckSkill()
    {
        // Each super type maps to one skill, SkillA to SkillD, run through EffectManager at this
        // cell; any other skill type does nothing.
        switch (skillType)
        {
            case BubbleTypeEnum.SUPER_BUBBLE_BOMB:
                Singleton<EffectManager>.Instance().PerformSkillEffect(SkillUtility.GenerateSkillEffectInfo(SkillType.SkillA, GetRowCol()));
                break;
            case BubbleTypeEnum.SUPER_BUBBLE_SNAKE:
                Singleton<EffectManager>.Instance().PerformSkillEffect(SkillUtility.GenerateSkillEffectInfo(SkillType.SkillB, GetRowCol()));
                break;
            case BubbleTypeEnum.SUPER_BUBBLE_FIREWORK:
                Singleton<EffectManager>.Instance().PerformSkillEffect(SkillUtility.GenerateSkillEffectInfo(SkillType.SkillC, GetRowCol()));
                break;
            case BubbleTypeEnum.SUPER_BUBBLE_HORZ:
                Singleton<EffectManager>.Instance().PerformSkillEffect(SkillUtility.GenerateSkillEffectInfo(SkillType.SkillD, GetRowCol()));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sets local x and y and forces local z to 0.
    /// </summary>
    public void SetPosition(Vector2 pos)
    {
        var bubblePos = selfTrans_.localPosition;

        bubblePos.x = pos.x;
        bubblePos.y = pos.y;
        bubblePos.z = 0;

        selfTrans_.localPosition = bubblePos;
    }

    //PathologicalGames.SpawnPool
    private void OnSpawned()
    {
        // Pooled instances are reused, so the super flags from the previous use are cleared on
        // every spawn.
        isBomb = false;
        isSnake = false;
        isFire = false;
        isHorz = false;
        isRainbow = false;
    }

    //PathologicalGames.SpawnPool
    private void OnDespawned(PathologicalGames.SpawnPool p)
    {
        // Runs when the pool despawns this bubble. The bubble goes back under the pool, its mask
        // and effects are reparented to the pool and despawned if still spawned, and a Pop2 effect
        // plays at its last world position.
        var parent = p.transform;
        transform.parent = parent;
        if (maskTransform_ != null)
        {
            maskTransform_.parent = parent;
            if (p.IsSpawned(maskTransform_))
            {
                p.Despawn(maskTransform_);
            }
            maskTransform_ = null;
        }

        //删除加载到球上的效果
        if (bubbleEffectTransList_ != null && bubbleEffectTransList_.Count > 0)
        {
            //可能卸载的球是效果的父对象，需要修改父对象为球池
            for (var i = 0; i < bubbleEffectTransList_.Count; i++)
            {
                bubbleEffectTransList_[i].parent = parent;
                if (p.IsSpawned(bubbleEffectTransList_[i]))
                {
                    p.Despawn(bubbleEffectTransList_[i]);
                }
            }
            // Cleared so that a reused bubble does not try to release old effects again.
            bubbleEffectTransList_.Clear();
        }

        Singleton<EffectManager>.Instance().PerformDestroyEffect(selfTrans.position, EffectIdx.Pop2Effect);
    }

    public void PerformAdjustPos(Vector3 dstPos)
    {
        // A 0.1-second local move, stored so that PerfromElastic can complete it and a pop or drop
        // can stop it.
        adjustPosTweener_ = selfTrans_.DOLocalMove(dstPos, 0.1f);
    }

    public void PerfromElastic(Vector3 direction)
    {
        // Running position tweens are completed first, so the bump starts from the bubble's cell.
        if (adjustPosTweener_ != null)
        {
            adjustPosTweener_.Kill(true);
            adjustPosTweener_ = null;
        }
        if (elasticTweener_ != null)
        {
            elasticTweener_.Kill(true);
            elasticTweener_ = null;
        }

        // Only the direction matters: it is rescaled to GameConfig.BubbleElasticDis, and a zero
        // vector gives no movement.
        direction = direction.normalized;
        direction *= GameConfig.BubbleElasticDis;

        // The yoyo with two loops moves out and back, so the bubble ends where it started.
        elasticTweener_ = selfTrans_.DOLocalMove(localPos + direction, GameConfig.BubbleElasticTime).SetEase(Ease.InOutElastic).SetLoops(2, LoopType.Yoyo);

        // Metal and spike obstacles add their own sound; other types bump silently.
        if (type == BubbleTypeEnum.OBSTACLE_BUBBLE_METAL)
        {
            MasterAudio.PlaySoundAndForget("BubbleMetal");
        }
        else if (type == BubbleTypeEnum.OBSTACLE_BUBBLE_SPIKE)
        {
            MasterAudio.PlaySoundAndForget("BubbleSpike");
        }
    }

    public void AddBubbleEffect(BubbleTypeEnum type, Transform effectTrans)
    {
        // The switch tests the parameter type, not the bubble's own type. Only the four super
        // types set a flag and take the effect; any other value leaves both the flags and
        // effectTrans untouched. A null effectTrans still sets the flag.
        var isContinue = true;
        switch (type)
        {
            case BubbleTypeEnum.SUPER_BUBBLE_BOMB:
                isBomb = true;
                break;
            case BubbleTypeEnum.SUPER_BUBBLE_SNAKE:
                isSnake = true;
                break;
            case BubbleTypeEnum.SUPER_BUBBLE_FIREWORK:
                isFire = true;
                break;
            case BubbleTypeEnum.SUPER_BUBBLE_HORZ:
                isHorz = true;
                break;
            default:
                isContinue = false;
                break;
        }

        if (isContinue && effectTrans != null)
        {
            if (bubbleEffectTransList_ == null)
            {
                bubbleEffectTransList_ = new List<Transform>();
            }

            bubbleEffectTransList_.Add(effectTrans);

            // Parenting with worldPositionStays false, then zeroing position and rotation, centres
            // the effect on the bubble so that it moves with it.
            effectTrans.SetParent(selfTrans, false);
            effectTrans.localPosition = Vector3.zero;
            effectTrans.localRotation = Quaternion.identity;
        }
    }

    public void PerformPop()
    {
        // A bubble whose type cannot be popped is left untouched, with no sound, score or despawn.
        if (!BubbleUtility.CanBubbleBePopped(type))
        {
            return;
        }

        // The cell is emptied before the skill, target and neighbour steps run, so any grid lookup
        // they make no longer finds this bubble there.
        Singleton<GridManager>.Instance().SetBubbleNullAtRowCol(GetRowCol());

        MasterAudio.PlaySound("BubblePop");

        if (adjustPosTweener_ != null)
        {
            // Kill without completing leaves the bubble where it is instead of jumping to the
            // tween's end.
            adjustPosTweener_.Kill();
            adjustPosTweener_ = null;
        }
        if (elasticTweener_ != null)
        {
            elasticTweener_.Kill();
            elasticTweener_ = null;
        }

        CheckSkill();

        CheckTarget();

        //修改泡泡球为普通泡泡球
        var around = RowColUtility.GetAround(GetRowCol());
        // Each frozen neighbour thaws into this bubble's basicType; SetTypeForFrozen ignores
        // neighbours that are not frozen.
        for (var i = 0; i < around.Count; i++)
        {
            var neighbourBubble = Singleton<GridManager>.Instance().GetBubbleByRowCol(around[i]);
            if (neighbourBubble != null && neighbourBubble.type == BubbleTypeEnum.OBSTACLE_BUBBLE_FROZEN)
            {
                neighbourBubble.SetTypeForFrozen(basicType);
            }
        }

        //处理加减剩余泡泡球特殊泡泡球效果
        if (normalType == BubbleTypeEnum.OBSTACLE_BUBBLE_PLUS)
        {
            // Plus and minus bubbles spawn a text at their cell and change the remaining bubble
            // count by the configured amount.
            var objectText = PathologicalGames.PoolManager.Pools["ScoreTextPool"].Spawn("PlusText");
            objectText.position = Singleton<GridManager>.Instance().GetWorldPosByRowCol(row, col);
            Singleton<OpManager>.Instance().AddRemainingBublle(GameConfig.PlusBubbleAddCount);
            MasterAudio.PlaySoundAndForget("BubblePlus");
        }
        if (normalType == BubbleTypeEnum.OBSTACLE_BUBBLE_MINUS)
        {
            var objectText = PathologicalGames.PoolManager.Pools["ScoreTextPool"].Spawn("MinusText");
            objectText.position = Singleton<GridManager>.Instance().GetWorldPosByRowCol(row, col);
            Singleton<OpManager>.Instance().DecRemainingBubble(GameConfig.MinusBubbleDecCount);
            MasterAudio.PlaySoundAndForget("BubbleMinus");
        }

        // The score is settled at the bubble's world position by its scoreUnitType, before the
        // despawn below.
        Singleton<ScoreManager>.Instance().SettlePopScore(selfTrans.position, scoreUnitType);

        if (type == BubbleTypeEnum.OBSTACLE_BUBBLE_DEATH)
        {
            Singleton<GridManager>.Instance().GetDeath(GetRowCol());
        }

        // Despawning leads to OnDespawned, which plays the pop effect and releases the mask and
        // effects.
        if (PathologicalGames.PoolManager.Pools["BubblePool"].IsSpawned(selfTrans_))
        {
            PathologicalGames.PoolManager.Pools["BubblePool"].Despawn(selfTrans_);
        }
    }

    /// <summary>
    /// A dropped bubble keeps its flags and skill: only target handling runs before it falls, and
    /// nothing here empties its grid cell.
    /// </summary>
    public void PerformDrop()
    {
        if (adjustPosTweener_ != null)
        {
            adjustPosTweener_.Kill();
            adjustPosTweener_ = null;
        }
        if (elasticTweener_ != null)
        {
            elasticTweener_.Kill();
            elasticTweener_ = null;
        }

        CheckTarget();

        Singleton<EffectManager>.Instance().AddDropEffect(this);

        StartCoroutine(Fall());
    }

    private IEnumerator Fall()
    {
        var dstPosY = Singleton<GridManager>.Instance().destroyLinePos.y;
        var curBubblePos = localPos;
        // Starts with a random sideways speed of up to GameConfig.MaxDropVelocityX and no vertical
        // speed; gravity pulls it down frame by frame.
        var veclocity = new Vector3(Random.Range(-1f, 1f) * GameConfig.MaxDropVelocityX, 0);
        var gravity = new Vector3(0, -GameConfig.DropGravity);

        // Each frame moves the bubble with the velocity from before that frame's gravity step; the
        // loop ends once the world y reaches the destroy line.
        while (selfTrans.position.y > dstPosY)
        {
            curBubblePos += veclocity * Time.deltaTime;
            veclocity += gravity * Time.deltaTime;
            localPos = curBubblePos;

            yield return null;
        }

        // Scoring and despawning happen only if the pool still counts the bubble as spawned, so a
        // bubble despawned in the meantime is not scored or despawned again.
        if (PathologicalGames.PoolManager.Pools["BubblePool"].IsSpawned(selfTrans_))
        {
            MasterAudio.PlaySoundAndForget("BubblePop");
            Singleton<ScoreManager>.Instance().SettleDropScore(selfTrans.position, scoreUnitType);
            PathologicalGames.PoolManager.Pools["BubblePool"].Despawn(selfTrans_);
        }
    }

    public void PerformFireWork()
    {
        StartCoroutine(StartFirework());
    }

    private IEnumerator StartFirework()
    {
        var duration = 0f;
        var curBubblePos = localPos;
        // Horizontal speed is drawn from -0.5 to 1.2 times the maximum, so most launches lean
        // right, and vertical speed is 80 to 100 percent of the maximum, upward.
        var veclocity = new Vector3(Random.Range(-0.5f, 1.2f) * GameConfig.MaxFireWorkVelocityX, Random.Range(0.8f, 1f) * GameConfig.MaxFireWorkVelocityY);
        var gravity = new Vector3(0, -GameConfig.DropGravity);

        MasterAudio.PlaySoundAndForget("RemainFireWork");

        // Unlike Fall, the flight ends after the fixed GameConfig.FireWorkDuration rather than at
        // a height.
        while (duration < GameConfig.FireWorkDuration)
        {
            curBubblePos += veclocity * Time.deltaTime;
            veclocity += gravity * Time.deltaTime;
            localPos = curBubblePos;

            duration += Time.deltaTime;

            yield return null;
        }

        if (PathologicalGames.PoolManager.Pools["BubblePool"].IsSpawned(selfTrans_))
        {
            Singleton<ScoreManager>.Instance().SettleRemainbubbleScore(selfTrans.position);
            PathologicalGames.PoolManager.Pools["BubblePool"].Despawn(selfTrans_);
        }
    }

    /// <summary>
    /// Acts only while the bubble is frozen: BubbleFactory turns it into newType, then a sound and
    /// a Pop3 effect play.
    /// </summary>
    public void SetTypeForFrozen(BubbleTypeEnum newType)
    {
        if (type == BubbleTypeEnum.OBSTACLE_BUBBLE_FROZEN)
        {
            Singleton<BubbleFactory>.Instance().UpdateBubbleType(this, newType);

            MasterAudio.PlaySoundAndForget("BubbleFrozen");
            Singleton<EffectManager>.Instance().PerformDestroyEffect(selfTrans, EffectIdx.Pop3Effect);
        }
    }

    /// <summary>
    /// Only morph obstacles change: their basicType advances to the next morph type through
    /// BubbleFactory.
    /// </summary>
    public void ChangeTypeForMorph()
    {
        if (type == BubbleTypeEnum.OBSTACLE_BUBBLE_MORPH)
        {
            Singleton<BubbleFactory>.Instance().UpdateBubbleBasicType(this, BubbleUtility.GetNextMorphType(basicType));
            Singleton<EffectManager>.Instance().PerformDestroyEffect(selfTrans, EffectIdx.Pop3Effect);
        }
    }
}
