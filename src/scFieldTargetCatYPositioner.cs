using WELRIRIO;
using UnityEngine;
using UnityEngineInternal;

public class scFieldTargetCatYPositioner : scSingleToneForMB<scFieldTargetCatYPositioner>
{

}
