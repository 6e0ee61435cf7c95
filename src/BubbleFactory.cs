/*
 * Spawns bubbles from the pool named "BubblePool" and sets them up by type. Awake indexes the
 * inspector sprite array by sprite name, and GetSpriteByType finds sprites through the names
 * BubbleUtility returns. CreateBubble and CreateFireworkBubble spawn a pooled "Bubble", set its
 * type and normalType, then call SetupBubble. SetupBubble fills sprite, basicType, skillType and
 * obstacleType, and may spawn extra pooled children (an effect or a mask) under the bubble. The
 * two Update methods later change only the colour of an existing bubble.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class BubbleFactory : Singleton<BubbleFactory>
{
    /// <summary>
    /// Each sprite's name becomes its lookup key, so names must match the strings
    /// BubbleUtility.GetSpriteNameByType returns.
    /// </summary>
    public Sprite[] bubbleSpriteArr;
    Dictionary<string, Sprite> bubbleSpriteDict;

    void Awake()
    {
        bubbleSpriteDict = new Dictionary<string, Sprite>();
        // Dictionary.Add throws on a key already present, so two sprites sharing a name stop Awake
        // at the second one.
        for (int i = 0; i < bubbleSpriteArr.Length; i++)
        {
            Sprite sprite = bubbleSpriteArr[i];
            bubbleSpriteDict.Add(sprite.name, sprite);
        }
    }

    /// <summary>
    /// Gives null when no sprite was registered under the type's name, so callers may assign a null
    /// sprite.
    /// </summary>
    public Sprite GetSpriteByType(BubbleTypeEnum type)
    {
        Sprite sprite = null;

        if (bubbleSpriteDict.TryGetValue(BubbleUtility.GetSpriteNameByType(type), out sprite))
        {
            return sprite;
        }      

        return null;
    }

    /// <summary>
    /// Only spawns and reparents; type, row, col and sprite are left as the pooled object had them,
    /// so the caller must set them up.
    /// </summary>
    public Bubble CreateEmptyBubble(Transform parent)
    {
        Transform bubbleTrans = PoolManager.Pools["BubblePool"].Spawn("Bubble");
        bubbleTrans.parent = parent;

        Bubble bubble = bubbleTrans.GetComponent<Bubble>(); 

        return bubble;
    }

    /// <summary>
    /// Runs two passes. The pass on type sets the main look and the three role fields. The pass on
    /// normalType can add a mask on top and overrides obstacleType. Types listed in neither pass,
    /// such as rainbow or unresolved random types, leave sprite and roles as they were.
    /// </summary>
    public void SetupBubble(Bubble bubble)
    {
        switch (bubble.type)
        {
            case BubbleTypeEnum.BUBBLE_COLOR_BLUE:
            case BubbleTypeEnum.BUBBLE_COLOR_RED:
            case BubbleTypeEnum.BUBBLE_COLOR_YELLOW:
            case BubbleTypeEnum.BUBBLE_COLOR_GREEN:
                {
                    bubble.sprite = GetSpriteByType(bubble.type);
                    bubble.basicType = bubble.type;
                    bubble.skillType = BubbleTypeEnum.BUBBLE_UNKNOWN;
                    bubble.obstacleType = BubbleTypeEnum.BUBBLE_UNKNOWN;
                }
                break;
            case BubbleTypeEnum.SUPER_BUBBLE_BOMB:
            case BubbleTypeEnum.SUPER_BUBBLE_HORZ:
            case BubbleTypeEnum.SUPER_BUBBLE_SNAKE:
            case BubbleTypeEnum.SUPER_BUBBLE_FIREWORK:
                {
                    // Super bubbles have no base sprite. Their look is a pooled effect prefab
                    // spawned under the type's name (for example "BombEffect"). SetParent with
                    // false keeps the prefab's local offset relative to the bubble.
                    bubble.sprite = null;

                    Transform effectTrans = PoolManager.Pools["BubblePool"].Spawn(BubbleUtility.GetSpriteNameByType(bubble.type));
                    effectTrans.SetParent(bubble.selfTrans, false); 
                    
                    bubble.AddBubbleEffect(bubble.type, effectTrans);
                   
                    bubble.basicType = BubbleTypeEnum.BUBBLE_UNKNOWN;
                    bubble.skillType = bubble.type;
                    bubble.obstacleType = BubbleTypeEnum.BUBBLE_UNKNOWN;
                }
                break;
            case BubbleTypeEnum.OBSTACLE_BUBBLE_METAL:
            case BubbleTypeEnum.OBSTACLE_BUBBLE_SPIKE:
            case BubbleTypeEnum.OBSTACLE_BUBBLE_FROZEN:
            case BubbleTypeEnum.OBSTACLE_BUBBLE_DEATH:
                {
                    bubble.sprite = GetSpriteByType(bubble.type);
                    bubble.basicType = BubbleTypeEnum.BUBBLE_UNKNOWN;
                    bubble.skillType = BubbleTypeEnum.BUBBLE_UNKNOWN;
                    bubble.obstacleType = bubble.type;
                }
                break;
            case BubbleTypeEnum.OBSTACLE_BUBBLE_MORPH:
                {
                    // A morph bubble shows a random base colour under a morph mask. basicType
                    // holds that colour, while obstacleType stays OBSTACLE_BUBBLE_MORPH.
                    BubbleTypeEnum basicType = BubbleUtility.GetBaseRandomType();

                    bubble.sprite = GetSpriteByType(basicType);
                    bubble.basicType = basicType;
                    bubble.skillType = BubbleTypeEnum.BUBBLE_UNKNOWN;
                    bubble.obstacleType = bubble.type;

                    Transform maskTransform = PoolManager.Pools["BubblePool"].Spawn("BubbleMask");
                    maskTransform.SetParent(bubble.selfTrans, false);

                    SpriteRenderer maskRenderer = maskTransform.GetComponent<SpriteRenderer>();
                    Sprite maskSprite = null;
                    // If no sprite matches, the mask keeps whatever sprite its pooled renderer
                    // already had.
                    if (bubbleSpriteDict.TryGetValue(BubbleUtility.GetSpriteNameByType(bubble.type), out maskSprite))
                    {
                        maskRenderer.sprite = maskSprite;
                    }

                    bubble.maskTransform = maskTransform;
                }
                break;
            default:
                break;
        }

        // This pass runs after the type pass. For these sub types it overwrites obstacleType with
        // normalType and replaces maskTransform, even when a morph mask was set just above.
        switch (bubble.normalType)
        {
            case BubbleTypeEnum.OBSTACLE_BUBBLE_MINUS:
            case BubbleTypeEnum.OBSTACLE_BUBBLE_PLUS:
            case BubbleTypeEnum.TARGET_BUBBLE:
                {
                    Transform maskTransform = PoolManager.Pools["BubblePool"].Spawn("BubbleMask");
                    maskTransform.SetParent(bubble.selfTrans, false);

                    SpriteRenderer maskRenderer = maskTransform.GetComponent<SpriteRenderer>();
                    Sprite maskSprite = null;
                    if (bubbleSpriteDict.TryGetValue(BubbleUtility.GetSpriteNameByType(bubble.normalType), out maskSprite))
                    {
                        maskRenderer.sprite = maskSprite;
                    }

                    bubble.maskTransform = maskTransform;

                    bubble.obstacleType = bubble.normalType;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Random types are resolved to a concrete colour by LevelDataManager before setup. row and col
    /// default to 0 when not given.
    /// </summary>
    public Bubble CreateBubble(Transform parent, BubbleTypeEnum type, BubbleTypeEnum normalSubType = BubbleTypeEnum.BUBBLE_UNKNOWN, int row = 0, int col = 0)
    {
        Transform bubbleTrans = PoolManager.Pools["BubblePool"].Spawn("Bubble");
        bubbleTrans.parent = parent;

        Bubble bubble = bubbleTrans.GetComponent<Bubble>();

        if (BubbleUtility.IsRandomBubbleType(type))
        {
            bubble.type = Singleton<LevelDataManager>.Instance().GetRandomBubbleColorByType(type);
        }
        else
        {
            bubble.type = type;
        }

        bubble.normalType = normalSubType;

        bubble.row = row;
        bubble.col = col;

        SetupBubble(bubble);

        return bubble;
    }

    public Bubble CreateFireworkBubble(Transform fireworkRootTrans)
    {
        Transform bubbleTrans = PoolManager.Pools["BubblePool"].Spawn("Bubble");
        // The bubble is not reparented. It is only moved to the root's world position.
        bubbleTrans.position = fireworkRootTrans.position;

        Bubble bubble = bubbleTrans.GetComponent<Bubble>();

        // A firework bubble is always a random base colour with no sub type.
        bubble.type = BubbleUtility.GetBaseRandomType();
        bubble.normalType = BubbleTypeEnum.BUBBLE_UNKNOWN;

        SetupBubble(bubble);

        return bubble;
    }

    /// <summary>
    /// Only the four base colours are accepted; any other value is ignored without notice.
    /// skillType and obstacleType are not touched, and no spawned effect or mask is removed.
    /// </summary>
    public void UpdateBubbleType(Bubble bubble, BubbleTypeEnum newType)
    {
        if (BubbleUtility.IsBasicBubble(newType))
        {
            bubble.type = newType;
            bubble.basicType = newType;
            bubble.sprite = GetSpriteByType(newType);
        }
    }

    /// <summary>
    /// Uses the same guard but leaves type unchanged. For example, a morph bubble keeps type
    /// OBSTACLE_BUBBLE_MORPH while its shown colour changes.
    /// </summary>
    public void UpdateBubbleBasicType(Bubble bubble, BubbleTypeEnum newType)
    {
        if (BubbleUtility.IsBasicBubble(newType))
        {
            bubble.basicType = newType;
            bubble.sprite = GetSpriteByType(newType);
        }
    }
}
