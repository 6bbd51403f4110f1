/*
 * Declares singleton panel components; the two front panels expose their own transform through
 * IEffectPanel and hold two scOutCameraLinker references, while scEffectPanelBack only provides
 * the singleton.
 */
using UnityEngine;

namespace WELRIRIO
{
    public class scEffectPanelFront : scSingleToneForMB<scEffectPanelFront>, IEffectPanel
    {
        public scOutCameraLinker OutCamAdditive;
        public scOutCameraLinker OutCamNormal;

        public Transform GetTransform()
        {
            return transform;
        }

    }


    public class scEffectPanelBack : scSingleToneForMB<scEffectPanelBack>
    {

    }
}

public class scEffectPanelFrontOfUI : WELRIRIO.scSingleToneForMB<scEffectPanelFrontOfUI>, IEffectPanel
{
    public scOutCameraLinker OutCamAdditive;
    public scOutCameraLinker OutCamNormal;

    public Transform GetTransform()
    {
        return transform;
    }
}
