/*
 * Draws one level button from its LevelInfo and can attach a pulsing highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelButtonController : MonoBehaviour {
	public Text levelLabel;
	public GameObject[] starGoArr;

	public void SetLevelInfo(LevelInfo info) {
		if (info.IsUnlocked())
        {
			// Levels are numbered ten per big level: big 3, small 4 shows 24.
			levelLabel.text = ((info.bigLevelId - 1) * 10 + info.smallLevelId).ToString();
			
			for(int i = 0; i < starGoArr.Length; i++)
			{
				// The first scoreStar star objects are shown, so 2 stars out of 3 lights the first
				// two.
				if (i < info.scoreStar)
				{
					starGoArr[i].SetActive(true);
				}
				else
				{
					starGoArr[i].SetActive(false);
				}
			}
		}
		else
		{
			levelLabel.text = null;
			
			for(int i = 0; i < starGoArr.Length; i++)
			{
				starGoArr[i].SetActive(false);
			}
		}
	}

    // 高亮
    public void SetHighLight()
    {
        var levelHighlightPref = Resources.Load<GameObject>("Prefabs/UI/LevelHighlight");
        if (levelHighlightPref != null)
        {
            var levelHighlightPrefInstaneGo = GameObject.Instantiate(levelHighlightPref) as GameObject;
            var instaneTrans = levelHighlightPrefInstaneGo.transform;

            // Each call adds another highlight instance, which scales to 2x over 1 s and restarts
            // forever.
            instaneTrans.SetParent(transform, false);
            instaneTrans.DOScale(new Vector3(2.0f, 2.0f, 1.0f), 1.0f).SetEase(Ease.InCirc).SetLoops(-1);
        }
    }
}
