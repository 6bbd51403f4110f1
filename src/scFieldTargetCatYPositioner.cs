/*
 * Marker singleton with no behaviour; scFieldTargetCat copies its world Y at start.
 */
using WELRIRIO;
using UnityEngine;

public class scFieldTargetCatYPositioner : scSingleToneForMB<scFieldTargetCatYPositioner>
{

}
