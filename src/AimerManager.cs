/*
 * Draws the aiming guide in screen space as up to three Vectrosity lines: a middle line along the
 * aim angle and, on request, a left and a right line at angles derived from it. Start waits for
 * the grid to be ready, then caches screen positions, the wall-to-top threshold angles, the
 * on-screen bubble size and the short-guide length, and creates the lines. DisplayAimerLine asks
 * GetLinePoints for each path. GetLinePoints traces the shot from the launch point, bouncing off
 * the screen edges and cutting off at bubble hits, which GetMostCloseIntersection finds by testing
 * every grid bubble as a circle. isAimerOn chooses between a short guide with at most one bounce
 * and a full path to the grid top.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

/// <summary>
/// Remark: Only works in portrait mode!
/// </summary>
public class AimerManager : Singleton<AimerManager>
{
    /// <summary>
    /// Shared by all three lines; each line scrolls its texture offset, so a repeating texture
    /// shows a moving pattern.
    /// </summary>
    public Material lineMaterial;
    /// <summary>
    /// Set for a 320-pixel-wide screen; Start rescales it once by Screen.width / 320, so 4 becomes
    /// 8 on a 640-wide screen.
    /// </summary>
    public float lineWidth;
    public float textureScale;
    /// <summary>
    /// False draws a guide of fixed length with at most one wall bounce; true traces the path with
    /// every bounce up to the grid top. Start resets it to false.
    /// </summary>
    public bool isAimerOn { get; set; }

    //这个相机专门渲染那条瞄准线
    public Camera uiCamera;

    /// <summary>
    /// Screen-space launch point and grid-top point, both taken once in Start through the main
    /// camera; nothing shown here updates them afterwards.
    /// </summary>
    private Vector2 shotPos_;
    private Vector2 topPos_;
    //vector lines
    private VectorLine middleLine_;
    private VectorLine leftLine_;
    private VectorLine rightLine_;

    /// <summary>
    /// Angles in radians from the launch point to the top-left (x = 0) and top-right (x =
    /// Screen.width) corners at grid-top height; aims between them reach the top without touching a
    /// wall.
    /// </summary>
    private float leftThresholdAngle_;
    private float rightThresholdAngle_;
    /// <summary>
    /// Bubble diameter in pixels; half of it is both the hit radius and the offset of the first
    /// line point.
    /// </summary>
    private float bubbleSizeOnScreen_;

    /// <summary>
    /// Length in pixels of the short guide: GameConfig.AimerLineLength taken as a fraction of the
    /// screen width.
    /// </summary>
    private float aimerLineLength_;

    // Use this for initialization
    IEnumerator Start()
    {
        // Grid and launch positions are only valid once the grid is ready, so setup waits frame by
        // frame until then; while the lines are still null, DrawLine returns without drawing.
        while (Singleton<GridManager>.Instance().state != GridState.Ready)
        {
            yield return null;
        }

        lineWidth = lineWidth * Screen.width / 320;

        var firstShotPosInScreen = Camera.main.WorldToScreenPoint(Singleton<OpManager>.Instance().firstShotPos.position);
        shotPos_ = new Vector2(firstShotPosInScreen.x, firstShotPosInScreen.y);
        var topPosInScreen = Camera.main.WorldToScreenPoint(Singleton<GridManager>.Instance().gridRootTopTrans.position);
        topPos_ = new Vector2(topPosInScreen.x, topPosInScreen.y);
        // Atan2(height, -shotX) gives an angle above 90 degrees toward the left corner; the
        // right-corner angle stays below 90 degrees.
        leftThresholdAngle_ = Mathf.Atan2(topPos_.y - shotPos_.y, -shotPos_.x);
        rightThresholdAngle_ = Mathf.Atan2((topPos_.y - shotPos_.y), (Screen.width - shotPos_.x));

        // Example: a 640-wide screen and MaxCol 10 give 639 / 10 = 63.9 pixels per bubble.
        bubbleSizeOnScreen_ = (Screen.width - 1) / (float)GameConfig.MaxCol;
        aimerLineLength_ = GameConfig.AimerLineLength * (Screen.width - 1);

        //init vector lines
        leftLine_ = new VectorLine("LeftLine", new List<Vector2>(), lineMaterial, lineWidth);
        // Tweens textureOffset to -1 over half a second and restarts endlessly with linear ease,
        // so the texture keeps scrolling along the line.
        DOTween.To(() => leftLine_.textureOffset, x => leftLine_.textureOffset = x, -1f, 0.5f).SetLoops(-1).SetEase(Ease.Linear);
        leftLine_.textureScale = textureScale;

        middleLine_ = new VectorLine("MiddleLine", new List<Vector2>(), lineMaterial, lineWidth);
        DOTween.To(() => middleLine_.textureOffset, x => middleLine_.textureOffset = x, -1f, 0.5f).SetLoops(-1).SetEase(Ease.Linear);
        middleLine_.textureScale = textureScale;

        rightLine_ = new VectorLine("RightLine", new List<Vector2>(), lineMaterial, lineWidth);
        DOTween.To(() => rightLine_.textureOffset, x => rightLine_.textureOffset = x, -1f, 0.5f).SetLoops(-1).SetEase(Ease.Linear);
        rightLine_.textureScale = textureScale;

        isAimerOn = false;
    }

    /// <summary>
    /// Resizes the line to the point count and copies the points in order, so an empty list clears
    /// the line when it is drawn.
    /// </summary>
    private void DrawLine(VectorLine line, List<Vector2> linePts, Color color)
    {
        if (line == null || linePts == null)
        {
            return;
        }
        line.Resize(linePts.Count);
        for (int i = 0; i < linePts.Count; i++)
        {
            line.points2[i] = linePts[i];
        }
        line.SetColor(color);
        line.Draw();
    }

    private void DrawLine(VectorLine line, List<Vector2> linePts)
    {
        DrawLine(line, linePts, Color.white);
    }

    /// <summary>
    /// 显示Aimer线，线分为中间线，左侧线，右侧线
    /// </summary>
    /// <param name="angle">中间线的角度，也是玩家瞄准的效果</param>
    /// <param name="isMultiLine">是否显示左侧线和右侧线</param>
    /// <param name="color">线默认会显示为白色，建议可以显示为青色</param>
    public void DisplayAimerLine(float angle, bool isMultiLine, Color color)
    {
        // With the side lines on, the middle line is forced to white whatever color was passed.
        // Without them, the side lines are not redrawn and keep their last points until
        // ClearAimerLine empties them.
        if (isMultiLine)
        {
            color = Color.white;
            var leftLinePts = GetLinePoints(GameUtility.CalculateLeftAngle(angle));
            DrawLine(leftLine_, leftLinePts);

            var rightLinePts = GetLinePoints(GameUtility.CalculateRightAngle(angle));
            DrawLine(rightLine_, rightLinePts);
        }
        var middleLinePts = GetLinePoints(angle);
        DrawLine(middleLine_, middleLinePts, color);
    }

    /// <summary>
    /// Resizing each line to zero points and drawing it removes all three from the screen; the
    /// lines must already have been created by Start.
    /// </summary>
    public void ClearAimerLine()
    {
        middleLine_.Resize(0);
        middleLine_.Draw();

        leftLine_.Resize(0);
        leftLine_.Draw();

        rightLine_.Resize(0);
        rightLine_.Draw();
    }

    /// <summary>
    /// 根据两点计算线段，然后计算另外一个点到该线段的距离平方即可
    /// </summary>
    /// <param name="fromPoint"></param>
    /// <param name="linePoint1"></param>
    /// <param name="linePoint2"></param>
    /// <returns></returns>
    private float GetSqrDisFromPointToLine(Vector2 fromPoint, Vector2 linePoint1, Vector2 linePoint2)
    {
        // For a vertical line the distance is just the horizontal gap, squared.
        if (Mathf.Approximately(linePoint2.x, linePoint1.x))
        {
            return (fromPoint.x - linePoint1.x) * (fromPoint.x - linePoint1.x);
        }

        // Writes the line as k*x - y + b = 0, so the squared distance is (k*x0 - y0 + b)^2 / (k^2
        // + 1). Example: for the line through (0,0) and (2,2) and the point (0,2), k = 1 and b =
        // 0, giving (0 - 2)^2 / 2 = 2.
        var k = (linePoint2.y - linePoint1.y) / (linePoint2.x - linePoint1.x);
        var a = -1f;
        var b = -k * linePoint1.x + linePoint1.y;

        return (k * fromPoint.x + a * fromPoint.y + b) * (k * fromPoint.x + a * fromPoint.y + b) / (k * k + a * a);
    }

    /// <summary>
    /// 获取线段起始点startPoint, endPoint与 圆心为center, 半径为radius的交点
    /// 而且当有多个交点的情况下，寻找离起始点最近的交点
    /// </summary>
    /// <param name="center"></param>
    /// <param name="radius"></param>
    /// <param name="startPoint"></param>
    /// <param name="endPoint"></param>
    /// <param name="sqrDisFromStart"></param>
    /// <returns></returns>
    private Vector2 GetIntersectionOfLineAndCircle(Vector2 center, float radius, Vector2 startPoint, Vector2 endPoint, out float sqrDisFromStart)
    {
        // Vector2.zero with a distance of 0 means no hit. The circle is tested against the whole
        // infinite line rather than the segment, so hits behind the start or beyond the end can be
        // returned.
        sqrDisFromStart = 0;

        //首先算是否相交，没有相交直接返回
        if (GetSqrDisFromPointToLine(center, startPoint, endPoint) > (radius * radius))
        {
            return Vector2.zero;
        }

        //如果斜率为0，则y轴直线上交点就是y值特殊处理
        if (Mathf.Approximately(endPoint.x, startPoint.x))
        {
            // When the vertical line passes through the centre, the result is the bottom of the
            // circle; otherwise it is the point on the line half a radius below the centre.
            var verticalIntersection = Mathf.Approximately(center.x, startPoint.x) ? new Vector2(center.x, center.y - radius) : new Vector2(startPoint.x, center.y - radius * 0.5f);
            sqrDisFromStart = Vector2.SqrMagnitude(verticalIntersection - startPoint);
            return verticalIntersection;
        }

        //静态求解直线与圆相交的坐标方法
        var k = (endPoint.y - startPoint.y) / (endPoint.x - startPoint.x);
        // Substituting y - cy = k*x + b into (x - cx)^2 + (y - cy)^2 = r^2 gives a*x^2 + m*x + n =
        // 0 with these coefficients; b already has center.y taken off.
        var b = -k * startPoint.x + startPoint.y - center.y;
        var a = 1 + k * k;
        var m = 2 * k * b - 2 * center.x;
        var n = center.x * center.x + b * b - radius * radius;

        var delta = m * m - 4 * a * n;
        if (delta < 0)
        {
            return Vector2.zero;
        }

        //求出两个方案的解
        var x1 = (-m + Mathf.Sqrt(delta)) / (2 * a);
        var y1 = k * x1 - k * startPoint.x + startPoint.y;

        var x2 = (-m - Mathf.Sqrt(delta)) / (2 * a);
        var y2 = k * x2 - k * startPoint.x + startPoint.y;

        var intersection1 = new Vector2(x1, y1);
        var sqrDis1 = Vector2.SqrMagnitude(intersection1 - startPoint);
        var intersection2 = new Vector2(x2, y2);
        var sqrDis2 = Vector2.SqrMagnitude(intersection2 - startPoint);

        //寻找最接近起始点的交点
        if (sqrDis1 > sqrDis2)
        {
            sqrDisFromStart = sqrDis2;
            return intersection2;
        }

        sqrDisFromStart = sqrDis1;
        return intersection1;
    }

    /// <summary>
    /// Tests every bubble screen position from the grid as a circle of half a bubble size and keeps
    /// the hit with the smallest positive squared distance from startPoint, returning Vector2.zero
    /// when none qualifies. A hit exactly at the start point is skipped by the &gt; 0 test.
    /// </summary>
    private Vector2 GetMostCloseIntersection(Vector2 startPoint, Vector2 endPoint)
    {
        var bubbleScreenPosList = Singleton<GridManager>.Instance().bubbleScreenPosList;
        var mostCloseIntersection = Vector2.zero;

        var mostTargetMinSqrDis = float.MaxValue;

        for (var i = 0; i < bubbleScreenPosList.Count; i++)
        {
            var intersection = GetIntersectionOfLineAndCircle(bubbleScreenPosList[i], bubbleSizeOnScreen_ * 0.5f, startPoint, endPoint, out var sqrDisFromStart);

            if (intersection != Vector2.zero
                && sqrDisFromStart > 0
                && sqrDisFromStart < mostTargetMinSqrDis)
            {
                mostCloseIntersection = intersection;
                mostTargetMinSqrDis = sqrDisFromStart;
            }
        }

        return mostCloseIntersection;
    }

    /// <summary>
    /// Returns the polyline: the launch point moved half a bubble along the aim, then any wall
    /// bounce points, ending at a bubble hit or at the end of the path. An angle that cannot be
    /// shot gives an empty list, which clears the line in DrawLine.
    /// </summary>
    private List<Vector2> GetLinePoints(float angle)
    {
        var linePt = new List<Vector2>();
        if (!GameUtility.IsAngleCanShot(angle))
        {
            return linePt;
        }

        var shotPos = shotPos_ + new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * bubbleSizeOnScreen_ * 0.5f;
        linePt.Add(shotPos);

        var maxScreenWidth = (Screen.width - 1);
        // The absolute tangent is the rise per pixel of horizontal travel, so the wall heights
        // below can use it for either side.
        var tan = Mathf.Abs(Mathf.Tan(angle));

        if (!isAimerOn)
        {
            var dir = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
            // The unbounced end point decides the case: past the left edge, past the right edge,
            // or still on screen.
            var dstPos = shotPos + dir * aimerLineLength_;

            if (dstPos.x < 0)
            {
                // Wall hit height from tan times the distance to the left wall, shotPos_.x.
                var firstIntersection = new Vector2(0, tan * shotPos_.x + shotPos_.y);
                var firstHit = GetMostCloseIntersection(shotPos, firstIntersection);
                if (firstHit != Vector2.zero)
                {
                    linePt.Add(firstHit);
                    return linePt;
                }
                linePt.Add(firstIntersection);

                // Mirroring the end across x = 0 keeps the total length of the bent line equal to
                // aimerLineLength_.
                var dstSymPos = new Vector2(-dstPos.x, dstPos.y);

                var secondIntersection = GetMostCloseIntersection(firstIntersection, dstSymPos);
                // The bubble hit comes from an infinite-line test, so it is only taken when it is
                // closer to the wall point than the mirrored end.
                if (secondIntersection != Vector2.zero && Vector2.SqrMagnitude(secondIntersection - firstIntersection) < Vector2.SqrMagnitude(dstSymPos - firstIntersection)) //在有交点的情况下选择最近的返回
                {
                    linePt.Add(secondIntersection);
                }
                else
                {
                    linePt.Add(dstSymPos);
                }
            }
            else if (dstPos.x > (maxScreenWidth))
            {
                var firstIntersection = new Vector2(maxScreenWidth, tan * (maxScreenWidth - shotPos_.x) + shotPos_.y);
                var firstHit = GetMostCloseIntersection(shotPos, firstIntersection);
                if (firstHit != Vector2.zero)
                {
                    linePt.Add(firstHit);
                    return linePt;
                }
                linePt.Add(firstIntersection);

                // Mirror across x = maxScreenWidth: with maxScreenWidth 639, an end at x = 700
                // becomes x = 578.
                var dstSymPos = new Vector2(2 * maxScreenWidth - dstPos.x, dstPos.y);

                var secondIntersection = GetMostCloseIntersection(firstIntersection, dstSymPos);
                if (secondIntersection != Vector2.zero && Vector2.SqrMagnitude(secondIntersection - firstIntersection) < Vector2.SqrMagnitude(dstSymPos - firstIntersection)) //在有交点的情况下选择最近的返回
                {
                    linePt.Add(secondIntersection);
                }
                else
                {
                    linePt.Add(dstSymPos);
                }
            }
            else
            {
                var secondIntersection = GetMostCloseIntersection(shotPos, dstPos);

                if (secondIntersection != Vector2.zero)
                {
                    // Only a hit nearer than the end of the short guide cuts the guide off.
                    if ((secondIntersection - shotPos).sqrMagnitude < (dstPos - shotPos).sqrMagnitude)
                    {
                        linePt.Add(secondIntersection);
                        return linePt;
                    }
                }

                linePt.Add(dstPos);
            }

            return linePt;
        }

        // Between the thresholds the path reaches grid-top height with no bounce. Example: launch
        // at (320,100), top at y = 900, angle 80 degrees: tan is about 5.67, so the end x is about
        // 320 + 800 / 5.67 = 461.
        if (angle >= rightThresholdAngle_ && angle <= leftThresholdAngle_)
        {
            // The end x is shotPos_.x plus height / tan(angle), so it lies on the aim line.
            var lastPos = new Vector2(shotPos_.x + (topPos_.y - shotPos_.y) / Mathf.Tan(angle), topPos_.y);
            var pos = GetMostCloseIntersection(shotPos, lastPos);

            if (pos != Vector2.zero)
            {
                linePt.Add(pos);
            }
            else
            {
                linePt.Add(lastPos);
            }
        }
        else
        {
            // 0 - 屏幕右侧
            // 1 - 屏幕左侧
            var curBoardSide = 0;

            // Angles in neither range leave side 0 in place.
            if (angle > 0 && angle < rightThresholdAngle_)
            {
                curBoardSide = 0;
            }
            else if (angle > leftThresholdAngle_)
            {
                curBoardSide = 1;
            }

            // Side 0 aims right, so the first wall is at x = maxScreenWidth; side 1 aims left, so
            // the wall is at x = 0. The height climbed is tan times the distance to that wall.
            var curPos = new Vector2((curBoardSide + 1) % 2 * maxScreenWidth, tan * (curBoardSide == 0 ? maxScreenWidth - shotPos_.x : shotPos_.x) + shotPos_.y);

            var pos = GetMostCloseIntersection(shotPos, curPos);
            if (pos != Vector2.zero)
            {
                linePt.Add(pos);
                return linePt;
            }

            linePt.Add(curPos);

            var lastPos = curPos;
            // This is the vertical rise while crossing the full width from one wall to the other,
            // so each later bounce is that much higher.
            var cycleLineLength = maxScreenWidth * tan;

            var addY = curPos.y + cycleLineLength;
            // Each pass adds the next wall hit on the wall opposite the last one. Side 0 first
            // hits the right wall, so its next point has x = 0, and the increment then flips the
            // parity. A bubble hit on any segment ends the path there.
            while (addY < topPos_.y)
            {
                var addPos = new Vector2((curBoardSide % 2) * maxScreenWidth, addY);
                var addPosTemp = GetMostCloseIntersection(lastPos, addPos);

                if (addPosTemp != Vector2.zero)
                {
                    linePt.Add(addPosTemp);
                    return linePt;
                }

                linePt.Add(new Vector2((curBoardSide % 2) * maxScreenWidth, addY));

                addY += cycleLineLength;
                curBoardSide++;
                lastPos = addPos;
            }

            // This is the rise left from the last wall point to the top; the final point moves
            // away from that wall by remainLength / tan. Example: maxScreenWidth 639, tan 1, first
            // wall hit on the right at y = 500, top at 1500: one bounce at (0,1139), side becomes
            // 1, remainLength is 361, and the path ends at (361,1500).
            var remainLength = topPos_.y - (addY - cycleLineLength);
            var lastPoint = Vector2.zero;
            if (curBoardSide % 2 == 0)
            {
                lastPoint = new Vector2(maxScreenWidth - remainLength / tan, topPos_.y);
            }
            else
            {
                lastPoint = new Vector2(remainLength / tan, topPos_.y);
            }

            var checkPos = GetMostCloseIntersection(lastPos, lastPoint);
            if (checkPos != Vector2.zero)
            {
                linePt.Add(checkPos);
            }
            else
            {
                linePt.Add(lastPoint);
            }
        }

        return linePt;
    }
}
