/*
 * Keeps the running score and target readout for a level. Each shot starts with StartCountScore,
 * then SettlePopScore and SettleDropScore are called per bubble to schedule base-score popups and
 * record positions. ComputePopAddition and ComputeDropAddition then turn those recorded positions
 * into bonus and combo popups. Every popup is spawned from ScoreTextPool after ScoreDelayTime, and
 * points are only added when the popup appears, through the score setter, which also redraws the
 * label and ScoreProgressBar.
 */
#region

using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using UI = UnityEngine.UI;

#endregion

public class ScoreManager : Singleton<ScoreManager> {
  #region Instance references

  // 分数
  public UI.Text scoreLabel;
  // 目标物
  public UI.Text targetLabel;
  // 目标物位置
  public Transform targetTrans;
  // 分数进度条
  public ScoreProgressBar scoreProgressBar;

  #endregion

  #region Public field.
   
  private GridManager gridManager_;
  private LevelDataManager levelDataManager_;
  private SpawnPool scoreTextPool_;

  /// <summary>
  /// Backing value for score. Assigning through the score property instead also redraws the label
  /// and the progress bar.
  /// </summary>
  private int score_;
  // 本次操作消除的气泡的位置.
  private List<Vector3> popPosList_;
  // 本次操作坠落的气泡的位置.
  private List<Vector3> dropPosList_;

  // 这个连击机制是砸一个就是Combo,砸1个不算奖励.
  // 砸两个以上才算是有奖励.
  public static float ScoreDelayTime = 0.6f;
  public static string ScoreFormat = "{0:0,0}";
  public static string TargetFormat = "{0}/{1}";
  public static string ComboFormat = "Combo {0}";

  // The initial score is zero
  public int score {
    get { return score_; }
    set {
      score_ = value;
      UpdateScore();
    }
  }

  /// <summary>
  /// Values below 10 skip ScoreFormat because the "0,0" pattern pads to two digits, so 5 would read
  /// "05". A score of 12345 becomes "12,345" with the current culture's group separator.
  /// </summary>
  public string scoreStr {
    get {
      if (score < 10) {
        return score.ToString();
      } else {
        return string.Format(ScoreFormat, score);
      }
    }
  }

  public bool isNewHighScore { get; set; }

  // 算星星数目时为防止突变，在过关条件及过关后应该缓慢增加
  public int star {
    // Scores below star1 still report one star. With star2 2000 and star3 3000, a score of 2500
    // gives 2.
    get {
      if (score >= levelDataManager_.levelData.star3) {
        return 3;
      }
      if (score >= levelDataManager_.levelData.star2) {
        return 2;
      }
      return 1;
    }
  }

  /// <summary>
  /// 连击 = 此1到n次操作引发的消除次数,在getScore Phrase 计算
  /// </summary>
  public int combo { get; set; }

  #endregion

  #region Unity callback

  /// <summary>
  /// Runs as a coroutine. References and counters are set at once, but the star thresholds and the
  /// position lists only after LevelDataManager reports ready. StartCountScore and the Add and
  /// Settle methods must therefore not run before then.
  /// </summary>
  private IEnumerator Start() {
    gridManager_ = Singleton<GridManager>.Instance();
    levelDataManager_ = Singleton<LevelDataManager>.Instance();

    scoreTextPool_ = PoolManager.Pools["ScoreTextPool"];

    // Writing the field directly skips the label and progress-bar refresh that the property setter
    // would trigger; Init performs that refresh.
    score_ = 0;
    combo = 0;
    isNewHighScore = false;

    while (!levelDataManager_.IsReady) {
      yield return null;
    }

    scoreProgressBar.star1Score = levelDataManager_.levelData.star1;
    scoreProgressBar.star2Score = levelDataManager_.levelData.star2;
    scoreProgressBar.star3Score = levelDataManager_.levelData.star3;

    popPosList_ = new List<Vector3>();
    dropPosList_ = new List<Vector3>();
  }

  #endregion

  #region Private method

  private void UpdateScore() {
    scoreLabel.text = scoreStr;
    scoreProgressBar.UpdateScore(score);
  }

