/*
 * When FollowChosenCat is on, slides the field pivot each frame so the selected cat moves toward
 * world x zero. Wait pauses this for a time that ignores game pause, and calling it again cancels
 * the running wait.
 */
using UnityEngine;
using WELRIRIO;
using static WELRIRIO.Util;

public class scFieldScroller : scSingleToneForMB<scFieldScroller>
{
	CoroutineClass cc;

	[SerializeField]
	private Transform Pivot;
	
	public void Wait(float sec)
	{
		cc.StopIfNotNull();
		cc = wait(sec).VPlay();
		cc.SetFinishFunction(() =>
		{
			waiting = false;
		});
	}

	bool waiting;
	System.Collections.IEnumerator wait(float sec)
	{
		waiting = true;
		yield return CWait.ForSeconds_IgnorePause(sec);
	}
		


	public void ScrollToCatOnce(scFieldItem scat = null)
	{
		if (scat == null)
		{
			scat = scEventRecverSingleton<scFieldItemSelectorManager>.Instance.SelectedCat;
		}

		if (scat != null)
		{
			// This shifts the pivot by the cat's full offset in one step.
			float dist = -scat.transform.position.x;
			Pivot.position += new Vector3(dist, 0);
		}
	}

	private void Update()
	{
		if (WELRIRIO.RefTable.StubValues.FollowChosenCat)
		{
			if (waiting)
			{
				//Wait 상태일 경우 기존 움직임을 유지하는 것으로
				return;
			}

			var selected = scEventRecverSingleton<scFieldItemSelectorManager>.Instance.SelectedCat;

			if (selected != null)
			{
				// Each frame moves 2% of the remaining offset, so a cat at x 5 shifts the pivot by
				// -0.1. Once the offset is under 0.01 it closes exactly.
				float dist = -selected.transform.position.x;
				if (dist.Vabs() < 0.01f)
				{
					Pivot.position += new Vector3(dist, 0);
				}
				else
				{
					Pivot.position += new Vector3(dist * 0.02f, 0);
				}
			}
		}
	}
}
