/*
 * Grows or shrinks the object's uniform scale linearly, from its current x scale to a target scale
 * over a set time; Start resets the scale to 100.
 */
using UnityEngine;

public class scBurningSoulTimeScaling : MonoBehaviour
{
    float timeLimit = 0;
    float acctime = 0;

    float beginScale = 0;
    float targetScale = 0;
    float diff = 0;

    public float TargetScale { get { return targetScale; } }

    public void InitializeTransform()
    {
        transform.localScale = new Vector3(100f, 100f, 100f);
    }

    public void SetTargetTransform(float targetscale, float time)
    {
        targetScale = targetscale;
        beginScale = transform.localScale.x;
        diff = targetScale - beginScale;
        timeLimit = time;
        acctime = 0;
    }

    void Start()
    {
        timeLimit = 0;
        acctime = 0;

        InitializeTransform();
    }

  
    void Update()
    {
        acctime += Time.deltaTime;
        if (acctime < timeLimit)
        {
            // Linear step: going from 100 toward 50 over 2 seconds gives 75 at one second.
            transform.localScale = new Vector3(beginScale + diff * acctime / timeLimit, beginScale + diff * acctime / timeLimit, beginScale + diff * acctime / timeLimit);
        }
        else if (acctime - Time.deltaTime < timeLimit)
        {
            transform.localScale = new Vector3(targetScale, targetScale, targetScale);
        }
    }
}
