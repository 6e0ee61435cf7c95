/*
 * Runs the bubble board of one level. A startup coroutine spawns the level's bubbles into
 * bubbleGrid_ in batches per frame and marks the grid Ready. AddFlyBubbles then starts
 * PerformShot, which flies the shots in sub-steps until each one parks. Next it pops matches or
 * applies skills, waits for effects, drops bubbles no longer joined to row 0, slides the grid so
 * its lowest row meets the bottom line, and ends in win, loss, no bubble or Ready. Bubbles and
 * OpManager call back through GetTarget, GetDeath and OnNoBubble, and those calls change state
 * during a shot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The bubble grid of the game scene: builds the level's bubbles on a hex layout, flies and parks
/// shots, pops matches, drops what is cut off from the top row, and reports win, loss and no bubble.
/// Row 0 is the top row; rows with odd parity (GlobalRef.ColOffset) hold 11 bubbles shifted right
/// by half a bubble.
/// </summary>
public class GridManager : Singleton<GridManager>
{
	/// <summary>
	/// Every bubble is a child of gridRoot, and all row and column positions are local to it.
	/// </summary>
	public Transform gridRoot;
	public Transform gridRootTopTrans;
	// The lowest row is moved onto this line.
	public Transform gridBottomTrans;
	// Dropped bubbles fall until they pass this line.
	public Transform destroyLineTrans;

	/// <summary>
	/// Optional listeners; a null callback is simply skipped.
	/// </summary>
	public System.Action onWin;
	public System.Action onLose;
	public System.Action onNoBubble;

	/// <summary>
	/// Public setter: GetDeath and OnNoBubble change it during a shot, and PerformShot checks it
	/// after each wait.
	/// </summary>
	public GridState state { get; set; }
	/// <summary>
	/// Raised by GetTarget; the shot is won once it reaches maxTargetCount.
	/// </summary>
	public int curTargetCount { get; private set; }
	public int maxTargetCount { get; private set; }
	public List<BubbleTypeEnum> remainingBubbleColors { get; private set; }
	public List<Vector2> bubbleScreenPosList { get; private set; }

	public Vector3 destroyLinePos {
		get {
			return destroyLineTrans.position;
		}
	}

	// Height between two rows of touching bubbles: size * sqrt(3) / 2.
	private const float RowHeight = GameConfig.BubbleSize * 0.8660254f;
	/// <summary>
	/// The x of column 0 on an unshifted row, mirrored for the last column; flying bubbles bounce
	/// at plus and minus WallX.
	/// </summary>
	private const float WallX = (GameConfig.MaxCol - 1) * GameConfig.BubbleSize / 2;

	/// <summary>
	/// Indexed [row, col], with null for an empty cell.
	/// </summary>
	private Bubble[,] bubbleGrid_ = new Bubble[GameConfig.MaxRow, GameConfig.MaxCol];
	private List<FlyBubble> flyBubbleList_;
	/// <summary>
	/// The skills and park records of the shot currently in flight, replaced by each AddFlyBubbles
	/// call.
	/// </summary>
	private List<SkillType> flySkillList_;
	private List<ParkInfo> parkInfoList_;

	IEnumerator Start()
	{
		state = GridState.Init;
		curTargetCount = 0;
		maxTargetCount = 0;
		remainingBubbleColors = new List<BubbleTypeEnum>();
		bubbleScreenPosList = new List<Vector2>();

		LevelDataManager levelDataManager = LevelDataManager.Instance();
		// Bubbles cannot be built until the level data has loaded, so the coroutine waits one
		// frame at a time.
		while (!levelDataManager.IsReady) {
			yield return null;
		}

		gridRoot.position = gridRootTopTrans.position;

		List<LevelData.BubbleDataUnit> units = levelDataManager.levelData.bubbles;
		for (int i = 0; i < units.Count; i++) {
			LevelData.BubbleDataUnit unit = units[i];
			// Units outside the hex layout are skipped silently.
			if (!RowColUtility.IsValidPos(unit.row, unit.col)) {
				continue;
			}

			Bubble bubble = BubbleFactory.Instance().CreateBubble(gridRoot, unit.typeID, unit.normalBubbleSubType, unit.row, unit.col);
			bubble.localPos = GetLocalPosByRowCol(unit.row, unit.col);
			bubbleGrid_[unit.row, unit.col] = bubble;

			// Only target bubbles count toward maxTargetCount; a level with none meets
			// curTargetCount >= 0 after its first shot.
			if (unit.normalBubbleSubType == BubbleTypeEnum.TARGET_BUBBLE) {
				maxTargetCount++;
			}

			// A frame is yielded after every BubbleSpawnPerFrame-th bubble, spreading a large
			// level over several frames.
			if ((i + 1) % GameConfig.BubbleSpawnPerFrame == 0) {
				yield return null;
			}
		}

		RefreshBubbleLists();
		state = GridState.Ready;
	}

	#region Positions

	private Vector3 GetLocalPosByRowCol(int row, int col)
	{
		// With ColOffset 0, cell (0, 0) gets x = -WallX, and row 1 gets (1 % 2) * size / 2,
		// shifting it half a bubble right.
		float x = col * GameConfig.BubbleSize - WallX + ((row + GlobalRef.ColOffset) % 2) * GameConfig.BubbleSize / 2;
		// Row 0's centres sit half a bubble below gridRoot, and each further row is RowHeight
		// lower.
		float y = -GameConfig.BubbleSize / 2 - row * RowHeight;
		return new Vector3(x, y, 0);
	}

	public Vector3 GetWorldPosByRowCol(int row, int col)
	{
		return gridRoot.TransformPoint(GetLocalPosByRowCol(row, col));
	}

	public Vector3 GetWorldPosByRowCol(RowCol rc)
	{
		return GetWorldPosByRowCol(rc.row, rc.col);
	}

	public Bubble GetBubbleByRowCol(RowCol rc)
	{
		// Out-of-range cells return null, so callers may scan the whole MaxRow by MaxCol
		// rectangle.
		if (!RowColUtility.IsValidPos(rc.row, rc.col)) {
			return null;
		}
		return bubbleGrid_[rc.row, rc.col];
	}

	public void SetBubbleNullAtRowCol(RowCol rc)
	{
		if (RowColUtility.IsValidPos(rc.row, rc.col)) {
			bubbleGrid_[rc.row, rc.col] = null;
		}
	}

	private int GetLowestRow()
	{
		for (int row = GameConfig.MaxRow - 1; row >= 0; row--) {
			for (int col = 0; col < GameConfig.MaxCol; col++) {
				if (bubbleGrid_[row, col] != null) {
					return row;
				}
			}
		}
		// -1 means an empty grid, so loops of the form row <= lowestRow do nothing.
		return -1;
	}

	/// <summary>
	/// Basic colours still on the grid, and the screen positions of its bubbles for the aimer.
	/// </summary>
	private void RefreshBubbleLists()
	{
		remainingBubbleColors.Clear();
		bubbleScreenPosList.Clear();

		// Screen positions come from Camera.main, so they are only right while the grid is not
		// moving.
		Camera cam = Camera.main;
		int lowestRow = GetLowestRow();
		for (int row = 0; row <= lowestRow; row++) {
			for (int col = 0; col < GameConfig.MaxCol; col++) {
				Bubble bubble = bubbleGrid_[row, col];
				if (bubble == null) {
					continue;
				}
				// Each basic colour is listed once, in the order it is first met from the top row
				// down.
				if (BubbleUtility.IsBasicBubble(bubble.basicType) && !remainingBubbleColors.Contains(bubble.basicType)) {
					remainingBubbleColors.Add(bubble.basicType);
				}
				Vector3 screenPos = cam.WorldToScreenPoint(GetWorldPosByRowCol(row, col));
				bubbleScreenPosList.Add(new Vector2(screenPos.x, screenPos.y));
			}
		}
	}

	#endregion

	#region Grid move

	public void InitGridPos()
	{
		StartCoroutine(PerformInitGridPos());
	}

	private IEnumerator PerformInitGridPos()
	{
		state = GridState.Move;
		yield return MoveGridToBottomLine();
		state = GridState.Ready;
	}

	/// <summary>
	/// Slides the grid until its lowest row sits on the bottom line, never lower than its top line.
	/// </summary>
	private IEnumerator MoveGridToBottomLine()
	{
		float dstY = gridRootTopTrans.position.y;
		int lowestRow = GetLowestRow();
		if (lowestRow >= 0) {
			// The lowest row's local y is -size / 2 - lowestRow * RowHeight, so this root y puts
			// that row's centre on the bottom line. Max keeps the root from ever going below its
			// top position, so a short grid stays at the top.
			dstY = Mathf.Max(dstY, gridBottomTrans.position.y + GameConfig.BubbleSize / 2 + lowestRow * RowHeight);
		}

		Vector3 pos = gridRoot.position;
		while (pos.y != dstY) {
			float step = GameConfig.GridMoveSpeed * Time.deltaTime;
			// Snapping to dstY when it is within one step makes the float comparison in the loop
			// end exactly.
			if (Mathf.Abs(dstY - pos.y) <= step) {
				pos.y = dstY;
			} else {
				pos.y += dstY > pos.y ? step : -step;
			}
			gridRoot.position = pos;
			yield return null;
		}

		// Lists are refreshed only after the slide, once screen positions are final.
		RefreshBubbleLists();
	}

	#endregion

	#region Shot

	/// <summary>
	/// The skill list is copied at once, because OpManager clears its own list right after the call.
	/// </summary>
	public void AddFlyBubbles(List<FlyBubble> flyBubbles, List<SkillType> skills)
	{
		flySkillList_ = new List<SkillType>(skills);
		flyBubbleList_ = flyBubbles;
		parkInfoList_ = new List<ParkInfo>();
		state = GridState.Shot;

		for (int i = 0; i < flyBubbleList_.Count; i++) {
			FlyBubble flyBubble = flyBubbleList_[i];
			// Reparenting keeps the world position, and the flight then runs in grid-local
			// coordinates.
			flyBubble.bubble.selfTrans.SetParent(gridRoot, true);
			flyBubble.localPos = flyBubble.bubble.localPos;
		}

		StartCoroutine(PerformShot());
	}

	/// <summary>
	/// Moves every flying bubble by one frame, in steps of a quarter bubble so that none passes
	/// through another; returns true while any is still flying.
	/// </summary>
	private bool MoveFlyBubbles()
	{
		bool isFlying = false;
		float maxStep = GameConfig.BubbleSize / 4;

		for (int i = 0; i < flyBubbleList_.Count; i++) {
			FlyBubble flyBubble = flyBubbleList_[i];
			if (flyBubble.isParked) {
				continue;
			}

			// A bubble covering 1.1 bubble sizes in a frame gives 4.4 quarters, so steps = 5
			// sub-steps of 0.22 each; the + 1 keeps at least one step.
			int steps = (int)(flyBubble.speed.magnitude * Time.deltaTime / maxStep) + 1;
			float dt = Time.deltaTime / steps;
			for (int s = 0; s < steps && !flyBubble.isParked; s++) {
				flyBubble.localPos += new Vector3(flyBubble.speed.x * dt, flyBubble.speed.y * dt, 0);

				// Bounce off the side walls.
				if (flyBubble.localPos.x < -WallX) {
					// Reflecting across the wall: a centre 10 units past -WallX is put back 10
					// units inside it, and the horizontal speed flips.
					flyBubble.localPos.x = -2 * WallX - flyBubble.localPos.x;
					flyBubble.speed.x = -flyBubble.speed.x;
				} else if (flyBubble.localPos.x > WallX) {
					flyBubble.localPos.x = 2 * WallX - flyBubble.localPos.x;
					flyBubble.speed.x = -flyBubble.speed.x;
				}

				Bubble hitBubble = FindCollideBubble(flyBubble.localPos);
				// A bubble parks on touching another or on reaching row 0's line, and the sub-step
				// loop stops once it is parked.
				if (hitBubble != null || flyBubble.localPos.y >= GetLocalPosByRowCol(0, 0).y) {
					ParkFlyBubble(flyBubble, hitBubble);
				}
			}

			if (!flyBubble.isParked) {
				flyBubble.UpdateBubbleLocalPos();
				isFlying = true;
			}
		}

		return isFlying;
	}

	private int GetNearestRow(Vector3 localPos)
	{
		// Inverts the y formula: y = -size / 2 - 2 * RowHeight gives row 2.
		return Mathf.RoundToInt((-localPos.y - GameConfig.BubbleSize / 2) / RowHeight);
	}

	private Bubble FindCollideBubble(Vector3 localPos)
	{
		int nearestRow = GetNearestRow(localPos);
		// The contact distance is slightly under one bubble size, so bubbles that only graze each
		// other do not stick.
		float minSqrDis = (GameConfig.BubbleSize - GameConfig.DistanceEps) * (GameConfig.BubbleSize - GameConfig.DistanceEps);

		// Only the nearest row and its two neighbours are searched, and the first hit in
		// row-then-column order is returned.
		for (int row = nearestRow - 1; row <= nearestRow + 1; row++) {
			for (int col = 0; col < GameConfig.MaxCol; col++) {
				if (!RowColUtility.IsValidPos(row, col) || bubbleGrid_[row, col] == null) {
					continue;
				}
				if ((GetLocalPosByRowCol(row, col) - localPos).sqrMagnitude < minSqrDis) {
					return bubbleGrid_[row, col];
				}
			}
		}
		return null;
	}

	private RowCol FindNearestFreeRowCol(Vector3 localPos)
	{
		int nearestRow = GetNearestRow(localPos);
		RowCol result = null;
		float minSqrDis = float.MaxValue;

		// Empty valid cells within two rows are considered, and on equal distance the first one
		// scanned is kept.
		for (int row = nearestRow - 2; row <= nearestRow + 2; row++) {
			for (int col = 0; col < GameConfig.MaxCol; col++) {
				if (!RowColUtility.IsValidPos(row, col) || bubbleGrid_[row, col] != null) {
					continue;
				}
				float sqrDis = (GetLocalPosByRowCol(row, col) - localPos).sqrMagnitude;
				if (sqrDis < minSqrDis) {
					minSqrDis = sqrDis;
					result = new RowCol(row, col);
				}
			}
		}
		return result;
	}

	private void ParkFlyBubble(FlyBubble flyBubble, Bubble hitBubble)
	{
		RowCol rc = FindNearestFreeRowCol(flyBubble.localPos);

		ParkInfo parkInfo = new ParkInfo();
		parkInfo.isParked = true;
		parkInfo.parkRowCol = rc;
		// With no bubble hit, the park came from reaching the top line.
		parkInfo.parkType = hitBubble == null ? ParkInfo.ParkType.ParkWithRoot : ParkInfo.ParkType.ParkWithOtherBubble;
		parkInfo.flyBubble = flyBubble;
		parkInfoList_.Add(parkInfo);

		flyBubble.isParked = true;
		flyBubble.UpdateBubbleLocalPos();

		Bubble bubble = flyBubble.bubble;
		bubble.row = rc.row;
		bubble.col = rc.col;
		bubbleGrid_[rc.row, rc.col] = bubble;
		// The grid cell is claimed at once, so later bubbles of the same shot see it as occupied.
		bubble.PerformAdjustPos(GetLocalPosByRowCol(rc.row, rc.col));

		if (hitBubble != null) {
			// The hit bubble is pushed along the direction from the shot to it.
			hitBubble.PerfromElastic(hitBubble.localPos - flyBubble.localPos);
		}
	}

	/// <summary>
	/// The connected bubbles of one basic colour around the start cell, the start bubble excluded.
	/// </summary>
	private List<Bubble> CollectSameColorGroup(RowCol startRc, BubbleTypeEnum color)
	{
		List<Bubble> group = new List<Bubble>();
		List<RowCol> visited = new List<RowCol>();
		Queue<RowCol> queue = new Queue<RowCol>();
		// Marking the start cell visited keeps it out of the group; cells of any colour are marked
		// so each cell is checked only once.
		visited.Add(startRc);
		queue.Enqueue(startRc);

		while (queue.Count > 0) {
			List<RowCol> around = RowColUtility.GetAround(queue.Dequeue());
			for (int i = 0; i < around.Count; i++) {
				RowCol rc = around[i];
				if (RowColUtility.RowColListContains(visited, rc)) {
					continue;
				}
				visited.Add(rc);

				Bubble bubble = bubbleGrid_[rc.row, rc.col];
				// Only same-coloured bubbles are queued, so the group spreads through one colour
				// only.
				if (bubble != null && bubble.basicType == color) {
					group.Add(bubble);
					queue.Enqueue(rc);
				}
			}
		}
		return group;
	}

	/// <summary>
	/// Pops the shot's colour group when it holds three or more; a rainbow shot tries each colour
	/// beside it. Each popped colour feeds its lantern.
	/// </summary>
	private void PopMatchedBubbles(Bubble shotBubble)
	{
		RowCol shotRc = shotBubble.GetRowCol();
		List<BubbleTypeEnum> colors = new List<BubbleTypeEnum>();

		// A rainbow shot tests each distinct basic colour among its neighbours as a separate
		// group.
		if (shotBubble.isRainbow) {
			List<RowCol> around = RowColUtility.GetAround(shotRc);
			for (int i = 0; i < around.Count; i++) {
				Bubble bubble = bubbleGrid_[around[i].row, around[i].col];
				if (bubble != null && BubbleUtility.IsBasicBubble(bubble.basicType) && !colors.Contains(bubble.basicType)) {
					colors.Add(bubble.basicType);
				}
			}
		} else {
			colors.Add(shotBubble.basicType);
		}

		List<Bubble> bubblesToPop = new List<Bubble>();
		for (int i = 0; i < colors.Count; i++) {
			List<Bubble> group = CollectSameColorGroup(shotRc, colors[i]);
			group.Remove(shotBubble);
			// Popping needs the shot plus at least two others: a red shot touching a chain of two
			// reds gives 2 + 1 = 3.
			if (group.Count + 1 >= 3) {
				bubblesToPop.AddRange(group);
				// Energy is added once per colour group that pops, not once per bubble.
				Singleton<LanternManager>.Instance().AddLanternEnergy(colors[i]);
			}
		}

		if (bubblesToPop.Count == 0) {
			return;
		}

		shotBubble.PerformPop();
		for (int i = 0; i < bubblesToPop.Count; i++) {
			// A bubble is popped only while it is still the occupant of its recorded cell.
			if (bubbleGrid_[bubblesToPop[i].row, bubblesToPop[i].col] == bubblesToPop[i]) {
				bubblesToPop[i].PerformPop();
			}
		}
	}

	/// <summary>
	/// Every bubble no longer joined to the top row falls.
	/// </summary>
	private void DropUnconnectedBubbles()
	{
		bool[,] connected = new bool[GameConfig.MaxRow, GameConfig.MaxCol];
		Queue<RowCol> queue = new Queue<RowCol>();
		// Connectivity floods from every occupied cell of row 0, whatever its colour.
		for (int col = 0; col < GameConfig.MaxCol; col++) {
			if (bubbleGrid_[0, col] != null) {
				connected[0, col] = true;
				queue.Enqueue(new RowCol(0, col));
			}
		}

		while (queue.Count > 0) {
			List<RowCol> around = RowColUtility.GetAround(queue.Dequeue());
			for (int i = 0; i < around.Count; i++) {
				RowCol rc = around[i];
				if (!connected[rc.row, rc.col] && bubbleGrid_[rc.row, rc.col] != null) {
					connected[rc.row, rc.col] = true;
					queue.Enqueue(rc);
				}
			}
		}

		int lowestRow = GetLowestRow();
		for (int row = 0; row <= lowestRow; row++) {
			for (int col = 0; col < GameConfig.MaxCol; col++) {
				Bubble bubble = bubbleGrid_[row, col];
				if (bubble != null && !connected[row, col]) {
					bubbleGrid_[row, col] = null;
					bubble.PerformDrop();
				}
			}
		}
	}

	private IEnumerator PerformShot()
	{
		// Effects begin only once every bubble of the shot has parked.
		while (MoveFlyBubbles()) {
			yield return null;
		}

		ScoreManager scoreManager = Singleton<ScoreManager>.Instance();
		EffectManager effectManager = Singleton<EffectManager>.Instance();
		scoreManager.StartCountScore();

		// A shot carrying skills applies them at the park cells instead of matching colours.
		if (flySkillList_.Count > 0) {
			List<RowCol> parkRowColList = new List<RowCol>();
			for (int i = 0; i < parkInfoList_.Count; i++) {
				parkRowColList.Add(parkInfoList_[i].parkRowCol);
			}
			SkillEffectInfo skillEffectInfo = SkillUtility.GenerateSkillEffectInfo(flySkillList_, parkRowColList);
			if (skillEffectInfo != null) {
				effectManager.PerformSkillEffect(skillEffectInfo);
			}
		} else {
			for (int i = 0; i < parkInfoList_.Count; i++) {
				PopMatchedBubbles(parkInfoList_[i].flyBubble.bubble);
			}
		}

		scoreManager.ComputePopAddition();

		while (!effectManager.isEffectFinished) {
			yield return null;
		}

		// A death bubble hit during the effects has already ended the game through GetDeath, so
		// nothing more runs.
		if (state == GridState.Lose) {
			yield break;
		}

		// Dropping waits for the pop and skill effects to finish, so connectivity is computed on
		// the grid those effects left.
		DropUnconnectedBubbles();

		while (!effectManager.isDropFinished) {
			yield return null;
		}

		scoreManager.ComputeDropAddition();
		effectManager.Clear();

		int lowestRow = GetLowestRow();
		for (int row = 0; row <= lowestRow; row++) {
			for (int col = 0; col < GameConfig.MaxCol; col++) {
				if (bubbleGrid_[row, col] != null) {
					// Every remaining bubble, after pops and drops, gets its ChangeTypeForMorph
					// call once per shot.
					bubbleGrid_[row, col].ChangeTypeForMorph();
				}
			}
		}

		RefreshBubbleLists();

		yield return MoveGridToBottomLine();

		// The state is checked again, because a loss can be set during the slide.
		if (state == GridState.Lose) {
			yield break;
		}

		// A win takes precedence, so a last shot that collects the last target wins even with no
		// shots left.
		if (curTargetCount >= maxTargetCount) {
			StartCoroutine(PerformWin());
		} else if (state == GridState.NoBubble) {
			// Already told by OpManager.DecRemainingBubble.
		} else if (Singleton<OpManager>.Instance().remainingBubbleCount == 0) {
			OnNoBubble();
		} else {
			// The grid only returns to Ready when no outcome was reached.
			state = GridState.Ready;
		}
	}

	private IEnumerator PerformWin()
	{
		state = GridState.Win;
		Singleton<ShoterController>.Instance().PlayAnimation(ShoterAnimationType.Win);

		OpManager opManager = Singleton<OpManager>.Instance();
		opManager.StartWinFireWork();
		// onWin waits until the win fireworks are done.
		while (!opManager.isFireworkDone) {
			yield return null;
		}

		if (onWin != null) {
			onWin();
		}
	}

	#endregion

	#region Called by bubbles and OpManager

	public void GetTarget(RowCol rc)
	{
		curTargetCount++;
		// The score manager is told the target's world position.
		Singleton<ScoreManager>.Instance().GetTarget(GetWorldPosByRowCol(rc));
	}

	public void GetDeath(RowCol rc)
	{
		Singleton<EffectManager>.Instance().PerformDeathEffect(GetWorldPosByRowCol(rc));

		// Lose stops PerformShot at its next state check.
		state = GridState.Lose;
		Singleton<OpManager>.Instance().PerformLose();
		Singleton<ShoterController>.Instance().PlayAnimation(ShoterAnimationType.Lose);

		if (onLose != null) {
			onLose();
		}
	}

	public void OnNoBubble()
	{
		// Public so OpManager can report running out of shots, which PerformShot then leaves as it
		// is.
		state = GridState.NoBubble;

		if (onNoBubble != null) {
			onNoBubble();
		}
	}

	#endregion
}
