/*
 * Runs the bubble launcher. Two slots hold a firing bubble and a waiting bubble. Pointer input
 * becomes an aim angle, an aim line and a shooter pose, and a release plays the shot animation.
 * The launch itself happens in ShotBubble, which ShoterController calls back through onShotBubble:
 * it hands the bubble, its charged skill effects, any rainbow state and any multi-line clones to
 * GridManager, spends one bubble, and waits for the grid to be Ready before moving the waiting
 * bubble up. Start must run before Init: Start caches the manager singletons and subscribes to
 * input with input disabled, and Init loads the count, fills both slots and enables input.
 * DrainLantern, UseRainBubble and UseGuanyinStone charge the next shot between throws, and
 * StartWinFireWork spends leftover bubbles as fireworks.
 */
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class OpManager : Singleton <OpManager>
{
	/// <summary>
	/// Parent for every shot bubble and clone created here; skill overlays are reparented under it
	/// too.
	/// </summary>
	public Transform shotRoot;
	/// <summary>
	/// Position of the slot that fires: aim angles, skill overlays, clones and the rainbow marker
	/// are all placed from it.
	/// </summary>
	public Transform firstShotPos;
	public Transform secondShotPos;
	public GameObject boxBackGo;
	public GameObject boxForwardGo;	
	public GameObject remainingBubbleBgGo;
	public GameObject swapIndicatorGo;
	public Text      remainingCountLabel;
	/// <summary>
	/// Each axis of a slot-to-slot move gets its own curve, so the path between slots can arc
	/// instead of running straight.
	/// </summary>
	public AnimationCurve swapBubbleCurveX;
	public AnimationCurve swapBubbleCurveY;
	
	private LevelData		levelData_;
	
	/// <summary>
	/// Bubbles left for the level, including those sitting in the two slots; the on-screen label
	/// only changes through UpdateRemainingCount.
	/// </summary>
	private int 			remainingBubbleCount_;
	/// <summary>
	/// The bubble in the firing slot; it is null between a shot and the next refill, and
	/// CheckCanInput uses that to block aiming.
	/// </summary>
	private Bubble			firstShotBubble_;
	/// <summary>
	/// The waiting bubble; it becomes null once too few bubbles remain for SpawnNextBubble to
	/// create one.
	/// </summary>
	private Bubble			secondShotBubble_;
	/// <summary>
	/// True until the first SpawnShotBubbles call, which fills both slots using the level's forced
	/// first and second types.
	/// </summary>
	private bool			isFirstSpawnShotBubble_;
	
	private GameManager		gameManager_;
	private GridManager		gridMananger_;
	private LevelDataManager	levelDataManager_;
	private InputController	inputController_;
	private LanternManager  lanternManager_;
	
	/// <summary>
	/// Set while a slot-to-slot tween runs; it blocks input and further swaps until the tween's
	/// completion callback clears it.
	/// </summary>
	private bool			isSwapping_;
	/// <summary>
	/// Skills charged for the next shot, paired by index with bubbleEffectTransList_. Every add
	/// puts one skill and its overlay at the same index, and ClearLastShot empties both.
	/// </summary>
	private List<SkillType>	skillTypeList_;
	private List<Transform>	bubbleEffectTransList_;
	/// <summary>
	/// Marker spawned by UseRainBubble; while it is non-null, the next shot becomes a rainbow
	/// bubble.
	/// </summary>
	private Transform		rainbowTrans_;
	/// <summary>
	/// Whether the charged skills include a multi-line one; it is recomputed from skillTypeList_
	/// after skill adds and reset after each shot.
	/// </summary>
	private bool			isMultiLine_;
	/// <summary>
	/// Latest aim angle in radians from CalculateAngle; ShotBubble fires along it, and the pose
	/// choice reads it.
	/// </summary>
	private float 			middleAngle_;
	private bool 			isFireworkDone_;
	
	private AimerManager 	aimerManager_;
	private ShoterController shoterController_;
	public int remainingBubbleCount
	{
		get {
			return remainingBubbleCount_;
		}
	}
	
	public bool isFireworkDone
	{
		get {
			return isFireworkDone_;
		}
	}
	
	/// <summary>
	/// Relies on Start having cached the managers used here. ShotBubble is registered as the
	/// shooter's callback, so a bubble leaves when ShoterController invokes onShotBubble, not on
	/// touch release. Input is enabled only after the slots and per-shot state are set up.
	/// </summary>
	public void Init()
	{
		levelData_ = levelDataManager_.levelData;
		remainingBubbleCount_ = levelData_.remainingBubble;
		
		aimerManager_ = AimerManager.Instance();
		shoterController_ = ShoterController.Instance();
		shoterController_.onShotBubble = ShotBubble;
		isFirstSpawnShotBubble_ = true;
		SpawnShotBubbles();
		
		SetShotStaffActive(true);
		UpdateRemainingCount();
		
		lanternManager_.ShowLantern();
		
		isSwapping_ = false;
		skillTypeList_ = new List<SkillType>();
		bubbleEffectTransList_ = new List<Transform>();
		rainbowTrans_ = null;
		isMultiLine_ = false;
		
		inputController_.inputEnable = true;
	}
	
	/// <summary>
	/// Shows or hides the launcher's fixed parts and both slot bubbles; a slot that is empty is
	/// skipped.
	/// </summary>
	public void SetShotStaffActive(bool active)
	{
		boxBackGo.SetActive (active);
		boxForwardGo.SetActive (active);
		remainingBubbleBgGo.SetActive(active);
		swapIndicatorGo.SetActive(active);
		
		if (firstShotBubble_ != null) {
			firstShotBubble_.gameObject.SetActive(active);
		}
		
		if (secondShotBubble_ != null) {
			secondShotBubble_.gameObject.SetActive(active);
		}
	}
	
	public void SetFirstShotBubbleActive(bool active)
	{
		if (firstShotBubble_ != null) {
			firstShotBubble_.gameObject.SetActive(active);
		}
	}
	
	/// <summary>
	/// This is the only place the label is written, so methods that change the count call it when
	/// the display must follow.
	/// </summary>
	public void UpdateRemainingCount()
	{
		remainingCountLabel.text = this.remainingBubbleCount_.ToString();
	}
	
	// -1 normal 1 first 2 second
	private Bubble SpawnNextBubble(int firstAndSecond = -1)
	{		
		// A bubble is created only while more than one remains, because the count has already
		// dropped for the shot when the refill runs. Trace from 3: a shot leaves 2 and a new
		// waiting bubble is made; the next shot leaves 1, none is made, and one bubble shows for
		// one remaining. A forced level type applies only to its matching initial slot and only
		// when it isn't BUBBLE_UNKNOWN; otherwise the colour is random.
		if (remainingBubbleCount_ > 1)
		{
			BubbleTypeEnum type;
			if (firstAndSecond == 1 && levelData_.forcedFirstBubble != BubbleTypeEnum.BUBBLE_UNKNOWN)
			{
				type = levelData_.forcedFirstBubble;
			}
			else if (firstAndSecond == 2 && levelData_.forcedSecondBubble != BubbleTypeEnum.BUBBLE_UNKNOWN)
			{
				type = levelData_.forcedSecondBubble;
			}
			else
			{
				type = levelDataManager_.GetShotRandomBubbleColor();
			}
			return BubbleFactory.Instance().CreateBubble(shotRoot, type);
		}
		
		return null;
	}
	
	/// <summary>
	/// Rerolls a slot bubble whose type no longer appears among the grid's remaining colours, and
	/// rebuilds its look through SetupBubble.
	/// </summary>
	private void MatchShotBubbleInRemainingColors()
	{
		List<BubbleTypeEnum> remainingBubbleColors = gridMananger_.remainingBubbleColors;
		
		if (firstShotBubble_ != null && !remainingBubbleColors.Contains(firstShotBubble_.type))
		{
			firstShotBubble_.type = levelDataManager_.GetShotRandomBubbleColor();
			BubbleFactory.Instance().SetupBubble(firstShotBubble_);
		}
		
		if (secondShotBubble_ != null && !remainingBubbleColors.Contains(secondShotBubble_.type))
		{
			secondShotBubble_.type = levelDataManager_.GetShotRandomBubbleColor();
			BubbleFactory.Instance().SetupBubble(secondShotBubble_);
		}
	}
	
	private void SpawnShotBubbles()
	{		
		if (isFirstSpawnShotBubble_)
		{
			firstShotBubble_ = SpawnNextBubble(1);
			firstShotBubble_.selfTrans.position = new Vector3(firstShotPos.position.x, firstShotPos.position.y);
			
			secondShotBubble_ = SpawnNextBubble(2);
			secondShotBubble_.selfTrans.position = new Vector3(secondShotPos.position.x, secondShotPos.position.y);
            
			isFirstSpawnShotBubble_ = false;
		}
		else
		{	
			if (secondShotBubble_ != null) // we have a second shot bubble, swap them
			{
				// The firing slot takes over the waiting bubble at once, while it is still moving.
				// isSwapping_ keeps input off until it arrives, and only then does the callback
				// spawn a new waiting bubble.
				firstShotBubble_ = secondShotBubble_;
				Transform	secondShotBubbleTrans = secondShotBubble_.selfTrans;
				isSwapping_ = true;
				
				secondShotBubbleTrans.DOMoveX(firstShotPos.position.x, 0.3f).SetEase(swapBubbleCurveY);
				secondShotBubbleTrans.DOMoveY(firstShotPos.position.y, 0.3f).SetEase(swapBubbleCurveX).OnComplete(()=>
				{
					isSwapping_ = false;
					secondShotBubble_ = SpawnNextBubble(-1);
					if (secondShotBubble_ != null) {
						secondShotBubble_.selfTrans.position = new Vector3(secondShotPos.position.x, secondShotPos.position.y);
					}
				});
			}
			else if (firstShotBubble_ == null && secondShotBubble_ == null)
			{
				// Both slots are empty, so both are refilled in place without a tween. If the
				// first spawn succeeds the count is above one, so the second spawn succeeds too.
				firstShotBubble_ = SpawnNextBubble(-1);
				
				if (firstShotBubble_ != null)
				{
					firstShotBubble_.selfTrans.position = new Vector3(firstShotPos.position.x, firstShotPos.position.y);
					
					secondShotBubble_ = SpawnNextBubble(-1);
					secondShotBubble_.selfTrans.position = new Vector3(secondShotPos.position.x, secondShotPos.position.y);
				}
			}
			
			// In the swap branch, both slot fields still reference the same moving bubble at this
			// point; the new waiting bubble is created later, in the tween callback.
			MatchShotBubbleInRemainingColors();
		}
	}
	
	/// <summary>
	/// Polls once per frame until the grid reports Ready, then refills the slots.
	/// </summary>
	private System.Collections.IEnumerator WaitToSpawnShotBubble()
	{		
		while (gridMananger_.state != GridState.Ready) {
			yield return null;
		}
		
		SpawnShotBubbles();
	}
	
	/// <summary>
	/// Turns every remaining bubble into a firework at the waiting slot, counting the label down
	/// with a random 0 to 0.3 s gap, then waits one second before raising isFireworkDone_. With 4
	/// left it launches 4 fireworks, and the label ends at 0. The waiting bubble goes back to
	/// BubblePool first because the fireworks appear at its slot.
	/// </summary>
	private System.Collections.IEnumerator PerformFirework()
	{		
		isFireworkDone_ = false;
		
		if (secondShotBubble_ != null) {					
			PoolManager.Pools["BubblePool"].Despawn(secondShotBubble_.selfTrans);
		}
			
		while(remainingBubbleCount_ > 0)
		{
			Bubble fireworkBubble = BubbleFactory.Instance().CreateFireworkBubble(secondShotPos);
			
			fireworkBubble.PerformFireWork();
			
			remainingBubbleCount_--;
			UpdateRemainingCount();
			
			yield return new WaitForSeconds(Random.Range(0, 0.3f));
		}
		
		yield return new WaitForSeconds(1);
		
		isFireworkDone_ = true;
	}
	
	/// <summary>
	/// Caches the singletons and subscribes to pointer events; input stays disabled and the
	/// launcher hidden until Init runs.
	/// </summary>
	private void Start()
	{
		gameManager_ = GameManager.Instance();
		gridMananger_ = GridManager.Instance();
		levelDataManager_ = LevelDataManager.Instance();		
		lanternManager_ = LanternManager.Instance();
		SetShotStaffActive(false);
		
		// Input
		inputController_ = InputController.Instance();
		inputController_.onPointerDown += OnTouchBegin;
		inputController_.onPointerMove += OnTouchMove;
		inputController_.onPointerUp += OnTouchEnd;
		inputController_.inputEnable = false;
	}
	
	/// <summary>
	/// Unsubscribes so the input singleton stops invoking handlers on a destroyed object.
	/// </summary>
	private void OnDestroy()
	{
		inputController_.onPointerDown -= OnTouchBegin;
		inputController_.onPointerMove -= OnTouchMove;
		inputController_.onPointerUp -= OnTouchEnd;
	}
	
	/// <summary>
	/// Aim direction from the firing slot to the touch point in world space, as Mathf.Atan2
	/// radians: 0 points right and π/2 straight up, so larger angles lean left.
	/// </summary>
	private float CalculateAngle(Vector2 eventPos)
	{		
		Vector2 pos = Camera.main.ScreenToWorldPoint(new Vector3(eventPos.x, eventPos.y, 0));
		
		return Mathf.Atan2(pos.y - firstShotPos.position.y, pos.x - firstShotPos.position.x);
	}
	
	/// <summary>
	/// Aiming and firing need a bubble in the firing slot, no swap or lantern in progress, Play
	/// status, a Ready grid and no shot under way; if any check fails, the event is ignored.
	/// </summary>
	private bool CheckCanInput()
	{
		if (firstShotBubble_ == null) {
			return false;
		}
		
		if (isSwapping_) {
			return false;
		}
		
		if(lanternManager_.isUsingLantern)
		{
			return false;
		}
		
		if (gameManager_.status != GameStatus.Play) {
			return false;
		}
		
		if (gridMananger_.state != GridState.Ready) {
			return false;
		}
		
		if (ShoterController.Instance().isInShotting) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Shows the aim line and idle pose for a shootable angle; an unshootable angle is ignored here
	/// without clearing an existing line.
	/// </summary>
	private void OnTouchBegin(PointerEventData eventData)
	{
		if (CheckCanInput())
		{
			middleAngle_ = CalculateAngle(eventData.position);
			if (!GameUtility.IsAngleCanShot(middleAngle_)) {
				return;
			}
				
			aimerManager_.DisplayAimerLine(middleAngle_, isMultiLine_, GetAimerColor());
			PlayIdleAnimation();
		}
	}
	
	/// <summary>
	/// Unlike touch begin, moving into an unshootable angle clears the aim line.
	/// </summary>
	private void OnTouchMove(PointerEventData eventData)
	{
		if (CheckCanInput())
		{
			middleAngle_ = CalculateAngle(eventData.position);
			if (!GameUtility.IsAngleCanShot(middleAngle_)) {
				aimerManager_.ClearAimerLine();
				return;
			}
				
			aimerManager_.DisplayAimerLine(middleAngle_, isMultiLine_, GetAimerColor());
			PlayIdleAnimation();
		}
	}
	
	/// <summary>
	/// Release only starts the shot animation, and the bubble leaves when the shooter calls
	/// ShotBubble back. The aim line is cleared even when input was rejected.
	/// </summary>
	private void OnTouchEnd(PointerEventData eventData)
	{
		if (CheckCanInput())
		{
			if (isSwapping_) {
				return;
			}
			
			middleAngle_ = CalculateAngle(eventData.position);
			if (!GameUtility.IsAngleCanShot(middleAngle_)) {
				return;
			}
			
			PlayShotAniation();
		}
		
		aimerManager_.ClearAimerLine();
	}
	
	/// <summary>
	/// Picks a pose from middleAngle_. Strictly between RightShotAngle and LeftShotAngle is middle;
	/// because angles grow counterclockwise, at or below the right bound leans right and at or
	/// above the left bound leans left.
	/// </summary>
	private void PlayIdleAnimation()
	{
		if (middleAngle_ > GlobalRef.RightShotAngle && middleAngle_ < GlobalRef.LeftShotAngle) {
			shoterController_.PlayAnimation(ShoterAnimationType.Idle_Middle);
		} else if (middleAngle_ <= GlobalRef.RightShotAngle) {
			shoterController_.PlayAnimation(ShoterAnimationType.Idle_Right);
		} else if (middleAngle_ >= GlobalRef.LeftShotAngle) {
			shoterController_.PlayAnimation(ShoterAnimationType.Idle_Left);
		}
	}
	
	/// <summary>
	/// Uses the same angle bands as PlayIdleAnimation, choosing the matching shot pose.
	/// </summary>
	private void PlayShotAniation()
	{
		if (middleAngle_ > GlobalRef.RightShotAngle && middleAngle_ < GlobalRef.LeftShotAngle) {
			shoterController_.PlayAnimation(ShoterAnimationType.Shot_Middle);
		} else if (middleAngle_ <= GlobalRef.RightShotAngle) {
			shoterController_.PlayAnimation(ShoterAnimationType.Shot_Right);
		} else if (middleAngle_ >= GlobalRef.LeftShotAngle) {
			shoterController_.PlayAnimation(ShoterAnimationType.Shot_Left);
		}
	}
	
	/// <summary>
	/// Applies the charged effects and any rainbow to the firing bubble, sends it and any clones to
	/// the grid, spends one bubble, queues the refill and resets per-shot state.
	/// </summary>
	private void ShotBubble()
	{
		if (firstShotBubble_ == null) {
			return;
		}
		
		TutorialManager.Instance().ClearTutorial(TutorialType.ShotBounce);
		
		MasterAudio.PlaySoundAndForget("BubbleShot");
		
		// add bubble effect
		for (int i = 0; i < skillTypeList_.Count; ++i)
		{
			// Index i pairs each charged skill with the overlay spawned for it, so the existing
			// overlays are passed to the firing bubble.
			BubbleTypeEnum type = SkillUtility.ConvertSkillTypeToBubbleType(skillTypeList_[i]);
			firstShotBubble_.AddBubbleEffect(type, bubbleEffectTransList_[i]);
		}
		
		if (rainbowTrans_ != null)
		{
			// The marker only sits at the slot: the bubble itself takes the rainbow sprite and
			// flag, and the marker returns to the pool.
			firstShotBubble_.sprite = BubbleFactory.Instance().GetSpriteByType(BubbleTypeEnum.BUBBLE_RAINBOW);
			firstShotBubble_.isRainbow = true;
			PoolManager.Pools["BubblePool"].Despawn(rainbowTrans_);
			rainbowTrans_ = null;
		}
		
		FlyBubble flyBubble = new FlyBubble(firstShotBubble_, middleAngle_);
		List<FlyBubble> flyBubbleList = new List<FlyBubble>();
		flyBubbleList.Add(flyBubble);
		
		// Adds a clone on each side angle and drops any side outside the shootable range, so 1 to
		// 3 bubbles fly.
		if (isMultiLine_)
		{
			float leftAngle = GameUtility.CalculateLeftAngle(middleAngle_);
			if (GameUtility.IsAngleCanShot(leftAngle)) {
				flyBubbleList.Add(CloneFlyBubble(flyBubble, leftAngle));
			}
			
			float rightAngle = GameUtility.CalculateRightAngle(middleAngle_);
			if (GameUtility.IsAngleCanShot(rightAngle)) {
				flyBubbleList.Add(CloneFlyBubble(flyBubble, rightAngle));
			}
		}
		
		// ClearLastShot comes after this call and after the clones, because both read
		// skillTypeList_.
		gridMananger_.AddFlyBubbles(flyBubbleList, skillTypeList_);
		
		// A shot costs one bubble even when clones fly with it.
		remainingBubbleCount_--;
		UpdateRemainingCount();
		
		// Started by the method's name string, so renaming WaitToSpawnShotBubble breaks this call.
		StartCoroutine("WaitToSpawnShotBubble");
		
		aimerManager_.ClearAimerLine();
		
		ClearLastShot();
	}
	
	/// <summary>
	/// White when the colour wouldn't describe the shot: any charged skill, an empty slot, or a
	/// rainbow that is applied or pending. Otherwise the line matches the bubble's colour, and any
	/// unlisted type also gets white.
	/// </summary>
	private Color GetAimerColor()
	{	
		if (skillTypeList_.Count >= 1) {
			return Color.white;
		}
		
		if (firstShotBubble_ == null) {
			return Color.white;
		}
		
		if(firstShotBubble_.isRainbow || rainbowTrans_ != null){
			return Color.white;
		}
		
		switch (firstShotBubble_.type)
		{
		case BubbleTypeEnum.BUBBLE_COLOR_RED:
			return Color.red;
		case BubbleTypeEnum.BUBBLE_COLOR_GREEN:                    
			return Color.green;
		case BubbleTypeEnum.BUBBLE_COLOR_YELLOW:
			return Color.yellow;
		case BubbleTypeEnum.BUBBLE_COLOR_BLUE:
			return new Color(0.35f, 0.76f, 0.93f);
		default:
			return Color.white;
		}
	}
	
	/// <summary>
	/// Overlays stay at the firing-slot position; they are hidden during a swap and shown again
	/// over whichever bubble ends up in that slot.
	/// </summary>
	private void SetShotBubbleEffectActive(bool active)
	{
		for (int i = 0; i < bubbleEffectTransList_.Count; ++i) {
			bubbleEffectTransList_[i].gameObject.SetActive(active);
		}
		
		if (rainbowTrans_ != null) {
			rainbowTrans_.gameObject.SetActive(active);
		}
	}
	
	/// <summary>
	/// Resets per-shot state after a launch; overlay transforms are only dropped from the list
	/// here, since they were passed to the launched bubble.
	/// </summary>
	private void ClearLastShot()
	{
		skillTypeList_.Clear();
		bubbleEffectTransList_.Clear();
		isMultiLine_ = false;
		firstShotBubble_ = null;
	}
	
	/// <summary>
	/// Builds a side bubble of the same type at the firing slot, with freshly spawned overlays for
	/// every charged skill, because the original overlays went to the main bubble.
	/// </summary>
	private FlyBubble CloneFlyBubble(FlyBubble flyBubble, float newAngle)
	{
		Bubble newBubble = BubbleFactory.Instance().CreateBubble(shotRoot, flyBubble.bubble.type);
		newBubble.selfTrans.position = new Vector3(firstShotPos.position.x, firstShotPos.position.y);
		
		for (int i = 0; i < skillTypeList_.Count; ++i)
		{
			BubbleTypeEnum type = SkillUtility.ConvertSkillTypeToBubbleType(skillTypeList_[i]);
			Transform bubbleEffectTrans = PoolManager.Pools["BubblePool"].Spawn(BubbleUtility.GetSpriteNameByType(type));
			newBubble.AddBubbleEffect(type, bubbleEffectTrans);
		}
		
		return new FlyBubble(newBubble, newAngle);
	}
	
	/// <summary>
	/// Changes only the count; callers refresh the label with UpdateRemainingCount, as
	/// AddBubbleToContinue does.
	/// </summary>
	public void AddRemainingBublle(int count)
	{
		remainingBubbleCount_ += count;
	}
	
	/// <summary>
	/// Clamps at zero and notifies the grid only when the count would go negative. From 2,
	/// subtracting 3 gives 0 plus OnNoBubble, while subtracting 2 gives 0 silently. The label isn't
	/// refreshed here.
	/// </summary>
	public void DecRemainingBubble(int count)
	{
		remainingBubbleCount_ -= count;
		if (remainingBubbleCount_ < 0) {
			remainingBubbleCount_ = 0;
			gridMananger_.OnNoBubble();
		}
	}
	
	/// <summary>
	/// Runs only with both slots filled and no tween in progress. Each bubble tweens to the other's
	/// starting local position, and the fields swap only in the completion callback, so until then
	/// firstShotBubble_ still names the bubble that started in the firing slot.
	/// </summary>
	public void SwapShotBubble()
	{
		if (!isSwapping_ && firstShotBubble_ != null && secondShotBubble_ != null) // we have a second shot bubble
		{
			TutorialManager.Instance().ClearTutorial(TutorialType.SwapBubble);
			
			MasterAudio.PlaySoundAndForget("BubbleSwap");
			
			isSwapping_ = true;
			// Holds the waiting bubble so the callback can put it in the firing slot after
			// secondShotBubble_ has been overwritten.
			Bubble tmpBubble = secondShotBubble_;
			
			Transform firstShotBubbleTrans = firstShotBubble_.selfTrans;
			Transform secondShotBubbleTrans = secondShotBubble_.selfTrans;
			
			// reset bubble effect.
			SetShotBubbleEffectActive(false);
			
			firstShotBubbleTrans.DOLocalMoveX(secondShotBubbleTrans.localPosition.x, 0.3f).SetEase(swapBubbleCurveX);
			firstShotBubbleTrans.DOLocalMoveY(secondShotBubbleTrans.localPosition.y, 0.3f).SetEase(swapBubbleCurveY);
			secondShotBubbleTrans.DOLocalMoveX(firstShotBubbleTrans.localPosition.x, 0.3f).SetEase(swapBubbleCurveX);
			secondShotBubbleTrans.DOLocalMoveY(firstShotBubbleTrans.localPosition.y, 0.3f).SetEase(swapBubbleCurveY).OnComplete(()=>
			{											
				secondShotBubble_ = firstShotBubble_;
				firstShotBubble_ = tmpBubble;
				
				isSwapping_ = false;
				
				SetShotBubbleEffectActive(true);
			});
		}
	}
	
	/// <summary>
	/// True only if the type maps to a skill that isn't already charged; DrainLantern applies the
	/// same two checks.
	/// </summary>
	public bool CanDrainLantern(BubbleTypeEnum type)
	{
		SkillType skillType = SkillUtility.ConvertBubbleTypeToSkillType(type);
		if (skillType == SkillType.SkillNone) {
			return false;
		}
		
		if (skillTypeList_.Contains(skillType)) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Charges one skill for the next shot and places its overlay at the firing slot. A type with
	/// no skill, or an already charged skill, adds nothing, but isMultiLine_ is still recomputed
	/// and the tutorial check still runs.
	/// </summary>
	public void DrainLantern(BubbleTypeEnum type)
	{
		SkillType skillType = SkillUtility.ConvertBubbleTypeToSkillType(type);
		if (skillType != SkillType.SkillNone)
		{
			if (!skillTypeList_.Contains(skillType))
			{
				skillTypeList_.Add(skillType);
				
				Transform bubbleEffectTrans = PoolManager.Pools["BubblePool"].Spawn(BubbleUtility.GetSpriteNameByType(type));
				bubbleEffectTrans.SetParent(shotRoot, false);
				bubbleEffectTrans.position = new Vector3(firstShotPos.position.x, firstShotPos.position.y);
				bubbleEffectTransList_.Add(bubbleEffectTrans);
			}
		}
		
		isMultiLine_ = SkillUtility.IsSkillTypeListHasMultiLine(skillTypeList_);
		
		// The skill tutorial fires only for big level 1, small level 5, taken from the globals of
		// the level being loaded.
		if (GlobalRef.BigLevelToLoad == 1 && GlobalRef.SmallLevelToLoad == 5) {
			TutorialManager.Instance().PerformTutorial(TutorialType.SkillBubbleActive);
		}
	}
	
	/// <summary>
	/// Grants five bubbles, refreshes the label and sets the grid to Ready, the state that
	/// WaitToSpawnShotBubble and CheckCanInput wait on.
	/// </summary>
	public void AddBubbleToContinue()
	{
		AddRemainingBublle(5);
		UpdateRemainingCount();
		gridMananger_.state = GridState.Ready;
	}
	
	/// <summary>
	/// Places a rainbow marker from the pool over the firing slot; the next ShotBubble makes the
	/// shot a rainbow and despawns the marker.
	/// </summary>
	public void UseRainBubble()
	{
		rainbowTrans_ = PoolManager.Pools["BubblePool"].Spawn("BubbleMask");
		SpriteRenderer spriteRenderer = rainbowTrans_.GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = BubbleFactory.Instance().GetSpriteByType(BubbleTypeEnum.BUBBLE_RAINBOW);
		rainbowTrans_.position = new Vector3(firstShotPos.position.x, firstShotPos.position.y);
	}
	
	/// <summary>
	/// Charges skills A to D at once, each with its overlay, and skips any already held, so the
	/// paired lists stay aligned and free of duplicates.
	/// </summary>
	public void UseGuanyinStone()
	{
		if (!skillTypeList_.Contains(SkillType.SkillA)) {
			skillTypeList_.Add(SkillType.SkillA);
			
			Transform bubbleEffectTrans = PoolManager.Pools["BubblePool"].Spawn(BubbleUtility.GetSpriteNameByType(BubbleTypeEnum.SUPER_BUBBLE_BOMB));
			bubbleEffectTrans.SetParent(shotRoot, false);
			bubbleEffectTrans.position = new Vector3(firstShotPos.position.x, firstShotPos.position.y);
			bubbleEffectTransList_.Add(bubbleEffectTrans);	
		}
		
		if (!skillTypeList_.Contains(SkillType.SkillB)) {
			skillTypeList_.Add(SkillType.SkillB);
			
			Transform bubbleEffectTrans = PoolManager.Pools["BubblePool"].Spawn(BubbleUtility.GetSpriteNameByType(BubbleTypeEnum.SUPER_BUBBLE_SNAKE));
			bubbleEffectTrans.SetParent(shotRoot, false);
			bubbleEffectTrans.position = new Vector3(firstShotPos.position.x, firstShotPos.position.y);
			bubbleEffectTransList_.Add(bubbleEffectTrans);	
		}
		
		if (!skillTypeList_.Contains(SkillType.SkillC)) {
			skillTypeList_.Add(SkillType.SkillC);
			
			Transform bubbleEffectTrans = PoolManager.Pools["BubblePool"].Spawn(BubbleUtility.GetSpriteNameByType(BubbleTypeEnum.SUPER_BUBBLE_FIREWORK));
			bubbleEffectTrans.SetParent(shotRoot, false);
			bubbleEffectTrans.position = new Vector3(firstShotPos.position.x, firstShotPos.position.y);
			bubbleEffectTransList_.Add(bubbleEffectTrans);	
		}
		
		if (!skillTypeList_.Contains(SkillType.SkillD)) {
			skillTypeList_.Add(SkillType.SkillD);
			
			Transform bubbleEffectTrans = PoolManager.Pools["BubblePool"].Spawn(BubbleUtility.GetSpriteNameByType(BubbleTypeEnum.SUPER_BUBBLE_HORZ));
			bubbleEffectTrans.SetParent(shotRoot, false);
			bubbleEffectTrans.position = new Vector3(firstShotPos.position.x, firstShotPos.position.y);
			bubbleEffectTransList_.Add(bubbleEffectTrans);	
		}
		
		isMultiLine_ = SkillUtility.IsSkillTypeListHasMultiLine(skillTypeList_);
	}
	
	/// <summary>
	/// Callers can poll isFireworkDone, which PerformFirework clears at its start and sets after
	/// its final one-second wait.
	/// </summary>
	public void StartWinFireWork()
	{	
		StartCoroutine(PerformFirework());
	}
	
	/// <summary>
	/// Hides only the firing bubble; the rest of the launcher stays visible.
	/// </summary>
	public void PerformLose()
	{
		SetFirstShotBubbleActive (false);
	}
}
