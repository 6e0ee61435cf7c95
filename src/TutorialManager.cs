/*
 * Shows one tutorial at a time, using definitions loaded lazily from the Data/Tutorial JSON text
 * asset. PerformTutorial first checks that the type has not run yet and that the current level
 * matches. It then clears whatever is showing and spawns fingers, arrows and windows from the
 * TutorialPool at anchors that TutorialTransRef looks up by name. Every spawned unit is tracked in
 * tutorialTransToClear_, and ClearAllTutorial despawns them all and re-enables input.
 * ClearTutorial does the same only for the current type; window buttons and a five-second timer
 * call it.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;
using DG.Tweening;

public class TutorialManager : Singleton<TutorialManager>
{
    /// <summary>
    /// Deserialized from JSON. Each entry needs all three name lists present, even if empty,
    /// because PerformTutorial reads their Count directly.
    /// </summary>
    public class TutorialInfo
    {
        public TutorialType type;
        public string description;
        public int bigLevel;
        public int smallLevel;
        public bool disableInput;
        public bool selfClose;
        public List<string> fingerTransList;
        public List<string> arrowTransList;
        public List<string> windowTransList;
    }

    private SpawnPool tutorialPool_;
    /// <summary>
    /// Holds every unit spawned since the last ClearAllTutorial; isInTutorial is true whenever it
    /// is non-empty.
    /// </summary>
    private List<Transform> tutorialTransToClear_;

    private List<TutorialInfo> tutorialInfoList_;

    private TutorialTransRef tutorialTransRef_;

    /// <summary>
    /// None while nothing is showing. It lets ClearTutorial ignore requests for a tutorial that has
    /// already been replaced.
    /// </summary>
    private TutorialType curTutorialType_;

    /// <summary>
    /// Indexed by the TutorialType value, so every type passed to PerformTutorial or ClearTutorial
    /// must cast to 0 through 21. The flags live only as long as this component, so each tutorial
    /// shows at most once in that time.
    /// </summary>
    private bool[] isTutorialPerformedFlag_;

    public bool isInTutorial
    {
        get
        {
            return tutorialTransToClear_.Count > 0;
        }
    }

	// Use this for initialization
	void Start ()
    {
	    tutorialPool_ = PoolManager.Pools["TutorialPool"];
        tutorialTransToClear_ = new List<Transform>();
        tutorialInfoList_ = null;
        tutorialTransRef_ = GetComponent<TutorialTransRef>();

        isTutorialPerformedFlag_ = new bool[22];
        for (int i = 0; i < isTutorialPerformedFlag_.Length; ++i)
            isTutorialPerformedFlag_[i] = false;

        Singleton<TutorialManager>.Instance();
	}

    TutorialInfo GetTutorialInfoByType(TutorialType type)
    {
        // Parses on first use, and again whenever the parsed list is empty. The first entry with a
        // matching type wins; null comes back if the asset or the type is missing.
        if (tutorialInfoList_ == null || tutorialInfoList_.Count == 0)
        {
            TextAsset textAsset = Resources.Load<TextAsset>("Data/Tutorial");
            if (textAsset == null)
            {
                Debug.LogError("There is no tutorialTxtAsset!");
                return null;
            }
            tutorialInfoList_ = Newtonsoft.Json.JsonConvert.DeserializeObject<List<TutorialInfo>>(textAsset.text);
        }
        for (int i = 0; i < tutorialInfoList_.Count; ++i)
        {
            if (tutorialInfoList_[i].type == type)
            {
                return tutorialInfoList_[i];
            }
        }
        return null;
    }

    Transform SpawnTutorialUnit(TutorialUnitType type)
    {
        Transform trans = null;
        switch (type)
        {
            case TutorialUnitType.TutorialFinger:
                trans = tutorialPool_.Spawn("TutorialFinger");
                break;
            case TutorialUnitType.TutorialLeftArrow:
                trans = tutorialPool_.Spawn("TutorialLeftArrow");
                break;
            case TutorialUnitType.TutorialRightArrow:
                trans = tutorialPool_.Spawn("TutorialRightArrow");
                break;
            case TutorialUnitType.TutorialUpArrow:
                trans = tutorialPool_.Spawn("TutorialUpArrow");
                break;
            case TutorialUnitType.TutorialDownArrow:
                trans = tutorialPool_.Spawn("TutorialDownArrow");
                break;
            case TutorialUnitType.TutorialWindowWithBtn:
                trans = tutorialPool_.Spawn("TutorialWindowWithBtn");
                break;
            case TutorialUnitType.TutorialWindowWithNoBtn:
                trans = tutorialPool_.Spawn("TutorialWindowWithNoBtn");
                break;
            case TutorialUnitType.TutorialWindowWithSprite:
                trans = tutorialPool_.Spawn("TutorialWindowWithSprite");
                break;
            default:
                break;
        }
        // Only units that actually spawned are tracked, so an unmatched type returns null and
        // leaves nothing to despawn.
        if (trans != null)
            tutorialTransToClear_.Add(trans);
        return trans;
    }

    public void PerformTutorial(TutorialType type)
    {
        if (isTutorialPerformedFlag_[(int)type])
            return;

        TutorialInfo tutorialInfo = GetTutorialInfoByType(type);
        if (tutorialInfo == null)
            return;
        // LanternPayFill skips the level check and can show on any level. Every other type needs
        // both BigLevelToLoad and SmallLevelToLoad to equal its definition's values.
        if (type != TutorialType.LanternPayFill)
        {
            if (GlobalRef.BigLevelToLoad != tutorialInfo.bigLevel
                || GlobalRef.SmallLevelToLoad != tutorialInfo.smallLevel)
                return;
        }

        ClearAllTutorial();
        Singleton<AimerManager>.Instance().ClearAimerLine();

        // Marked before anything spawns, so a tutorial whose anchors are missing still counts as
        // shown and is not tried again.
        isTutorialPerformedFlag_[(int)type] = true;
        curTutorialType_ = type;

        if (tutorialInfo.fingerTransList.Count > 0)
        {
            for (int i = 0; i < tutorialInfo.fingerTransList.Count; ++i)
            {
                Transform tempTrans = tutorialTransRef_.GetTutorialTransByName(tutorialInfo.fingerTransList[i]);
                if (tempTrans != null)
                {
                    Transform fingerTrans = SpawnTutorialUnit(TutorialUnitType.TutorialFinger);
                    fingerTrans.position = tempTrans.position;
                }
            }
        }

        if (tutorialInfo.arrowTransList.Count > 0)
        {
            for (int i = 0; i < tutorialInfo.arrowTransList.Count; ++i)
            {
                string transName = tutorialInfo.arrowTransList[i];
                Transform tempTrans = tutorialTransRef_.GetTutorialTransByName(transName);
                Transform arrowTrans = null;
                if (tempTrans != null)
                {
                    // IndexOf > 0 requires the word to appear after the first character, and Left
                    // is tested first. For example, "LanternCombo4RightArrow1Trans" has no "Left"
                    // and finds "Right" at index 13, giving a right arrow. A name containing none
                    // of the four words spawns nothing.
                    if (transName.IndexOf("Left") > 0)
                    {
                        arrowTrans = SpawnTutorialUnit(TutorialUnitType.TutorialLeftArrow);
                    }
                    else if (transName.IndexOf("Right") > 0)
                    {
                        arrowTrans = SpawnTutorialUnit(TutorialUnitType.TutorialRightArrow);
                    }
                    else if (transName.IndexOf("Up") > 0)
                    {
                        arrowTrans = SpawnTutorialUnit(TutorialUnitType.TutorialUpArrow);
                    }
                    else if (transName.IndexOf("Down") > 0)
                    {
                        arrowTrans = SpawnTutorialUnit(TutorialUnitType.TutorialDownArrow);
                    }
                }
                if (arrowTrans != null)
                {
                    arrowTrans.position = tempTrans.position;
                }
            }
        }

        if (tutorialInfo.windowTransList.Count > 0)
        {
            for (int i = 0; i < tutorialInfo.windowTransList.Count; ++i)
            {
                string transName = tutorialInfo.windowTransList[i];
                Transform tempTrans = tutorialTransRef_.GetTutorialTransByName(transName);
                Transform windowTrans = null;
                if (tempTrans != null)
                {
                    // The window kind comes from the anchor name. "NoBtn" gives a label only,
                    // "Sprite" gives a closable window with the type's image, and any other name
                    // gives a closable window with a button.
                    if (transName.IndexOf("NoBtn") > 0)
                    {
                        windowTrans = SpawnTutorialUnit(TutorialUnitType.TutorialWindowWithNoBtn);
                        TutorialWindowWithNoBtn tutorialWindow = windowTrans.GetComponent<TutorialWindowWithNoBtn>();
                        tutorialWindow.desLabel.text = tutorialInfo.description;
                    }
                    else if (transName.IndexOf("Sprite") > 0)
                    {
                        windowTrans = SpawnTutorialUnit(TutorialUnitType.TutorialWindowWithSprite);
                        TutorialWindowWithSprite tutorialWindow = windowTrans.GetComponent<TutorialWindowWithSprite>();
                        tutorialWindow.desLabel.text = tutorialInfo.description;
                        // Pooled windows keep listeners from earlier spawns, so those are removed
                        // before adding the one that closes this type.
                        tutorialWindow.windowBtn.onClick.RemoveAllListeners();
                        tutorialWindow.windowBtn.onClick.AddListener(() => {
                            ClearTutorial(type);
                        });
                        // A null sprite leaves whatever image the pooled window already shows.
                        Sprite sprite = tutorialTransRef_.GetSpriteByTutorialType(type);
                        if (sprite != null)
                            tutorialWindow.windowImg.sprite = sprite;
                    }
                    else
                    {
                        windowTrans = SpawnTutorialUnit(TutorialUnitType.TutorialWindowWithBtn);
                        TutorialWindowWithBtn tutorialWindow = windowTrans.GetComponent<TutorialWindowWithBtn>();
                        tutorialWindow.desLabel.text = tutorialInfo.description;
                        tutorialWindow.windowBtn.onClick.RemoveAllListeners();
                        tutorialWindow.windowBtn.onClick.AddListener(() => {
                            ClearTutorial(type);
                        });
                    }
                }
                if (windowTrans != null)
                {
                    windowTrans.position = tempTrans.position;
                }
            }
        }

        if (tutorialInfo.disableInput)
        {
            // Input stays off until ClearAllTutorial turns it back on.
            Singleton<InputController>.Instance().inputEnable = false;
        }
        if (tutorialInfo.selfClose)
        {
            // After five seconds ClearTutorial runs for this type. If another tutorial has
            // replaced it by then, the type check turns the timer into a no-op.
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(5);
            seq.AppendCallback(delegate()
            {
                ClearTutorial(type);
            });
        }
    }

    public void ClearTutorial(TutorialType type)
    {
        // Both checks stop a stale button or timer from closing a different tutorial that is now
        // on screen.
        if (isTutorialPerformedFlag_[(int)type]
            && curTutorialType_ == type)
        {
            ClearAllTutorial();
        }
    }

    public void ClearAllTutorial()
    {
        // With nothing tracked, it returns before touching input or curTutorialType_.
        if (tutorialTransToClear_.Count == 0)
            return;

        for (int i = 0; i < tutorialTransToClear_.Count; ++i)
        {
            // Skips units already despawned elsewhere, so the pool is never asked to despawn the
            // same unit twice.
            if (tutorialPool_.IsSpawned(tutorialTransToClear_[i]))
            {
                tutorialPool_.Despawn(tutorialTransToClear_[i]);
            }
        }

        tutorialTransToClear_.Clear();
        Singleton<InputController>.Instance().inputEnable = true;

        curTutorialType_ = TutorialType.None;
    }
}
