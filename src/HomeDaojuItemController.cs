/*
 * Keeps one item icon in sync with the player's item of the chosen type and buys one more on
 * click. Start looks up four child objects by name and the matching item, and UpdateDaojuItemInfo
 * redraws the icon from that item. A successful purchase refreshes the coin count and then this
 * icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeDaojuItemController : MonoBehaviour
{
	public ItemType type;

	private Button daojuButton_;
	private GameObject disableMaskGo_;
	private GameObject plusMaskGo_;
	private Text countLabel_;
	private Text unlockLabel_;

	private DaojuItem daojuItem_;


	// Use this for initialization
	void Start ()
	{
		daojuButton_ = GetComponent<Button>();
		daojuButton_.onClick.AddListener(OnDaojuItemClick);

		var trans = transform;
		// Plus, DisableMask, CountLabel and UnlockLabel must each exist as a direct child, or Find
		// returns null and this line throws.
		plusMaskGo_ = trans.Find("Plus").gameObject;
		disableMaskGo_ = trans.Find("DisableMask").gameObject;
		countLabel_ = trans.Find("CountLabel").GetComponent<Text>();
		unlockLabel_ = trans.Find("UnlockLabel").GetComponent<Text>();

		daojuItem_ = Singleton<PlayerDataManager>.Instance().GetDaojuItemByType(type);

		UpdateDaojuItemInfo();
	}

	public void UpdateDaojuItemInfo() {
		// Nothing is drawn if no item of this type exists.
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
				countLabel_.gameObject.SetActive(true);
				countLabel_.text = daojuItem_.count.ToString();
			}
			else
			{
				countLabel_.gameObject.SetActive(false);
			}
			plusMaskGo_.SetActive(true);
			unlockLabel_.gameObject.SetActive(false);
		}
		else
		{
			// Disabling the Button component stops clicks on a locked item, and the label names
			// the level that unlocks it.
			daojuButton_.enabled = false;
			disableMaskGo_.SetActive(true);
			plusMaskGo_.SetActive(false);
			if (daojuItem_.count > 0)
			{
				countLabel_.gameObject.SetActive(true);
				countLabel_.text = daojuItem_.count.ToString();
			}
			else
			{
				countLabel_.gameObject.SetActive(false);
			}
			unlockLabel_.gameObject.SetActive(true);
			unlockLabel_.text = string.Format(GlobalRef.stringFormatResource.playLevelUnlockStr, daojuItem_.unlockLevel);
		}
	}

	private void OnDaojuItemClick() {
		MasterAudio.PlaySoundAndForget("ClickItem");
		bool suc = Singleton<PlayerDataManager>.Instance().BuyDaoju(daojuItem_.type);

		if (suc)
		{
			Singleton<HomeUIManager>.Instance().UpdateCoinCount();

			UpdateDaojuItemInfo();

			Singleton<AlertManager>.Instance().AlertText(null);
		}
		else
		{
			Singleton<AlertManager>.Instance().OpenInsufficientCoinWindow();
		}
	}
}
