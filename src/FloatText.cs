/*
 * Pooled floating score text. Awake caches the transform and every child Text, including inactive
 * ones, and DespawnSelf hands the object back to the ScoreTextPool spawn pool.
 */
#region

using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class FloatText : MonoBehaviour {
  public bool needTweenScale;

  private Text[] textArr_;
  private Transform selfTrans_;

  #region Unity callback

  private void Awake() {
    selfTrans_ = transform;

    // 获取Root下的文本组件
    textArr_ = selfTrans_.GetComponentsInChildren<Text>(true);

    // 初始化缩放动画
    DOTween
      .Sequence();
  }

  #endregion

  #region Event handler.

  // 回收自身到对象池.
  private void DespawnSelf() {
    // Checking IsSpawned first means that a repeated call, or an instance the pool did not create,
    // does nothing instead of despawning twice.
    if (selfTrans_ != null &&
        PoolManager.Pools["ScoreTextPool"].IsSpawned(selfTrans_)) {
      PoolManager.Pools["ScoreTextPool"].Despawn(selfTrans_);
    }
  }

  #endregion
}
