/*
 * Drives a collected resource particle: it wobbles, brakes, then flies to the matching on-screen
 * indicator icon and destroys itself. mainloop runs the wobble loop alongside its own steps and
 * stops it once the flight is handed to scMover.
 */
using UnityEngine;
using System.Collections;
using WELRIRIO;

public class scResourceParticleGoingToTheirPosition : MonoBehaviour
{
	[SerializeField]Defines.ResourceType rt;
	public Defines.ResourceType ResourceType {
		get { return rt; }
	}

	private void Start ()
	{
		mainloop().VPlay();
	}

	IEnumerator loop ()
	{
		var addr = Random.value;
		while (true) {
			var w = new CWait(0.2f);
			while (w.NotYet) {
				// addr is a random offset in [0, 1), so each particle swings out of phase; the z
				// angle follows a half sine over each 0.2 s cycle, scaled to plus or minus 360
				// degrees.
				transform.localEulerAngles = new Vector3(1, 1, Mathf.Sin(addr + w.FlowedRatio * Mathf.PI) * 360f);
				yield return null;
			}
			yield return null;
		}
	}

	private void OnDestroy ()
	{
		switch (ResourceType) {
			case Defines.ResourceType.Fish:
				scSoundPlayer.Instance.PlayNear(HDModel.eSOUND.Item_PowerRegened);
				break;
		}
	}

	IEnumerator mainloop ()
	{
		var cc = loop().VPlay();
		yield return CWait.ForSeconds(0.3f);
		GameObject icon = null;
		switch (ResourceType) {
			case Defines.ResourceType.CatCoin:
				icon = scCatCoinIndicator.Instance.Icon;
				break;
			case Defines.ResourceType.Fish:
				icon = scFishIndicator.Instance.Icon;
				break;
		}
		if (icon != null) {
			var velo = GetComponent<scVelocity>();
			if (velo != null) {
				velo.accel = Vector3.zero;
				while (velo.velocity.sqrMagnitude > Mathf.Pow(100, 2)) {
					velo.velocity *= 0.9f;
					yield return null;
				}
				velo.ResetTo0();
				var mov = scMover.Instance.MoveToTarget(gameObject, icon.gameObject, 0.5f, 2, true);
				mov.SetFinishFunction(() => {
					this.DestroyGameObject();
				});
			}
		}
		cc.Stop();
	}
}