  private void UpdateTarget() {
    targetLabel.text = string.Format(TargetFormat, gridManager_.curTargetCount, gridManager_.maxTargetCount);
  }

  /// <summary>
  /// Spawns the pooled "BaseScore" popup at the bubble position and then adds its points, so the
  /// total only grows once the popup is shown.
  /// </summary>
  private void SpawnBaseScoreText(Vector3 worldPos, int score) {
    var scoreTextTrans = scoreTextPool_.Spawn("BaseScore");
    scoreTextTrans.position = worldPos;

    var sc = scoreTextTrans.GetComponent<BaseScoreText>();
    sc.SetScore(score);

    // Update score
    this.score += score;
  }

  /// <summary>
  /// Delay wrapper that waits in scaled time before spawning. The reward and combo Corountine
  /// methods below follow the same pattern.
  /// </summary>
  private IEnumerator SpawnBaseScoreTextCorountine(Vector3 pos, int score, float delay) {
    yield return new WaitForSeconds(delay);
    SpawnBaseScoreText(pos, score);
  }

  private void SpawnRewardScoreText(Vector3 worldPos, string praiseStr, int score) {
    var scoreTextTrans = scoreTextPool_.Spawn("RewardScore");
    scoreTextTrans.position = worldPos;

    var sc = scoreTextTrans.GetComponent<RewardScoreText>();
    sc.SetScore(praiseStr, score);

    // Update score
    this.score += score;
  }

  private IEnumerator SpawnRewardScoreTextCorountine(
    Vector3 pos, string praiseStr, int score, float delay) {
    yield return new WaitForSeconds(delay);
    SpawnRewardScoreText(pos, praiseStr, score);
  }

  /// <summary>
  /// The label goes through ComboFormat, so combo 3 shows "Combo 3".
  /// </summary>
  private void SpawnComboScoreText(Vector3 worldPos, int comboCount, int score) {
    var scoreTextTrans = scoreTextPool_.Spawn("ComboScore");
    scoreTextTrans.position = worldPos;

    var sc = scoreTextTrans.GetComponent<ComboScoreText>();
    sc.SetScore(string.Format(ComboFormat, comboCount), score);

    // Update score
    this.score += score;
  }

  private IEnumerator SpawnComboScoreTextCorountine(
    Vector3 pos, int combCount, int score, float delay) {
    yield return new WaitForSeconds(delay);
    SpawnComboScoreText(pos, combCount, score);
  }

  #endregion

  #region Public method

  /// <summary>
  /// Redraws the score label and sets the target label from GridManager's current and max target
  /// counts.
  /// </summary>
  public void Init() {
    UpdateScore();
    UpdateTarget();
  }

  /// <summary>
  /// The flying copy takes targetTrans's z so it travels in that plane. It flies there in 1 s and
  /// waits 1.2 s; then the label updates, the tutorial check runs and the copy is despawned, about
  /// 2.2 s after the call.
  /// </summary>
  public void GetTarget(Vector3 targetPos) {
    var flyTargetTrans = PoolManager.Pools["FlyTargetPool"].Spawn("FlyTarget");
    targetPos.z = targetTrans.position.z;
    flyTargetTrans.position = targetPos;

    var seq = DOTween.Sequence();
    seq.Append(flyTargetTrans.DOMove(targetTrans.position, 1f));
    seq.AppendInterval(1.2f);
    seq.AppendCallback(
      () => {
        UpdateTarget();
          PerformHowToWinTutorial();
        PoolManager.Pools[
          "FlyTargetPool"].
          Despawn(flyTargetTrans);
      });
  }

  private void PerformHowToWinTutorial()
  {
      // Fires only on level 1-1 when curTargetCount, read at the moment the fly-in callback runs,
      // is exactly 1.
      if (GlobalRef.BigLevelToLoad == 1 &&
          GlobalRef.SmallLevelToLoad == 1 &&
          gridManager_.curTargetCount == 1)
      {
          TutorialManager.Instance().PerformTutorial(TutorialType.HowToWin);
      }
  }

  // Other class invoke.
  public void StartCountScore() {
    // Must run at the start of each shot; otherwise positions from earlier shots would be counted
    // again in the next bonus.
    popPosList_.Clear();
    dropPosList_.Clear();
  }

