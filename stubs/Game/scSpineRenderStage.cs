// Stands in for the Spine render stage (the off-screen stage that draws skeletons in order): it only keeps the order.
using System.Collections.Generic;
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

	// the controllers in draw order after the last Sort (front last)
	public List<scSpineRenderController> Order = new List<scSpineRenderController>();

	// Orders the active controllers by key, ascending.
	public void Sort(Util.DelegateParam<decimal, scSpineRenderController> key)
	{
		var list = new List<scSpineRenderController>(FindObjectsOfType<scSpineRenderController>());
		var keys = new Dictionary<scSpineRenderController, decimal>();
		foreach (var c in list)
			keys[c] = key(c);
		list.Sort((a, b) => keys[a].CompareTo(keys[b]));
		Order = list;
	}
}
