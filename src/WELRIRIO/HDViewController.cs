using UnityEngine;

namespace WELRIRIO
{
	// The maker's view base; only its button type is used.
	public class HDViewController : MonoBehaviour
	{
		public class HDButton : MonoBehaviour
		{
			// On/off; an off button takes no taps (NGUI: UIButton.isEnabled, here the UIButton on the same object).
			public void SetEnable(bool b)
			{
				enabled = b;
				UIButton ub = GetComponent<UIButton>();
				if (ub != null)
					ub.enabled = b;
			}
		}
	}
}
