using UnityEngine;

using WELRIRIO;

/// <summary>
/// Singleton that exposes the fish icon and add-button objects to other code.
/// </summary>
public class scFishIndicator : scSingleToneForMB<scFishIndicator>
{
    public GameObject Icon;
    public GameObject AddBtn;
}
