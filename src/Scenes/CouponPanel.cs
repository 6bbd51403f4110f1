// MainScene's coupon panel (scCouponMain): "Coupon" in the settings opens it; the code goes into "CouponInput",
// "CouponOK" submits it, "CouponCancel" closes.
using UnityEngine;
using static SceneKit;

public static class CouponPanel
{
	public static void Build(Transform ui)
	{
		InputForm(Make<scCouponMain>("CouponPanel", ui), "Coupon");
	}
}
