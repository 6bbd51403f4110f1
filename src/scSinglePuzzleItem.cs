/*
 * Shows one puzzle cell. Setting Number picks sprite "block"+num and hides the enabled sprite at
 * 0. SetTo raises that sprite's depth relative to the value captured in Awake. Two tweens replay
 * from their start on request.
 */
using UnityEngine;
using WELRIRIO;

public class scSinglePuzzleItem : MonoBehaviour {

    [SerializeField]
    UISprite sprEnabled;
    [SerializeField]
    UISprite sprDisabled;

    [SerializeField]
    UITweener tweenWhenSucceeded;
    [SerializeField]
    UITweener tweenCreated;

    [System.NonSerialized]
    public scCanHaveBurningSoul BurningSoulMaster;

    /// <summary>
    /// Captured once so repeated SetTo calls offset from the same base instead of stacking.
    /// </summary>
    int org_sprenabled_depth;

    bool isTop;

    public GameObject Content;
    
    void Awake()
    {
        org_sprenabled_depth = sprEnabled.depth;
    }

    public void SetTo(int amount)
    {
        // For example, base 10 with SetTo(3) gives 13, and SetTo(0) returns it to 10.
        sprEnabled.depth = org_sprenabled_depth + amount;
    }

    public void CombineTween()
    {
        // Resetting first makes the tween restart even if it is still playing.
        tweenWhenSucceeded.ResetToBeginning();
        tweenWhenSucceeded.PlayForward();
    }

    

    int num = 0;
    public int Number
    {
        get
        {
            return num;
        }
        set
        {
            num = value;
            sprEnabled.SetActiveSmart(num != 0);
            // For example, 8 becomes "block8". The name is set even for 0, while the sprite is
            // hidden.
            this.sprEnabled.spriteName = "block" + num;
        }
    }

    public void PlayCreateTween()
    {
        tweenCreated.ResetToBeginning();
        tweenCreated.PlayForward();
    }
}
