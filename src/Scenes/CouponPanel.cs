// MainScene's coupon panel (scCouponMain): "Coupon" in the settings opens it; the code goes into "CouponInput",
// "CouponOK" submits it, "CouponCancel" closes.
using UnityEngine;
using static SceneKit;

public static class CouponPanel
{
	public static void Build(Transform ui)
	{
		var coupon = Make<scCouponMain>("CouponPanel", ui);
		coupon.Content = Obj("CouponContent", coupon, 0f, 0f, false);
		Sprite("CouponBackground", coupon.Content, "popup_back", 600, 400);
		Set(coupon, "lb_input", Label("CouponInput", coupon.Content, "", 0f, 60f));
		NicknamePanel.Caption(Button("CouponOK", coupon.Content, coupon, "WhenSubmit", -140f, -120f), "OK");
		NicknamePanel.Caption(Button("CouponCancel", coupon.Content, coupon, "Close", 140f, -120f), "Cancel");
	}
}
