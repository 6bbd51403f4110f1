using UnityEngine;

using WELRIRIO;

/// <summary>
/// Empty singleton MonoBehaviour that lets other code reach this object through Instance.
/// </summary>
public class scScoreIndicatorLaserTarget : scSingleToneForMB<scScoreIndicatorLaserTarget>
{
}
