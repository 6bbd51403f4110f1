/*
 * Keeps the ordered list of burning souls orbiting this object and moves souls in and out of it.
 * Add points a soul at this object before listing it, and every removal path calls SetTarget(null)
 * so the soul stops orbiting. Clear, DestroyChaser and DestroyFirst also return the soul to the
 * object pool, while Remove, PopFront and Pop hand it back to the caller. Transfers take souls
 * from the front and append them to the other holder, either all at once or one per delay through
 * a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WELRIRIO;

public class scCanHaveBurningSoul : MonoBehaviour
{    
    public List<scBurningSoul> lsChaser;//연소중인 링

    /// <summary>
    /// True only between Awake and the first Start, so the first Start keeps the list and any later
    /// Start empties it.
    /// </summary>
    bool first_run_before_recycle;
    public bool ClearEverySoulWhenDestroyed = true;

    void Awake()
    {
        first_run_before_recycle = true;
    }

    public void Clear()
    {
        foreach (var t in lsChaser)
        {
            t.SetTarget(null);
            // The list is emptied after the loop, not inside it, because removing from a List
            // during foreach throws.
            scObjectPool.Instance.DestroyPooled<scBurningSoul>(t);
        }
       
        lsChaser.Clear();
    }

    void Start()
    {
        if (first_run_before_recycle == false)
        {
            Clear();//시작할때 클리어가 되므로 오브젝트 풀을 이용해서는 재 스폰이 안됨
        }
        first_run_before_recycle = false;
    }

    void OnDestroy()
    {
        if (ClearEverySoulWhenDestroyed)
        {
            Clear();
        }
        else
        {
            // With automatic clearing turned off, souls still listed at destruction are only
            // reported, not released.
            if (lsChaser.Count > 0)
            {
                Debug.LogWarning("must clear first");
            }
        }
    }

    public bool Remove(scBurningSoul t)
    {
        if (lsChaser.Contains(t))
        {
            lsChaser.Remove(t);
            t.SetTarget(null);
            return true;
        }
        else
        {
            return false;
        }
    }

    public void Add(scBurningSoul t)
    {
        t.SetTarget(gameObject);
        lsChaser.Add(t);
    }

    public bool DestroyChaser(scBurningSoul b)
    {
        //중간에 연소 정지 시켰을때
        if (lsChaser.Contains(b))
        {
            scBurningSoul one = lsChaser.Find(bb => bb == b);
            one.SetTarget(null);
            lsChaser.Remove(one);
            // Unlike Remove, this also sends the soul's GameObject back to the pool.
            scObjectPool.Instance.DestroyPooled(one.gameObject);

            return true;
        }
        return false;
    }

    //중간에 연소 정지 시켰을때
    public void DestroyFirst()
    {
        if (lsChaser.Count > 0)
        {
            scBurningSoul one = lsChaser[0];
            one.SetTarget(null);
            lsChaser.RemoveAt(0);
            scObjectPool.Instance.DestroyPooled(one.gameObject);
        }
    }

    public scBurningSoul PopFront()
    {
        if (lsChaser.Count > 0)
        {
            scBurningSoul one = lsChaser[0];
            one.SetTarget(null);
            lsChaser.RemoveAt(0);
            // The returned soul still exists but has no target, so it stays still until Add or
            // SetTarget is called on it.
            return one;
        }
        return null;
    }

    public scBurningSoul Pop(scBurningSoul soul)
    {
        scBurningSoul one = lsChaser.Find(bb => bb == soul);
        if (one != null) 
        {
            lsChaser.Remove(one);
            one.SetTarget(null);
        }
        return one;
    }

    public scBurningSoul GetFront()
    {
        if (lsChaser.Count > 0)
        {
            return lsChaser[0];
        }
        return null;
    }

    public int Count
    {
        get
        {
            return lsChaser.Count;
        }
    }

    public void MoveAllSoulToOther(scCanHaveBurningSoul other)
    {
        while (Count != 0)
        {
            MoveASoulToOther(other);
        }
    }

    public CoroutineClass MoveAllSoulToOtherTiming(scCanHaveBurningSoul other, float eachdelay)
    {
        return scCoroutine.Instance.Begin(moveallsoul_to_other(other, eachdelay));
    }

    /// <summary>
    /// Count is re-read after every wait, so souls added during the transfer move too; each move is
    /// followed by a wait of eachdelay.
    /// </summary>
    IEnumerator moveallsoul_to_other(scCanHaveBurningSoul other, float eachdelay)
    {
        CWait w = new CWait(eachdelay);
        while (Count != 0)
        {
            MoveASoulToOther(other);
            w.Reset(eachdelay);
            while (w.NotYet)
                yield return null;
        }
    }

    /* 주의 Async로 이동시키는 부분 수정시 같이 수정 해줄 것 */
    public void MoveASoulToOther(scCanHaveBurningSoul other)
    {
        if (Count > 0)
        {
            // Popping from the front keeps the order: souls A then B end up after any souls
            // already on other, still as A then B.
            other.Add(PopFront());
        }
    }
}
