using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WELRIRIO;

/// <summary>
/// Spawns pooled particle objects around this transform while the component is enabled. OnEnable
/// starts a static coroutine with MySetting, and OnDisable stops it. Each round spawns a random
/// number of particles on a ring, with optional scale and random velocity, then waits GenerateTerm
/// ignoring pause. Velocity ranges, radius range and scaling are read once at start. Count, MaxGen
/// and prefabs are read every round. On reaching MaxGen, the component disables itself or returns
/// its object to the pool.
/// </summary>
public class scParticleGeneratorNew : MonoBehaviour
{
    [System.Serializable]
    public class Setting
    {
        /// <summary>
        /// Each particle picks one prefab at random from this list.
        /// </summary>
        public List<GameObject> GeneratingPrefabs;

        /// <summary>
        /// At (1,1), particle scale is left alone; any other value is assigned to localScale.
        /// </summary>
        public Vector2 StartScale = new Vector2(1, 1);

        /// <summary>
        /// Each axis of velocity and acceleration is drawn uniformly between its min and max. If
        /// all four vectors are zero, no scVelocity is attached.
        /// </summary>
        public Vector2 MinVelo;
        public Vector2 MaxVelo;
        public Vector2 MinAccel;
        public Vector2 MaxAccel;

        /// <summary>
        /// Zero or less means no limit. A positive value ends generation once that many particles
        /// exist.
        /// </summary>
        public int MaxGen = 0;
        int CurrentGenerated = 0;

        /// <summary>
        /// Per-round count, drawn inclusively, for example 2 to 4.
        /// </summary>
        public int MinNumberOneTime = 1;
        public int MaxNumberOneTime = 1;

        /// <summary>
        /// The distance from the centre is drawn uniformly between these two values.
        /// </summary>
        public float GenerateMinRadius = 50;
        public float GenerateMaxRadius = 100;

        /// <summary>
        /// Seconds between rounds. A value close to zero waits a single frame instead.
        /// </summary>
        public float GenerateTerm = 0.1f;

        /// <summary>
        /// When null, particles are parented to the front effect panel.
        /// </summary>
        public Transform ParentIfNullEffectFront;

        public bool DontStopIfComponentIsVanished;

        /// <summary>
        /// On reaching MaxGen, disables this component instead of returning its object to the pool.
        /// </summary>
        public bool DisableComponentInsteadDestroy;

        /// <summary>
        /// Points the velocity away from the generator's centre while keeping its drawn speed.
        /// </summary>
        public bool ParticlesMovesOnlyOuter;

        /// <summary>
        /// Rotates each particle so its local up follows the velocity.
        /// </summary>
        public bool ParticleUpToFirstSpeed;

        /// <summary>
        /// Pause-ignoring delay before the first round.
        /// </summary>
        public float beginDelay;
    }

    public Setting MySetting;

    CoroutineClass cc;
    
    void OnEnable()
    {
        // Each enable starts a fresh coroutine. The previous one was stopped in OnDisable.
        cc = ParticleGenerator(MySetting, this).VPlay();
    }

    void OnDisable()
    {
        cc.StopIfNotNull();
    }

