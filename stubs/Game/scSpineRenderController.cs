// Stands in for the Spine skeleton renderer wrapper: keeps the animation playing; nothing is drawn.
using UnityEngine;

public class scSpineRenderController : MonoBehaviour
{
	const float OnceSeconds = 1f;

	string basicAnimation;

	// the animation playing now
	public string CurrentAni { get; private set; }

	float onceLeft;

	public void Clear()
	{
		basicAnimation = null;
		CurrentAni = null;
		onceLeft = 0f;
	}

	public void Create(string prefabName, string skin, string anim, float size = 100f, scSpineRenderStage.Pair.ScaleSync sync = scSpineRenderStage.Pair.ScaleSync.X, bool b = true)
	{
		basicAnimation = anim;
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
		basicAnimation = anim;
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
			CurrentAni = basicAnimation;
		}
	}
}
