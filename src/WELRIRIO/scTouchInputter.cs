using UnityEngine;

namespace WELRIRIO
{
	// Reads the pointer once per frame. MousePosGlobal is the pointer in world units, with NGUI's
	// convention: world = (screen - screen / 2) * 2 / Screen.height.
	public class scTouchInputter : scSingleToneForMB<scTouchInputter>
	{
		public Vector2 MousePosGlobal { get; private set; }
		public bool IsPressed { get; private set; }    // held now
		public bool IsDragging { get; private set; }   // held and moved since the press
		public bool IsReleseNow { get; private set; }  // released this frame

		Vector2 pressPos;
		bool moved;
		int surpressedFrame = -1;
		Transform tracker;

		// a transform that follows the pointer
		public Transform MouseTracker
		{
			get
			{
				if (tracker == null)
				{
					var go = new GameObject("MouseTracker");
					go.transform.parent = transform;
					tracker = go.transform;
					tracker.position = MousePosGlobal;
				}
				return tracker;
			}
		}

		// true in a frame in which a consumer asked the others to leave the pointer alone
		public bool IsSurpressed
		{
			get { return surpressedFrame == Time.frameCount; }
		}

		public void SurpressUpdate()
		{
			surpressedFrame = Time.frameCount;
		}

		static Vector2 ToWorld(Vector3 screen)
		{
			float h = Screen.height > 0 ? Screen.height : 1;
			float w = Screen.width;
			return new Vector2((screen.x - w * 0.5f) * 2f / h, (screen.y - h * 0.5f) * 2f / h);
		}

		void Update()
		{
			MousePosGlobal = ToWorld(Input.mousePosition);
			bool held = Input.GetMouseButton(0);

			if (Input.GetMouseButtonDown(0))
			{
				pressPos = MousePosGlobal;
				moved = false;
			}
			if (held && !moved && (MousePosGlobal - pressPos).magnitude > 0.0001f)
				moved = true;

			IsReleseNow = Input.GetMouseButtonUp(0);
			IsPressed = held;
			IsDragging = held && moved;
			if (!held)
				moved = false;

			if (tracker != null)
				tracker.position = new Vector3(MousePosGlobal.x, MousePosGlobal.y, tracker.position.z);
		}
	}
}
