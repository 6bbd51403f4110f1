using UnityEngine;

namespace WELRIRIO
{
	// The maker's view base; only its button type is used.
	public class HDViewController : MonoBehaviour
	{
		public class HDButton : MonoBehaviour
		{
			public void SetEnable(bool b)
			{
				enabled = b;
			}
		}
	}
}
