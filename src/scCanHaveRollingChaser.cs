/*
 * Arranges a list of chaser GameObjects evenly on a circle around this object and spins them every
 * frame. lsChaser and lsChaserPos are parallel lists holding each chaser and its current angle in
 * degrees, so every insert and removal touches both at the same index. Inserting calls Rebatch,
 * which spreads the angles evenly from the first one and raises EventAfterRebatch; LateUpdate then
 * advances all angles and places the chasers. Clear, which OnDestroy also calls, sends every
 * chaser back to the object pool. Awake remembers the inspector radius and speed, and Start
 * restores them.
 */
using UnityEngine;
using System.Collections.Generic;

public class scCanHaveRollingChaser : MonoBehaviour
{
    public delegate void OnActionDoing(List<GameObject> lsChasers);
    public delegate void OnActionDoingWithoutParamter();
    public delegate void OnCreatedChaser(GameObject created);

    [HideInInspector]
    public List<GameObject> lsChaser = new List<GameObject>();
    /// <summary>
    /// Angle in degrees for the chaser at the same index in lsChaser; the two lists must stay the
    /// same length.
    /// </summary>
    [HideInInspector]
    public List<float> lsChaserPos = new List<float>();
    public float Radius = 1f;
    public float RevolutionSpeedPerSec = 240f;
    [HideInInspector]
    public int MaxChargeIfGlobal = 10;

    public OnActionDoing EventAfterRebatch = null;
    public OnActionDoing EventBeforeClear = null;
    public OnActionDoingWithoutParamter EventAfterClear = null;
    public OnCreatedChaser EventOnCreatedChaser_AfterBatched = null;

    public Vector3 addrPosition = new Vector3(0, 0, 0);

    public void Rebatch()
    {
        if (lsChaserPos.Count == 0)
        {
            return;
        }

        if (lsChaserPos.Count == 1)
        {
            // A lone chaser is reset to angle 0.
            lsChaserPos[0] = 0;
        }
        else
        {
            float firstAngle = lsChaserPos[0];
            int count = lsChaser.Count;
            // Spreading keeps the first chaser's angle: three chasers with the first at 30 end at
            // 30, 150 and 270.
            float gap = 360f / count;//젠의 시작위치 360/count

            for (int i = 0; i < count; i++)
            {
                lsChaserPos[i] = firstAngle + gap * i;
            }
        }

        if (EventAfterRebatch != null)
        {
            EventAfterRebatch(lsChaser);
        }
    }

    public int Clear()
    {
        if (EventBeforeClear != null)
        {
            EventBeforeClear(lsChaser);
        }

        // The count is taken before destroying, so the return value is the number of chasers
        // removed.
        int cnt = lsChaser.Count;
        while (lsChaser.Count != 0)
        {
            // Destroying from the end keeps the indexes of both lists aligned.
            DestroyLast();
        }

        if (EventAfterClear != null)
        {
            EventAfterClear();
        }
        return cnt;
    }


    public GameObject First
    {
        get
        {
            if (lsChaser.Count > 0)
            {
                return lsChaser[0];
            }
            else
            {
                return null;
            }
        }
    }

    public GameObject Last
    {
        get
        {
            if (lsChaser.Count > 0)
            {
                return lsChaser[lsChaser.Count - 1];
            }
            else
            {
                return null;
            }
        }
    }

    public GameObject RemoveLast()
    {
        if (lsChaser.Count > 0)
        {
            GameObject one = lsChaser[lsChaser.Count - 1];

            lsChaser.RemoveAt(lsChaser.Count - 1);
            // RemoveLast neither rebatches nor returns the object to the pool; the caller owns it
            // afterwards.
            lsChaserPos.RemoveAt(lsChaserPos.Count - 1);
            return one;
        }
        return null;
    }

    public void DestroyLast()
    {
        if (lsChaser.Count > 0)
        {
            GameObject one = lsChaser[lsChaser.Count - 1];

            // The object goes back to the pool before both lists drop their last entry.
            WELRIRIO.scObjectPool.Instance.DestroyPooled(one);
            
            lsChaser.RemoveAt(lsChaser.Count - 1);
            lsChaserPos.RemoveAt(lsChaserPos.Count - 1);
        }
    }

