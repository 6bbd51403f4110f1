/*
 * Drives a field cat's idle wandering in one coroutine that starts on enable; on disable the
 * coroutine stops and its pending moves are cancelled. Each round the cat may play attack
 * animations, then walks to a random point inside the cat field bounds at 50 units per second,
 * writing its position into CatInfo as it goes. While there are few enough cats, every unselected
 * cat follows the selected cat or the field centre. It stops idling and cuts walks short so that
 * it stays within a horizontal distance of that target. SetHoldMove stops a walk in progress and
 * prevents new ones.
 */
using System.Collections;
using HDModel;
using UnityEngine;
using WELRIRIO;
using UnityRandom = UnityEngine.Random;
using UnityMathf = UnityEngine.Mathf;
using static WELRIRIO.Defines;

public class scFieldItemFreeMove : MonoBehaviour
{
	public scFieldItem MyItem;
	public scDraggableObject MyDraggable;
	[SerializeField]
	private UITweener tweenportrait;

	CoroutineClass cc;
	void OnEnable()
	{
		cc = moveCoroutine().VPlay();
	}

	void OnDisable()
	{
		cc.StopIfNotNull();
		cc = null;

		scMover.Instance.StopAndCancelAllReserved(gameObject);
	}

	/// <summary>
	/// A cat follows only while the total cat count is at most CatTraceCamLimitMax and it is not
	/// the selected cat itself.
	/// </summary>
	public bool AmIFollower()
    {
		if (StatusHolder<SaveData>.Instance.TotalCats.Count <= RefTable.StubValues.CatTraceCamLimitMax)
		{
			if (scEventRecverSingleton<scFieldItemSelectorManager>.Instance.SelectedCat == null || scEventRecverSingleton<scFieldItemSelectorManager>.Instance.SelectedCat.gameObject != gameObject)
			{
				return true;
			}
		}

		return false;
	}

	public Transform FollowTarget()
    {
		if (scEventRecverSingleton<scFieldItemSelectorManager>.Instance.SelectedCat == null)
		{
			return scEventRecverSingleton<scFieldScrollManager>.Instance.AlwaysCenter;
		}
		else
		{
			return scEventRecverSingleton<scFieldItemSelectorManager>.Instance.SelectedCat.transform;
		}
	}

	bool HoldMove;
	public void SetHoldMove(bool b)
    {
		HoldMove = b;
    }

	public bool IsHoldMove
    {
		get
        {
			return HoldMove;
        }
    }

	IEnumerator moveCoroutine()
	{
		while(!scGameManager.ReadyToPlay)
		{
			yield return null;
		}
		
		while (MyItem == null  || MyItem.CInfo == null)
		{
			yield return null;
		}

		bool surpress_move = false;
		while (true)
		{
			bool FollowingExist = false;
			// This is the allowed horizontal gap to the target, and it grows linearly with cat
			// counts strictly between the min and max limits. For example, with a base of 100, a
			// min limit of 5 and 3 per cat, 8 cats give 100 + 3 × 3 = 109.
			float limit_dist_x = RefTable.StubValues.MinXdistCam;
			if (AmIFollower())
			{
				FollowingExist = true;

				int cat_count = StatusHolder<SaveData>.Instance.TotalCats.Count;

				if (cat_count < RefTable.StubValues.CatTraceCamLimitMax && cat_count > RefTable.StubValues.CatTraceCamLimitMin)
				{
					limit_dist_x = RefTable.StubValues.MinXdistCam + (cat_count - RefTable.StubValues.CatTraceCamLimitMin) * RefTable.StubValues.XDistIncreasePerCat;
				}
			}

			// This is skipped after a walk was cut short for distance, so the cat walks again at
			// once instead of idling.
			if (!surpress_move) {
				while (true)
				{
					if (FollowingExist && AmIFollower())
					{
						if ((transform.localPosition - FollowTarget().localPosition).x.Vabs() > limit_dist_x)
						{ //스크롤 넘어가는 상황
							break;
						}
					}

					// On each pass the cat attacks with probability CatActionProb. It polls in
					// 1-second steps until the attack ends, then waits 1.5 seconds more. A failed
					// roll ends idling and starts a walk.
					if (UnityRandom.value < RefTable.StubValues.CatActionProb)
					{
						//공격 액션 실행
						var atk = SpineAnimationName.Attack;
						MyItem.ChangeAnimationOnce(atk, string.Empty);
						while (MyItem.CurrentAni() == atk)
						{
							yield return CWait.ForSeconds(1);
						}
						yield return CWait.ForSeconds(1.5f);
					}
					else
					{
						break;
					}

					float wait = UnityRandom.value * RefTable.StubValues.FieldCatMoveWaitRandom + RefTable.StubValues.FieldCatMoveWaitMin;
					yield return CWait.ForSeconds(wait);
				}
			}
			surpress_move = false;

			// While held, the loop waits one frame per pass without walking.
			if (HoldMove)
            {
				yield return null;
				continue;
            }

			{
				Vector3 topos = transform.localPosition;
				int mindist_sqr = 1;

				float _up = 		scSingleToneForMB<scCatFieldPositioner>.Instance.UpLocal;
				float _down = 	scSingleToneForMB<scCatFieldPositioner>.Instance.DownLocal;
				float _left = 	scSingleToneForMB<scCatFieldPositioner>.Instance.LeftLocal;
				float _right = 	scSingleToneForMB<scCatFieldPositioner>.Instance.RightLocal;

				int maxloop = 10;
				int count = 0;
				Vector3 vto = Vector3.zero;
				// Up to 10 random points in the bounds are tried until one is at least 1 unit
				// away. If every try fails, the last point is still used.
				while ((topos - transform.localPosition).sqrMagnitude < mindist_sqr && count++ < maxloop)
				{
					float x = UnityRandom.value * (_right - _left) + _left;
					float y = UnityRandom.value * (_up - _down) + _down;
					topos.x = x;
					topos.y = y;
					vto = topos - transform.localPosition;
				}

				//이동

				float mag = vto.magnitude;

				// A zero horizontal step counts as facing left.
				if (vto.x > 0)
				{
					GetComponent<scFieldItem>().Direction = CharacterDirection.ToRight;
				}
				else
				{
					GetComponent<scFieldItem>().Direction = CharacterDirection.ToLeft;
				}

				// For example, 150 units take 3 seconds.
				var time = mag / 50; // 50 unit per sec
				MyItem.ChangeAnimationBasic(SpineAnimationName.Walking, true);

				scMover.Mover mov = scMover.Instance.MoveToTargetLocal(gameObject, topos, time, 3, true);
				while (mov.NotYet)
				{
					MyItem.CInfo.PosInEvo = transform.localPosition;

					if (FollowingExist && AmIFollower())
					{
						// The check applies only when the walk heads away from the target, meaning
						// the step and the target offset have opposite signs on x.
						if (vto.x * (FollowTarget().transform.position.x - transform.position.x) < 0)
						{
							if ((FollowTarget().transform.localPosition - transform.localPosition).x.Vabs() > limit_dist_x)
							{
								surpress_move = true;
								mov.Stop(false);
								break;
							}
						}
					}
					if (HoldMove)
					{
						mov.Stop(false);
						break;
					}
					yield return null;
				}

			}

			// The position is saved even when the walk was stopped early.
			MyItem.CInfo.PosInEvo = transform.localPosition;
			MyItem.ChangeAnimationBasic(SpineAnimationName.Waiting, true);
			yield return null;
		}
	}
}
