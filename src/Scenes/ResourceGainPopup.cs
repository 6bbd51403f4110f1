// MainScene's resource-gain popup (scResourceGainPopup): what a coupon or the daily reward gave. "GainOK" closes it.
using UnityEngine;
using static SceneKit;

public static class ResourceGainPopup
{
	public static void Build(Transform ui)
	{
		var popup = Make<scResourceGainPopup>("ResourceGainPopup", ui);
		var scroller = popup.gameObject.AddComponent<scResourceGainPopupScroller>();
		// The contents start inactive; the popup shows and hides them through popup.Contents.
		var contents = Obj("ResourceGainContents", popup, 0f, 0f, false);
		popup.Contents = contents;

		var area = Obj("ResourceGainArea", contents);
		var trigger = area.AddComponent<UIEventTrigger>();
		// Pressing and releasing the area drive the scroller, which moves the text label.
		On(trigger.onPress, scroller, "Touch");
		On(trigger.onRelease, scroller, "Release");
		var text = Label("ResourceGainText", area, "", 0f, 180f);
		Set(scroller, "lbScroller", text);
		// The scroll window runs from y 180, where the text starts, down to -140, which gives 320
		// units.
		Set(scroller, "LU", Obj("ResourceGainTop", area, 0f, 180f).transform);
		Set(scroller, "RB", Obj("ResourceGainBottom", area, 0f, -140f).transform);
		Set(scroller, "tempTracker", Obj("ResourceGainTracker", area).transform);

		// GainOK at -200 sits below the window's bottom at -140, so it is not covered by the
		// scrolling text.
		Button("GainOK", contents, popup, "Close", 0f, -200f);
	}
}