    public void DestroyChaser(GameObject g)
    {
        GameObject one = lsChaser.Find(gg => gg == g);
        
        if (one != null)
        {
            // The index of the same object is used to remove the matching angle from lsChaserPos.
            int idx = lsChaser.FindIndex(0,lsChaser.Count,gg => gg == g);

            lsChaser.RemoveAt(idx);
            lsChaserPos.RemoveAt(idx);

            WELRIRIO.scObjectPool.Instance.DestroyPooled(one);
        }
    }

    public void DestroyLastAndRebatch()
    {
        DestroyLast();
        Rebatch();
    }

    public T CreateChaser<T>(GameObject g, T prefab) where T: Component
    {
        T created = WELRIRIO.scObjectPool.Instance.CreatedPooled<T>(g, prefab);
        InsertChaser(created.gameObject);
        
        return created;
    }

    public GameObject CreateChaser(GameObject g, GameObject prefab)
    {
        GameObject created = WELRIRIO.scObjectPool.Instance.CreatedPooled(g, prefab);
        InsertChaser(created);
        
        return created;
    }


    public void InsertChaser(GameObject obj)
    {
        lsChaser.Add(obj);
        // A new chaser starts at angle 0 and gets its real place from Rebatch, which keeps the
        // first chaser's angle; if the list was empty, the new chaser simply sits at 0.
        lsChaserPos.Add(0);
        Rebatch();

        // This event fires after Rebatch, so handlers see the final angles.
        if (EventOnCreatedChaser_AfterBatched != null)
        {
            EventOnCreatedChaser_AfterBatched(obj);
        }
    }

    GameObject pool_node = null;
    UISprite atlasani;
    UISpriteAnimation ani;

    void InitializeEveryTime(GameObject me)
    {
        Radius = initializeRadius;
        RevolutionSpeedPerSec = initializeRevolutionSpd;
    }

    float initializeRevolutionSpd;
    float initializeRadius;

    public float InitialRevolutionSpd
    {
        get { return initializeRevolutionSpd; }
    }

    public float InitialRadius
    {
        get { return initializeRadius; }
    }

    void Awake()
    {
        // Inspector values are captured here and written back in Start, so runtime changes to
        // Radius or speed last only until the next Start.
        initializeRadius = Radius;
        initializeRevolutionSpd = RevolutionSpeedPerSec;
    }

    public int Count
    {
        get
        {
            return lsChaser.Count;
        }
    }

    void OnDestroy()
    {
        Clear();
    }

    void Start()
    {
        InitializeEveryTime(gameObject);
    }

    void UpdateCyclingChasers()
    {
        for (int i = 0; i < lsChaserPos.Count; i++)
        {
            // Angles grow without wrapping; at 240 degrees per second and a 0.5 second frame, each
            // angle gains 120.
            lsChaserPos[i] += RevolutionSpeedPerSec * Time.deltaTime;
        }

        if (Count == 0)
        {
            return;
        }
        // With IfOnlyOneChaserPutItCenter set, a lone chaser sits on this object, 3 units lower in
        // z, instead of on the circle.
        if (Count == 1 && IfOnlyOneChaserPutItCenter)
        {
            if (lsChaser[0] != null)
            {
                lsChaser[0].transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 3f) + addrPosition;
            }
        }
        else
        {
            for (int i = 0; i < lsChaser.Count; i++)
            {
                if (lsChaser[i] != null)
                {
                    // The x and y offsets come from the angle and Radius, with z fixed at -3, and
                    // the result is shifted by this object's position and addrPosition.
                    lsChaser[i].transform.position = new Vector3(Mathf.Cos(Mathf.Deg2Rad * (lsChaserPos[i % lsChaserPos.Count])) * Radius, Mathf.Sin(Mathf.Deg2Rad * lsChaserPos[i % lsChaserPos.Count]) * Radius, -3f) + transform.position + addrPosition;
                }
            }
        }
    }
    public bool IfOnlyOneChaserPutItCenter;

    /// <summary>
    /// Running in LateUpdate places the chasers after this object's own Update movement for the
    /// frame.
    /// </summary>
    void LateUpdate()
    {
        UpdateCyclingChasers();
    }

    /* 주의 Async로 이동시키는 부분 수정시 같이 수정 해줄 것 */
    public void MoveAllChaserToOther(scCanHaveRollingChaser other)
    {
        while (Count != 0)
        {
            // Taking chasers from the end reverses their order on the receiving side. Each insert
            // rebatches other, so a moved chaser starts at angle 0 before the angles are spread.
            other.InsertChaser(RemoveLast());
        }
    }
}
