/*
 * Supplies the scene anchors and sprites that TutorialManager uses to place tutorial units. Start
 * registers the inspector-assigned Transforms in a dictionary under their GameObject names. It
 * also adds fixed string aliases that reuse some of those anchors for further tutorials.
 * GetTutorialTransByName resolves the names listed in the tutorial JSON, and
 * GetSpriteByTutorialType picks the image for sprite windows. Lookups only work once Start has
 * built the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialTransRef : MonoBehaviour
{
    #region Sprite part

    /// <summary>
    /// Images for sprite windows; only the eleven types matched in GetSpriteByTutorialType use
    /// them.
    /// </summary>
    public Sprite fiveMoreBubbleSprite;
    public Sprite aimerSprite;
    public Sprite rainbowSprite;
    public Sprite guanyinStoneSprite;
    public Sprite metalSprite;
    public Sprite frozenSprite;
    public Sprite spikeSprite;
    public Sprite morphSprite;
    public Sprite minusSprite;
    public Sprite plusSprite;
    public Sprite deathSprite;

    #endregion

    #region Transform part

    /// <summary>
    /// Anchors for tutorial units. Most are keyed by their GameObject name, so renaming one in the
    /// scene changes the name the tutorial JSON must use.
    /// </summary>
    public Transform shotFingerTrans;
    public Transform shotWindowTrans;
    public Transform howToWinTargetArrowTrans;
    public Transform howToWinRemainBubbleArrowTrans;
    public Transform howToWinWindowTrans;
    public Transform swapBubbleArrowTrans;
    public Transform swapBubbleWindowTrans;
    public Transform shotBounceArrowTrans;
    public Transform shotBounceWindowTrans;
    public Transform lanternEnergyIncreaseLeftArrowTrans;
    public Transform lanternEnergyIncreaseWindowBtnTrans;
    public Transform lanternActiveFingerTrans;
    public Transform lanternActiveWindowNoBtnTrans;
    public Transform skillBubbleActiveLeftArrowTrans;
    public Transform skillBubbleActiveWindowBtnTrans;
    public Transform lanternPayFillFingerTrans;
    public Transform lanternPayFillWindowBtnTrans;
    public Transform lanternCombo2LeftArrow1Trans;
    public Transform lanternCombo2LeftArrow2Trans;
    public Transform lanternCombo2WindowBtnTrans;
    /// <summary>
    /// Registered only through the LanternCombo3 and LanternCombo4 aliases, never under their own
    /// names.
    /// </summary>
    public Transform lanternComboRightArrow1Trans;
    public Transform lanternComboRightArrow2Trans;
    /// <summary>
    /// These four down-arrow anchors are registered only under fixed string keys, so their
    /// GameObject names play no part in lookups.
    /// </summary>
    public Transform fiveMoreBubbleDownArrowTrans;
    public Transform aimerDownArrowTrans;
    public Transform rainbowBubbleDownArrowTrans;
    public Transform guanyinStoneDownArrowTrans;
    public Transform metalBubbleWindowSpriteTrans;
    public Transform frozenBubbleWindowSpriteTrans;
    public Transform spikeBubbleWindowSpriteTrans;
    public Transform morphBubbleWindowSpriteTrans;
    public Transform minusBubbleWindowSpriteTrans;
    public Transform plusBubbleWindowSpriteTrans;
    public Transform deathBubbleWindowSpriteTrans;

    #endregion

    /// <summary>
    /// Null until Start runs, so a lookup made earlier throws.
    /// </summary>
    private Dictionary<string, Transform> tutorialTransDict_;

	// Use this for initialization
	void Start ()
    {
        // Dictionary.Add throws on a repeated key. Every anchor's GameObject name must therefore
        // differ from the others and from the literal aliases. Every field must also be assigned,
        // or reading its name throws.
        tutorialTransDict_ = new Dictionary<string, Transform>();
        tutorialTransDict_.Add(shotFingerTrans.name, shotFingerTrans);
        tutorialTransDict_.Add(shotWindowTrans.name, shotWindowTrans);
        tutorialTransDict_.Add(howToWinTargetArrowTrans.name, howToWinTargetArrowTrans);
        tutorialTransDict_.Add(howToWinRemainBubbleArrowTrans.name, howToWinRemainBubbleArrowTrans);
        tutorialTransDict_.Add(howToWinWindowTrans.name, howToWinWindowTrans);
        tutorialTransDict_.Add(swapBubbleArrowTrans.name, swapBubbleArrowTrans);
        tutorialTransDict_.Add(swapBubbleWindowTrans.name, swapBubbleWindowTrans);
        tutorialTransDict_.Add(shotBounceArrowTrans.name, shotBounceArrowTrans);
        tutorialTransDict_.Add(shotBounceWindowTrans.name, shotBounceWindowTrans);
        tutorialTransDict_.Add(lanternEnergyIncreaseLeftArrowTrans.name, lanternEnergyIncreaseLeftArrowTrans);
        tutorialTransDict_.Add(lanternEnergyIncreaseWindowBtnTrans.name, lanternEnergyIncreaseWindowBtnTrans);
        tutorialTransDict_.Add(lanternActiveFingerTrans.name, lanternActiveFingerTrans);
        tutorialTransDict_.Add(lanternActiveWindowNoBtnTrans.name, lanternActiveWindowNoBtnTrans);
        tutorialTransDict_.Add(skillBubbleActiveLeftArrowTrans.name, skillBubbleActiveLeftArrowTrans);
        tutorialTransDict_.Add(skillBubbleActiveWindowBtnTrans.name, skillBubbleActiveWindowBtnTrans);
        tutorialTransDict_.Add(lanternPayFillFingerTrans.name, lanternPayFillFingerTrans);
        tutorialTransDict_.Add(lanternPayFillWindowBtnTrans.name, lanternPayFillWindowBtnTrans);
        tutorialTransDict_.Add(lanternCombo2LeftArrow1Trans.name, lanternCombo2LeftArrow1Trans);
        tutorialTransDict_.Add(lanternCombo2LeftArrow2Trans.name, lanternCombo2LeftArrow2Trans);
        tutorialTransDict_.Add(lanternCombo2WindowBtnTrans.name, lanternCombo2WindowBtnTrans);
        // Combo 3 and combo 4 reuse the combo 2 left arrows and window anchor and add the shared
        // right-arrow anchors, so those tutorials appear at the same spots as combo 2.
        tutorialTransDict_.Add("LanternCombo3LeftArrow1Trans", lanternCombo2LeftArrow1Trans);
        tutorialTransDict_.Add("LanternCombo3LeftArrow2Trans", lanternCombo2LeftArrow2Trans);
        tutorialTransDict_.Add("LanternCombo3RightArrow2Trans", lanternComboRightArrow2Trans);
        tutorialTransDict_.Add("LanternCombo3WindowBtnTrans", lanternCombo2WindowBtnTrans);
        tutorialTransDict_.Add("LanternCombo4LeftArrow1Trans", lanternCombo2LeftArrow1Trans);
        tutorialTransDict_.Add("LanternCombo4LeftArrow2Trans", lanternCombo2LeftArrow2Trans);
        tutorialTransDict_.Add("LanternCombo4RightArrow1Trans", lanternComboRightArrow1Trans);
        tutorialTransDict_.Add("LanternCombo4RightArrow2Trans", lanternComboRightArrow2Trans);
        tutorialTransDict_.Add("LanternCombo4WindowBtnTrans", lanternCombo2WindowBtnTrans);
        // Each item tutorial pairs its own down-arrow anchor with the metal bubble window anchor,
        // so all four item windows open where the metal bubble window does.
        tutorialTransDict_.Add("FiveMoreBubbleDownArrowTrans", fiveMoreBubbleDownArrowTrans);
        tutorialTransDict_.Add("FiveMoreBubbleWindowSpriteTrans", metalBubbleWindowSpriteTrans);
        tutorialTransDict_.Add("AimerDownArrowTrans", aimerDownArrowTrans);
        tutorialTransDict_.Add("AimerWindowSpriteTrans", metalBubbleWindowSpriteTrans);
        tutorialTransDict_.Add("RainbowBubbleDownArrowTrans", rainbowBubbleDownArrowTrans);
        tutorialTransDict_.Add("RainbowBubbleWindowSpriteTrans", metalBubbleWindowSpriteTrans);
        tutorialTransDict_.Add("GuanyinStoneDownArrowTrans", guanyinStoneDownArrowTrans);
        tutorialTransDict_.Add("GuanyinStoneWindowSpriteTrans", metalBubbleWindowSpriteTrans);
        tutorialTransDict_.Add(metalBubbleWindowSpriteTrans.name, metalBubbleWindowSpriteTrans);
        tutorialTransDict_.Add(frozenBubbleWindowSpriteTrans.name, frozenBubbleWindowSpriteTrans);
        tutorialTransDict_.Add(spikeBubbleWindowSpriteTrans.name, spikeBubbleWindowSpriteTrans);
        tutorialTransDict_.Add(morphBubbleWindowSpriteTrans.name, morphBubbleWindowSpriteTrans);
        tutorialTransDict_.Add(minusBubbleWindowSpriteTrans.name, minusBubbleWindowSpriteTrans);
        tutorialTransDict_.Add(plusBubbleWindowSpriteTrans.name, plusBubbleWindowSpriteTrans);
        tutorialTransDict_.Add(deathBubbleWindowSpriteTrans.name, deathBubbleWindowSpriteTrans);
	}

    public Transform GetTutorialTransByName(string name)
    {
        Transform trans = null;
        // A missing name is logged and null is returned. TutorialManager skips null anchors, so a
        // misspelled JSON name just drops that unit and logs the name.
        if (!tutorialTransDict_.TryGetValue(name, out trans))
        {
            Debug.LogError("Cannot find tutorial transform named " + name);
        }
        return trans;
    }

    public Sprite GetSpriteByTutorialType(TutorialType type)
    {
        Sprite sprite = null;
        // Types outside these eleven return null, and TutorialManager then leaves the window's
        // current sprite unchanged.
        switch (type)
        {
            case TutorialType.FiveMoreBubble:
                sprite = fiveMoreBubbleSprite;
                break;
            case TutorialType.Aimer:
                sprite = aimerSprite;
                break;
            case TutorialType.RainbowBubble:
                sprite = rainbowSprite;
                break;
            case TutorialType.GuanyinStone:
                sprite = guanyinStoneSprite;
                break;
            case TutorialType.MetalBubble:
                sprite = metalSprite;
                break;
            case TutorialType.FrozenBubble:
                sprite = frozenSprite;
                break;
            case TutorialType.SpikeBubble:
                sprite = spikeSprite;
                break;
            case TutorialType.MorphBubble:
                sprite = morphSprite;
                break;
            case TutorialType.MinusBubble:
                sprite = minusSprite;
                break;
            case TutorialType.PlusBubble:
                sprite = plusSprite;
                break;
            case TutorialType.DeathBubble:
                sprite = deathSprite;
                break;
            default:
                break;
        }
        return sprite;
    }
}
