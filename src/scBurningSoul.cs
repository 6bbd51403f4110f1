/*
 * Moves an object in a wobbling orbit around a target GameObject, one step per frame. Each Update
 * rotates a hidden virtual position around the target by _AngleSpd degrees about a tilted axis. It
 * then either snaps that position to the revolution radius or eases it toward the radius, and
 * finally clamps the visible z into a band around the target's z. SetTarget starts or stops the
 * orbit and records the target's scCanHaveBurningSoul as owner, and RemoveFromOwner asks that
 * owner to drop this soul. The properties let other code override the randomized parameters chosen
 * in InitOnetime.
 */
using UnityEngine;
using WELRIRIO;

public class scBurningSoul : scAbsObjectPoolIgnoreNotBake
{
    public scCanHaveBurningSoul BurningSoulOwner;    

    public bool StaticRadius;

    bool stop = false;

    /// <summary>
    /// Randomizes the orbit. Angle speed falls in [4,5) or (-5,-4] degrees per frame. Radius
    /// becomes 0.3 to 0.4, but only when none has been set. The axis has a z part of 1 to 2 in
    /// either sign and x and y parts within ±0.5, and is normalized so it stays close to the z
    /// axis.
    /// </summary>
    void InitOnetime(GameObject me)
    {
        if (Random.value > 0.5f)
        {
            _AngleSpd = Random.value * 1f + 4f;

        }
        else
        {
            _AngleSpd = Random.value * -1f - 4f;
        }
        if (Mathf.Approximately(_RevolutionRadius, 0))
        {
            _RevolutionRadius = 0.3f + (Random.value) * 0.1f;
        }

        float AxisZ = Random.value + 1f;
        if (Random.value > 0.5f)
        {
            AxisZ *= -1f;
        }
        _Axis = new Vector3(Random.value - 0.5f, Random.value - 0.5f, AxisZ);
        if (_Axis.magnitude == 0)
        {
            _Axis = Vector3.up;
        }
        _Axis.Normalize();

        _chasingSpdRatio = 0.03f;

        stop = false;

        // Starting the virtual position at the current position keeps the first orbit step from
        // jumping.
        virtualPosition = transform.position;
	}

    [SerializeField] float _RevolutionRadius;
    [SerializeField] float _AngleSpd;
    [SerializeField] float _chasingSpdRatio;
    [SerializeField] Vector3 _Axis;
    
    void Awake()
    {
    }

    void Start()
    {
        stop = true;
        
        InitOnetime(gameObject);
    }

    void OnDestroy()
    {
        stop = true;

        InitOnetime(gameObject);
    }

    public float minzAddr = -1f;
    public float maxzAddr = 1f;
    private Vector3 CurrentTargetPosition;
    Vector3 lastRealPosition = new Vector3();
    /// <summary>
    /// Orbit position before the z clamp; it is kept separately so the clamp doesn't accumulate
    /// into the orbit.
    /// </summary>
    Vector3 virtualPosition = new Vector3();

    GameObject target = null;

    public bool HaveTarget
    {
        get {
            return target != null;
        }
    }

    void Update()
    {
        if (stop)
        {
            return;
        }
        if (target == null)
        {
            return;
        }

        // RotateAround turns the object as well as moving it, so the rotation is saved here and
        // restored after the step.
        Vector3 oldangle = transform.localEulerAngles;
        
        lastRealPosition = transform.position;
        
        // The step works from the virtual position, not from the clamped position shown last
        // frame.
        transform.position = virtualPosition;
        
        // _AngleSpd is applied as degrees per frame, not per second.
        transform.RotateAround(target.transform.position, _Axis, _AngleSpd);
        
        virtualPosition = transform.position;

        transform.localEulerAngles = oldangle;

        Vector3 directDir = virtualPosition - target.transform.position;
        // Vector from the virtual position to the point at _RevolutionRadius along the same
        // direction from the target; at distance 0.5 with radius 0.3 it points 0.2 inward.
        Vector3 angleDirVector = (target.transform.position + (directDir.normalized * _RevolutionRadius)) - (virtualPosition);
        if (StaticRadius)
        {
            virtualPosition = target.transform.position + (directDir.normalized * _RevolutionRadius);
        }
        else
        {
            // Closes a fixed fraction of the gap each frame; with ratio 0.03, a 0.2 gap shrinks by
            // 0.006 this frame.
            virtualPosition += angleDirVector * _chasingSpdRatio;
        }

        transform.position = virtualPosition;//새로 계산한 값으로 이동
                
        // Only the shown position is clamped to between target z plus minzAddr and target z plus
        // maxzAddr; virtualPosition keeps its own z.
        if (transform.position.z > target.transform.position.z + maxzAddr)
        {
            transform.position = new Vector3(virtualPosition.x, virtualPosition.y, target.transform.position.z + maxzAddr);
        }
        else if (transform.position.z < target.transform.position.z + minzAddr)
        {
            transform.position = new Vector3(virtualPosition.x, virtualPosition.y, target.transform.position.z + minzAddr);
        }
    }

    public void BeginFlashing()
    {
    }

    public void StopFlashing()
    {
    }

    public Vector3 LastDirectPosition 
    {
        get {
            // Displacement since the start of the last Update, flattened to x and y.
            Vector3 direct = transform.position - lastRealPosition;
            direct.z = 0f;
            return direct;

        }
    }

    public void SetTarget(GameObject newTarget)
    {
        target = newTarget;

        if (target != null)
        {
            BurningSoulOwner = target.GetComponent<scCanHaveBurningSoul>();
            // Resetting the virtual position to the current spot makes the orbit around the new
            // target begin from where the object already is.
            virtualPosition = transform.position;
        }
        else
        {
            BurningSoulOwner = null;
        }
    }

    public void RemoveFromOwner()
    {
        if (target != null)
        {
            scCanHaveBurningSoul chaser = target.GetComponent<scCanHaveBurningSoul>();
            if (chaser != null)
            {
                chaser.Remove(this);
            }
        }
    }

    public float RevolutionRadius
    {
        get { return _RevolutionRadius; }
        set { _RevolutionRadius = value; }
    }

    public float AngleSpd
    {
        get { return _AngleSpd; }
        set { _AngleSpd = value; }
    }

    public Vector3 RevolutionAxis
    {
        get { return _Axis; }
        set { _Axis = value; }
    }

    public float ChasingSpeedRatioOfDistance
    {
        get { return _chasingSpdRatio; }
        set { _chasingSpdRatio = value; }
    }
}
