using UnityEngine;

namespace WELRIRIO
{
	// A fill gauge; amount runs from 0 to 1.
	public class scGauge : MonoBehaviour
	{
		public float amount;
	}
}
