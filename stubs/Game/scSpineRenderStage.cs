// Stands in for the Spine render stage (the off-screen stage that draws skeletons in order): nothing is drawn, so there is nothing to order.
using UnityEngine;
using WELRIRIO;

public class scSpineRenderStage : MonoBehaviour
{
	public class Pair
	{
		public enum ScaleSync
		{
			X,
			Y,
		}
	}

	public void Sort(Util.DelegateParam<decimal, scSpineRenderController> key)
	{
	}
}
