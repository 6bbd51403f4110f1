/*
 * Drives one homing laser shot. It first orbits its owner as a burning soul; once it has a live
 * Target, it flies toward it through its scVelocity and scores its Damage on arrival. Start
 * launches the MyLife coroutine and creates a helper object under the laser's parent. MyLife
 * registers the laser with scSkillHomingLaserMaster, which assigns targets. Arrival returns the
 * laser to the pool, and OnDestroy undoes the setup: it unregisters the laser, hides the trail,
 * re-enables velocity, destroys the helper and resets Damage.
 */
using UnityEngine;
using WELRIRIO;
using System.Collections;

public class scSkillHomingLaser : scAbsObjectPoolIgnoreNotBake
{
    CoroutineClass life;

    public GameObject content = null;
    public Transform Target = null;
    public scSkillHomingLaserMaster MyMaster = null;

    [SerializeField]
    long _damage = 0L;

    [SerializeField]
    UISprite head_of_laser;

    public scBurningSoul BurningSoul;
    public scVelocity Velo;

    public GameObject Owner;

	// Use this for initialization
	void Start ()
    {
        // Stops any coroutine left from an earlier life before starting a new one.
        life.StopIfNotNull();
        life = MyLife().VPlay();

        // The helper shares the laser's parent, so its local position is measured in that parent's
        // space.
        g_target = new GameObject();
        g_target.name = "LaserTarget";
        g_target.transform.parent = transform.parent;
        g_target.transform.position = transform.position;
	}

    GameObject g_target = null;

    void OnDestroy()
    {
        scSoundPlayer.Instance.PlayNear(HDModel.eSOUND.Item_CoinGet);

        if (scSkillHomingLaserMaster.Instance != null)
        {
            scSkillHomingLaserMaster.Instance.Remove(this);
        }

        TrailOn(false);
        Velo.enabled = true;

        g_target.DestroyGameObject();
        life.StopIfNotNull();
        life = null;
        // If Damage was nonzero, the setter runs and returns the head and trail to factor 1.
        Damage = 0;
    }

    //트레일의 모양과 레이저의 모양을 달라질수 있으니 함수화
    public long Damage
    {
        get
        {
            return _damage;
        }
        set
        {
            if (_damage != value)
            {
                _damage = value;

                // The value is capped at MaxLaserHeadScore, and any value of 2 or less becomes 1;
                // Damage 2 therefore gives factor 1 and an unscaled head.
                long target_value = _damage;

                if (target_value > RefTable.StubValues.MaxLaserHeadScore)
                {
                    target_value = RefTable.StubValues.MaxLaserHeadScore;
                }

                if (target_value <= 2)
                {
                    target_value = 1;
                }
                float factor = Mathf.Pow(target_value, RefTable.StubValues.LaserHeadScalerPow);

                head_of_laser.transform.localScale = Vector3.one * factor;
                // The trail width follows the same factor as the head, at 0.02 for factor 1.
                _trail.GetComponent<TrailRenderer>().startWidth = 0.02f * factor;
            }
        }
    }

    [SerializeField]
    Transform _trail;

    public void TrailOn(bool b)
    {
        _trail.gameObject.SetActive(b);
        // Clearing drops trail points left from earlier positions, so the trail restarts from
        // where it is now.
        _trail.GetComponent<TrailRenderer>().Clear();
    }

    IEnumerator MyLife()
    {
        scBurningSoul bs = GetComponent<scBurningSoul>();

        // Orbit radius becomes 0.1 to 0.2, and angle speed 180 to 360 degrees per step in a random
        // direction.
        bs.RevolutionRadius = Random.value * 0.1f + 0.1f;
        bs.AngleSpd = Random.value * 180 + 180;
        bs.AngleSpd *= (Random.value > 0.5f) ? 1 : -1;

        Vector3 old = _trail.position;
        // The trail is moved to the z of the front-effect camera.
        _trail.position = new Vector3(old.x, old.y, scSingleToneForMB<scCameraForFrontEffect>.Instance.transform.position.z);
        TrailOn(true);

        Target = null;

        scSkillHomingLaserMaster.Instance.Add(this);

        float sqr_bound_diagonitic = scUIRoot.Instance.WidthInLocal * scUIRoot.Instance.WidthInLocal + scUIRoot.Instance.HeightInLocal * scUIRoot.Instance.HeightInLocal;
        float bound_digonatic = Mathf.Sqrt(sqr_bound_diagonitic);
     
        float waittime = 0.2f;
        while (true)
        {
            // Nothing moves while the game is paused, but the loop still yields every frame.
            if (scPause.IsPlaying)
            {
                if (scObjectPool.IsAlive(Target))
                {
                    // Leaving the orbit: the soul is taken off its owner, and the velocity takes
                    // over steering.
                    bs.RemoveFromOwner();
                    Velo.enabled = true;
                    g_target.transform.position = Target.transform.position;

                    // Direction in the parent's local space, flattened to the xy plane.
                    Vector3 targetdir = (g_target.transform.localPosition) - (Velo.transform.localPosition);
                    targetdir.z = 0;

                    Vector3 normalL = targetdir.normalized;
                    float distance = targetdir.sqrMagnitude;
                    // 540 degrees in radians, so turning is limited to 540 degrees per second,
                    // doubled in the near range.
                    float angle = 180 * 3 * Mathf.Deg2Rad;

                    scCanHaveBurningSoul scan = Target.GetComponent<scCanHaveBurningSoul>();

                    // If the target can hold souls, the laser's BurningSoul is moved from its
                    // current owner onto the target.
                    if (scan != null)
                    {
                        if (BurningSoul.BurningSoulOwner != scan)
                        {
                            if (BurningSoul.BurningSoulOwner != null)
                            {
                                BurningSoul.BurningSoulOwner.Remove(BurningSoul);
                            }

                            scan.Add(BurningSoul);
                        }
                    }

                    // distance is squared. Beyond 250 units the laser turns slowly at speed 2000;
                    // within 10 units it scores and returns to the pool; in between it turns twice
                    // as fast at speed 1000.
                    if (distance > 250 * 250)
                    {
                        Velo.velocity = Vector3.RotateTowards(Velo.velocity, targetdir, angle * Time.deltaTime, 0);

                        Velo.velocity = Velo.velocity.normalized * 2000f;
                    }
                    else if (distance < 10 * 10)
                    {
                        scScoreGainTextForBoard.GetInstance().AddScore((int)Damage);

                        scObjectPool.Instance.DestroyPooled(this);
                    }
                    else
                    {
                        Velo.velocity = Vector3.RotateTowards(Velo.velocity, targetdir, angle * Time.deltaTime * 2, 0);

                        Velo.velocity = Velo.velocity.normalized * 1000f;
                    }
                }
                else
                {
                    if (BurningSoul.BurningSoulOwner == null)
                    {
                        if (bs.HaveTarget == false)
                        {
                            // With no target and no orbit, the laser joins its Owner's souls and
                            // disables its velocity, so it circles the owner until a target is
                            // set.
                            if (Owner != null && Owner.GetComponent<scCanHaveBurningSoul>() != null)
                            {
                                Owner.GetComponent<scCanHaveBurningSoul>().Add(bs);
                                Velo.enabled = false;
                            }
                        }
                    }
                }
            }   

            yield return null;
        }
    }
}
