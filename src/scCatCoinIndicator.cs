using UnityEngine;

using WELRIRIO;


/// <summary>
/// Singleton that exposes the cat coin icon and add-button objects to other code.
/// </summary>
public class scCatCoinIndicator : scSingleToneForMB<scCatCoinIndicator>
{
    public GameObject Icon;
    public GameObject AddBtn;
}
