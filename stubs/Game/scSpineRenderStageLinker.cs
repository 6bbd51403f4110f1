// Stands in for the link from a scene object to its Spine render stage.
using UnityEngine;

public class scSpineRenderStageLinker : MonoBehaviour
{
	public scSpineRenderStage Stage;
}
