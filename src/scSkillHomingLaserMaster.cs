/*
 * Keeps the list of live homing lasers and hands out targets to them. Lasers register and
 * unregister themselves through Add and Remove. SetNewTarget assigns targets, and
 * Retargeting_Losts reassigns every laser whose Target is no longer alive in the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WELRIRIO;
using UniRx;

public class scSkillHomingLaserMaster : scSingleToneForMB<scSkillHomingLaserMaster> 
{
    List<scSkillHomingLaser> Lasers = new List<scSkillHomingLaser>();

    IObservable<TimeInterval<long>> update;

    public void Add(scSkillHomingLaser s)
    {
        Lasers.Add(s);
    }

    public void Remove(scSkillHomingLaser s)
    {
        Lasers.Remove(s);
    }

    void Start()
    {
    }

    public void SetTarget(scSkillHomingLaser laser)
    {
        SetNewTarget(new scSkillHomingLaser[] { laser });
    }

    public void SetNewTarget(IEnumerable<scSkillHomingLaser> laser)
    {
        List<Transform> targets = new List<Transform>();

        // Candidate targets; when there is exactly one, every given laser simply gets it.
        targets.Add(scScoreIndicatorLaserTarget.Instance.transform);

        if (targets.Count <= 0)
        {
            return;
        }

        if (targets.Count == 1)
        {
            foreach (scSkillHomingLaser l in laser)
            {
                l.Target = targets[0];
            }
            return;
        }

        targets.Shuffle_WriteToOriginal();

        List<int> targetcount = new List<int>(new int[targets.Count]);

        // Lasers outside the given set count toward each target's load, so the new assignments
        // fill the least used targets.
        List<scSkillHomingLaser> remains = new List<scSkillHomingLaser>(Lasers);

        remains.RemoveAll(l => laser.Contains(l));

        foreach (var remain in remains)
        {
            int where = targets.FindIndex(c => c == remain.Target);
            if (where >= 0)
            {
                targetcount[where]++;
            }
        }

        foreach (scSkillHomingLaser l in laser)
        {
            // The least loaded target wins, with ties going to the lowest index in the shuffled
            // order; loads [2,1,1] send the next laser to index 1, making [2,2,1].
            int where = FindMinIndex(targetcount);
            l.Target = targets[where];
            targetcount[where]++;
        }
    }

    public void Retargeting_Losts()
    {
        List<scSkillHomingLaser> lost = Lasers.FindAll(l => (scObjectPool.IsAlive(l.Target) == false));
        if (lost.Count > 0)
        {
            SetNewTarget(lost);
        }
    }

    int FindMinIndex(List<int> ls)
    {
        int min = int.MaxValue;
        // Stays -1 for an empty list.
        int index = -1;
        for (int i = 0; i < ls.Count; i++)
        {
            if (ls[i] < min)
            {
                min = ls[i];
                index = i;
            }
        }
        return index;
    }
}
