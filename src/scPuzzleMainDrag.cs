/*
 * Turns a drag into at most one puzzle move. WhenDragBegin records the start point, and Update
 * then compares the pointer against it each frame until the drag is long and straight enough to
 * register a direction with scPuzzleMain. WhenDragEnd runs one last check and resets the state.
 * Outside an active, unmoved drag, Update saves all data once after 3 seconds have accumulated,
 * and each new move re-arms that save.
 */
using UnityEngine;
using WELRIRIO;
using HDModel;

public class scPuzzleMainDrag : scSingleToneForMB<scPuzzleMainDrag>
{
    bool dragging = false;
    Vector2 beginmousepos;

    Vector2 dist;
    bool alreadymove = false;
    Defines.PuzzleMoveDirection lastDirection;
    /// <summary>
    /// Set to false by each registered move and to true after the delayed save, so only one save
    /// happens per quiet period.
    /// </summary>
    bool alreadysaved = false;
    float accumtime = 0f;

    public void WhenDragBegin()
    {
        dragging = true;
        beginmousepos = scTouchInputter.Instance.MousePosGlobal;
        alreadymove = false;
    }
    void Update()
    {
        if (dragging && alreadymove == false)
        {
            dist = scTouchInputter.Instance.MousePosGlobal - beginmousepos;
            var normalized = dist.normalized;
            var abs_nomalized = new Vector2(normalized.x.Vabs(), normalized.y.Vabs());

            // A short drag (at least 0.02) is accepted if one axis exceeds three times the other;
            // a longer drag (at least 0.1) only needs twice. For example, (0.05, 0.01) has ratio 5
            // and passes, while (0.05, 0.02) has ratio 2.5, is under 0.1 long, and is rejected.
            bool angle_less_than_9 = (dist.magnitude >= 0.02f && ((abs_nomalized.x > (abs_nomalized.y * 3.0f)) || (abs_nomalized.x * 3.0f < abs_nomalized.y)));
            bool simple_angle_less_than_9 = (dist.magnitude >= 0.1f && ((abs_nomalized.x > (abs_nomalized.y * 2.0f)) || (abs_nomalized.x * 2.0f < abs_nomalized.y)));
            bool condition = angle_less_than_9 || simple_angle_less_than_9;

            if (condition)
            {
                // The larger axis decides the direction; on an exact tie the horizontal branch is
                // taken.
                if (Mathf.Abs(dist.x) >= Mathf.Abs(dist.y))
                {
                    if (dist.x > 0.0f)
                    {
                        lastDirection = Defines.PuzzleMoveDirection.Right;
                        scSingleToneForMB<scPuzzleMain>.Instance.RegisterMove(lastDirection);
                        // Blocks further moves until the drag ends, so one swipe registers only
                        // one move.
                        alreadymove = true;
                        alreadysaved = false;
                    }
                    else if (dist.x < 0.0f)
                    {
                        lastDirection = Defines.PuzzleMoveDirection.Left;
                        scSingleToneForMB<scPuzzleMain>.Instance.RegisterMove(lastDirection);
                        alreadymove = true;
                        alreadysaved = false;
                    }
                }
                else
                {
                    if (dist.y > 0.0f)
                    {
                        lastDirection = Defines.PuzzleMoveDirection.Up;
                        scSingleToneForMB<scPuzzleMain>.Instance.RegisterMove(lastDirection);
                        alreadymove = true;
                        alreadysaved = false;
                    }
                    else if (dist.y < 0.0f)
                    {
                        lastDirection = Defines.PuzzleMoveDirection.Down;
                        scSingleToneForMB<scPuzzleMain>.Instance.RegisterMove(lastDirection);
                        alreadymove = true;
                        alreadysaved = false;
                    }
                }
            }
            else
            {
                // CountOf is stored to mean that no direction has been recognised.
                lastDirection = Defines.PuzzleMoveDirection.CountOf;
            }
            // The save timer is held at zero while an unmoved drag is in progress, so saving waits
            // until the drag ends or a move has been registered.
            accumtime = 0f;
        }
        else
        {
            if(alreadysaved == false)
            {
                accumtime += Time.deltaTime;
                if(accumtime > 3f)
                {
                    accumtime = 0f;
                    StatusHolder<SaveData>.Instance.SaveAllDataNow();
                    alreadysaved = true;
                }
            }
        }
    }
    public void WhenDragEnd()
    {
        if (dragging)
        {
            // Evaluating once more before clearing dragging catches a swipe that is released
            // before Update has seen it.
            Update();
            dragging = false;
            alreadymove = false;
        }
    }
}