    static IEnumerator ParticleGenerator(Setting s, scParticleGeneratorNew from)
    {
        // Waiting one frame lets code that enabled the component set MySetting first.
        yield return null;
        if (!from.IsActiveSmart())
            yield break;

        // With effects off, nothing spawns, but the component stays enabled.
        if (LoginCache.EffectOff)
            yield break;

        CWait w = new CWait();
        w.IgnorePause = true;

        Vector2 velodist = s.MaxVelo - s.MinVelo;
        Vector2 accdist = s.MaxAccel - s.MinAccel;
        float rdist = s.GenerateMaxRadius - s.GenerateMinRadius;
        bool isVelocityExist = true;

        if (s.MaxVelo.IsZero() && s.MinVelo.IsZero() && s.MaxAccel.IsZero() && s.MinAccel.IsZero())
        {
            isVelocityExist = false;
        }

        if (!Mathf.Approximately(s.beginDelay, 0.0f))
            yield return CWait.ForSeconds_IgnorePause(s.beginDelay);

        if (!from.IsActiveSmart())
            yield break;

        Transform parent = s.ParentIfNullEffectFront;

        if (parent == null)
        {
            parent = scEffectPanelFront.Instance.transform;
        }

        // Scale is touched only when it differs from 1, to avoid overwriting each prefab's own
        // scale.
        bool scaling = false;
        if (!Mathf.Approximately(s.StartScale.x, 1.0f)
            || !Mathf.Approximately(s.StartScale.y, 1.0f))
        {
            scaling = true;
        }

        bool zerodelay = Mathf.Approximately(s.GenerateTerm, 0.0f);
        int generating_count = 0;
        while (true)
        {
            // Checked every round, so destroying or disabling the component stops generation at
            // the next round.
            if (from == null || !from.enabled)
                yield break;

            // 한큐에 생성될 개수 랜덤정하기
            int count = Util.GetRandomNumberIntInclusive(s.MinNumberOneTime, s.MaxNumberOneTime);
            for (int i = 0; i < count; ++i)
            {
                // 생성할 대상 랜덤 선정
                GameObject generating_prefab =
                s.GeneratingPrefabs.GetRandomElem();
                // generate
                GameObject obj =
                    scObjectPool.Instance.CreatedPooled(parent, generating_prefab);

                if (scaling)
                {
                    obj.transform.localScale = s.StartScale;
                }

                // 기준 랜덤 위치 구하기, from 원점에서 시작하려면 비활성화
                float radius = s.GenerateMinRadius + Random.value * rdist;
                float angle = Random.value * 2 * Mathf.PI;
                Vector3 origin_pos =
                    new Vector3(radius * Mathf.Cos(angle),
                    radius * Mathf.Sin(angle),
                    0
                    );

                obj.transform.Put2DOnly(from);
                // The ring offset is added after the particle is placed at the generator.
                obj.transform.localPosition += origin_pos;

                obj.ResetAllTweensAndPlay();

                if (isVelocityExist)
                {
                    // 초기값 속도와 가속 설정
                    scVelocity scv = obj.GetOrCreateComponent<scVelocity>();

                    // For example, MinVelo (-10,0) and MaxVelo (10,20) give a velodist of (20,20),
                    // and Random.value 0.25 on x gives -5.
                    scv.velocity = new Vector3(
                    s.MinVelo.x + velodist.x * Random.value,
                    s.MinVelo.y + velodist.y * Random.value,
                    0
                    );
                    scv.accel = new Vector3(
                        s.MinAccel.x + accdist.x * Random.value,
                        s.MinAccel.y + accdist.y * Random.value,
                        0
                        );
                    // Particles keep moving during pause, as does the generator.
                    scv.IgnorePause = true;

                    if (s.ParticlesMovesOnlyOuter)
                    {
                        float prev = scv.velocity.magnitude;
                        Vector3 pvec = scv.transform.position - from.transform.position;
                        pvec.z = 0.0f;
                        scv.velocity = pvec.normalized * prev;
                    }

                    if (s.ParticleUpToFirstSpeed)
                    {
                        scv.transform.up = scv.velocity;
                    }
                }
                ++generating_count;

                // The total is capped mid-round. For example, with MaxGen 5 and 3 per round, the
                // rounds spawn 3 and then 2.
                if (s.MaxGen > 0 && generating_count >= s.MaxGen)
                    break;
            }

            if (s.MaxGen > 0 && generating_count >= s.MaxGen)
            {
                yield return null;

                // to prevent object sudden destroy
                if (!from.IsActiveSmart())
                    yield break;

                if (s.DisableComponentInsteadDestroy)
                {
                    from.enabled = false;
                }
                else
                {
                    // Returns this component's object to the pool, which ends this generator and
                    // takes the object out of the scene.
                    scObjectPool.Instance.DestroyPooled(from);
                }
                yield break;
            }

            if (zerodelay)
            {
                yield return null;
            }
            else
            {
                // Uses the pause-ignoring CWait, so rounds continue while the game is paused.
                w.Reset(s.GenerateTerm);
                while (w.NotYet)
                    yield return null;

                if (!from.IsActiveSmart())
                    yield break;
            }
        }
    }
}
