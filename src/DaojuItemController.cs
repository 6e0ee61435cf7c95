/*
 * Drives one item button in the game UI. Start looks up the Plus, DisableMask and CountLabel
 * children, fetches the player's record for the inspector-set item type, and refreshes the
 * display. A click spends one item and applies its effect through DaojuFunction. If the item can't
 * be used, the click opens the purchase panel instead.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Daoju item controller.
/// </summary>
public class DaojuItemController : MonoBehaviour {
	
	public ItemType type;
	
	private Button daojuButton_;
	private GameObject disableMaskGo_;
	private GameObject plusMaskGo_;
	private Text countLabel_;
	
	private DaojuItem daojuItem_;
	
	void Start () {
	
		daojuButton_ = GetComponent<Button>();
		daojuButton_.onClick.AddListener(OnDaojuItemClick);
		
		Transform selfTrans = transform;
		
		Transform plusTrans = selfTrans.Find("Plus");
		plusMaskGo_ = plusTrans.gameObject;
		
		Transform disableMaskTrans = selfTrans.Find("DisableMask");
		disableMaskGo_ = disableMaskTrans.gameObject;
		
		Transform countLabelTrans = selfTrans.Find("CountLabel");
		countLabel_ = countLabelTrans.GetComponent<Text>();
		
		daojuItem_ = Singleton<PlayerDataManager>.Instance().GetDaojuItemByType(type);
		
		UpdateDaojuItemInfo();
	}
	
	/// <summary>
	/// Shows one of three states. Locked means button off and disable mask shown. Unlocked with
	/// stock means count shown. Unlocked and empty means plus shown. Without a record, nothing
	/// changes.
	/// </summary>
	public void UpdateDaojuItemInfo()
	{
		if (daojuItem_ == null)
		{
			return;
		}
		
		if (daojuItem_.isUnlocked)
		{
			daojuButton_.enabled = true;
			disableMaskGo_.SetActive(false);
			
			if (daojuItem_.count > 0)
			{
				plusMaskGo_.SetActive(false);
				
				countLabel_.gameObject.SetActive(true);
				countLabel_.text = daojuItem_.count.ToString();
			}
			else
			{
				plusMaskGo_.SetActive(true);
				
				countLabel_.gameObject.SetActive(false);
			}
		}
		else
		{
			daojuButton_.enabled = false;
			
			disableMaskGo_.SetActive(true);
			plusMaskGo_.SetActive(false);
			countLabel_.gameObject.SetActive(false);
		}
	}
	
	private void OnDaojuItemClick()
	{
		// Clicks are ignored unless the grid is Ready.
		if (Singleton<GridManager>.Instance().state != GridState.Ready)
		{
			return;
		}
		
		// Any item click clears all four item tutorials, whichever item was pressed.
		Singleton<TutorialManager>.Instance().ClearTutorial(TutorialType.FiveMoreBubble);
		Singleton<TutorialManager>.Instance().ClearTutorial(TutorialType.Aimer);
		Singleton<TutorialManager>.Instance().ClearTutorial(TutorialType.RainbowBubble);
		Singleton<TutorialManager>.Instance().ClearTutorial(TutorialType.GuanyinStone);
		
		// When UseItem fails for one unit, the purchase panel opens for this item instead.
		if (Singleton<PlayerDataManager>.Instance().UseItem(type, 1))
		{
			switch (type)
			{
			case ItemType.AddFiveBubble:
				DaojuFunction.UseAddFiveBubble();
				break;
			case ItemType.SuperAimer:
				DaojuFunction.UseSuperAimer();
				break;
			case ItemType.RainbowBubble:
				DaojuFunction.UseRainbowBubble();
				break;
			case ItemType.GuanyinStone:
				DaojuFunction.UseGuanyinStone();
				break;
			default:
				break;
			}
			
			// The display is refreshed before the aimer override below, so the override is what
			// stays on screen.
			UpdateDaojuItemInfo();
			
			// 超级瞄准器比较特殊
			if (type == ItemType.SuperAimer)
			{
				// After one use the aimer button stays disabled for the rest of this scene, with
				// the plus mask shown.
				daojuButton_.enabled = false;
				plusMaskGo_.SetActive(true);
			}
		}
		else
		{

            Singleton<InGamePurchaseManager>.Instance().OpenInGamePurchasePanel(daojuItem_);
		}
	}
}
