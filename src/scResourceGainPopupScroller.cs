/*
 * Scrolls the reward popup's text vertically by drag. Touch and Release switch the drag on and
 * off. While it is on, Update moves the label by the pointer's vertical movement since the drag
 * began and clamps it against the LU and RB markers. LU's y is the top edge and RB's y is the
 * bottom edge. Reset puts new text at the top.
 */
using UnityEngine;
using WELRIRIO;

public class scResourceGainPopupScroller : MonoBehaviour {

	[SerializeField]
	Transform LU, RB;

	[SerializeField]
	UILabel lbScroller;

	[SerializeField]
	Transform tempTracker;
	bool Touched = false;

	Vector3 veginpos,
	veginScrollerPos;

	/// <summary>
	/// The value 0 makes the next touched frame record the start point, and 1 means a drag is under
	/// way.
	/// </summary>
	int firsttime = 0;

	public void Reset(string str)
	{
		lbScroller.text = str;
		// The label's top edge is lined up with LU.
		lbScroller.transform.localPosition = LU.localPosition;
	}

	public void Touch()
	{
		Touched = true;
		firsttime = 0;
	}
	public void Release()
	{
		Touched = false;
		firsttime = 0;
	}

	void Update()
	{
		if (Touched)
		{
			if (firsttime == 0)
			{
				// The shared touch input is suppressed while dragging starts, and the pointer is
				// copied into tempTracker's local space.
				scTouchInputter.Instance.SurpressUpdate();
				tempTracker.Put2DOnly(scTouchInputter.Instance.MouseTracker);
				veginpos = tempTracker.localPosition;
				veginScrollerPos = lbScroller.transform.localPosition;

				firsttime = 1;
			} else {
				tempTracker.Put2DOnly(scTouchInputter.Instance.MouseTracker);
				Vector3 distance = tempTracker.localPosition - veginpos;

				// Only vertical movement scrolls.
				float y = distance.y;

			lbScroller.transform.localPosition = veginScrollerPos + Vector3.up * y;
			float tb_height = (LU.transform.localPosition.y - RB.transform.localPosition.y);
			
				// Text that fits the box is kept fully inside it. With LU at 100, RB at -100 and a
				// height of 50, the label's top stays within -50 to 100.
				if (lbScroller.height <= tb_height)
				{
					if (lbScroller.transform.localPosition.y - lbScroller.height < RB.transform.localPosition.y)
					{
						lbScroller.transform.localPosition = new Vector3(lbScroller.transform.localPosition.x,
						                                                 lbScroller.height + RB.transform.localPosition.y,
						                                                 lbScroller.transform.localPosition.z);							
					}

					if (lbScroller.transform.localPosition.y > LU.transform.localPosition.y)
					{
						lbScroller.transform.localPosition = new Vector3(lbScroller.transform.localPosition.x,
						                                                 LU.transform.localPosition.y,
						                                                 lbScroller.transform.localPosition.z);							
					}
				}
				else
				{
					// Text taller than the box must always cover it: its top stays at or above LU
					// and its bottom at or below RB. With height 300 and the same markers, the top
					// stays within 100 to 200.
					if (lbScroller.transform.localPosition.y < LU.transform.localPosition.y)
					{
						lbScroller.transform.localPosition = new Vector3(lbScroller.transform.localPosition.x,
						                                                 LU.transform.localPosition.y,
						                                                 lbScroller.transform.localPosition.z);							
					}

					if (lbScroller.transform.localPosition.y - lbScroller.height > RB.transform.localPosition.y)
					{
						lbScroller.transform.localPosition = new Vector3(lbScroller.transform.localPosition.x,
						                                                 RB.transform.localPosition.y + lbScroller.height,
						                                                 lbScroller.transform.localPosition.z);							
					}
				}
			}
		}
	}



}