  public void AddPopPos(Vector3 popPos) {
    popPosList_.Add(popPos);
  }

  public void AddDropPos(Vector3 dropPos) {
    dropPosList_.Add(dropPos);
  }

  public void ComputePopAddition() {
    // A shot that popped nothing breaks the chain: combo returns to 0 and no bonus or combo popup
    // is shown.
    if (popPosList_.Count == 0) {
      combo = 0;
      return;
    }
    // Compute the (x, (minY - 80), 0);
    var centroidPos = new Vector3(0, float.MaxValue, 0);
    // x becomes the mean of all pop x values and y the lowest y minus 80. For example, pops at (0,
    // 10) and (100, -20) place the popup at (50, -100).
    for (var i = 0; i < popPosList_.Count; ++i) {
      var pos = popPosList_[i];
      centroidPos.x += pos.x;
      if (pos.y < centroidPos.y) {
        centroidPos.y = pos.y;
      }
    }
    centroidPos.x /= popPosList_.Count;
    centroidPos.y -= 80;

    // Even a single pop gets a reward popup, with a bonus drawn from 0..50 and a praise string
    // from band 1.
    var score = ScoreConfig.GetPopRewardScore(popPosList_.Count);
    StartCoroutine(
      SpawnRewardScoreTextCorountine(
        centroidPos, ScoreConfig.GetPraiseStr(popPosList_.Count), score, ScoreDelayTime));

    // Show the combo text.
    var comboScore = ScoreConfig.GetComboScore(combo);
    // combo still holds its value from before this shot, so the first popping shot (combo 0) earns
    // no combo bonus and the second draws from 0..50. A draw of 0 also hides the combo text, which
    // otherwise sits 100 units below the reward popup.
    if (comboScore > 0) {
      StartCoroutine(
        SpawnComboScoreTextCorountine(
          new Vector3(centroidPos.x, centroidPos.y - 100, centroidPos.z), combo, comboScore,
          ScoreDelayTime));
    }

    // next, combo++
    combo++;
  }

  /// <summary>
  /// Places the popup like the pop case but 50 units below the lowest drop; combo is neither read
  /// nor changed here.
  /// </summary>
  public void ComputeDropAddition() {
    // the reward blow is for drop bubbles;
    if (dropPosList_.Count == 0) {
      return;
    }
    var centroidPos = new Vector3(0, float.MaxValue, 0);
    for (var i = 0; i < dropPosList_.Count; ++i) {
      var pos = dropPosList_[i];
      centroidPos.x += pos.x;
      if (pos.y < centroidPos.y) {
        centroidPos.y = pos.y;
      }
    }
    centroidPos.x /= dropPosList_.Count;
    centroidPos.y -= 50;

    var score = ScoreConfig.GetDropRewardScore(dropPosList_.Count);
    StartCoroutine(
      SpawnRewardScoreTextCorountine(
        centroidPos, ScoreConfig.GetPraiseStr(dropPosList_.Count), score, ScoreDelayTime));
  }

  /// <summary>
  /// Schedules the base points for one popped bubble and records its position for
  /// ComputePopAddition. The drop and remaining-bubble variants work the same way, except that the
  /// remaining-bubble one records no position.
  /// </summary>
  public void SettlePopScore(Vector3 worldPos, ScoreUnitType type) {
    StartCoroutine(
      SpawnBaseScoreTextCorountine(
        worldPos, ScoreConfig.GetPopScore(type), ScoreDelayTime));
    AddPopPos(worldPos);
  }

  public void SettleDropScore(Vector3 worldPos, ScoreUnitType type) {
    StartCoroutine(
      SpawnBaseScoreTextCorountine(
        worldPos, ScoreConfig.GetDropScore(type), ScoreDelayTime));
    AddDropPos(worldPos);
  }

  public void SettleRemainbubbleScore(Vector3 worldPos) {
    StartCoroutine(
      SpawnBaseScoreTextCorountine(
        worldPos, ScoreConfig.RemainBubbleScore, ScoreDelayTime));
  }

  #endregion
}
