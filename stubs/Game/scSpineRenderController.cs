// Stands in for the Spine skeleton renderer wrapper: remembers skeleton, skin and animation; nothing is drawn.
using UnityEngine;

public class scSpineRenderController : MonoBehaviour
{
	const float OnceSeconds = 1f;

	public string Skeleton { get; private set; }
	public string Skin { get; private set; }
	public string BasicAnimation { get; private set; }
	public float Size { get; private set; }
	public scSpineRenderStage.Pair.ScaleSync ScaleSync { get; private set; }

	// the animation playing now
	public string CurrentAni { get; private set; }

	float onceLeft;

	public void Clear()
	{
		Skeleton = null;
		Skin = null;
		BasicAnimation = null;
		CurrentAni = null;
		onceLeft = 0f;
	}

	public void Create(string prefabName, string skin, string anim, float size = 100f, scSpineRenderStage.Pair.ScaleSync sync = scSpineRenderStage.Pair.ScaleSync.X, bool b = true)
	{
		Skeleton = prefabName;
		Skin = skin;
		Size = size;
		ScaleSync = sync;
		BasicAnimation = anim;
		CurrentAni = anim;
		onceLeft = 0f;
	}

	// Plays anim once (about a second of game time), then the basic animation again.
	public void SetAnimationOnce(string anim)
	{
		CurrentAni = anim;
		onceLeft = OnceSeconds;
	}

	// Sets the basic animation; it shows now if replaceNow or if no once-animation is playing.
	public void SetAnimationBasic(string anim, bool replaceNow = false)
	{
		BasicAnimation = anim;
		if (replaceNow || onceLeft <= 0f)
		{
			onceLeft = 0f;
			CurrentAni = anim;
		}
	}

	// follows the owner's flip/scale in the real renderer; nothing to do here
	public void Sync()
	{
	}

	void Update()
	{
		if (onceLeft <= 0f)
			return;
		onceLeft -= Time.deltaTime;
		if (onceLeft <= 0f)
		{
			onceLeft = 0f;
			CurrentAni = BasicAnimation;
		}
	}
}
