/*
 * A singleton of shared game helpers. It maps between store, price and resource enums and looks up
 * localized names for them. It runs coroutines for the server time, ranking submission, rewarded
 * ads and cat gacha, writing their results into the SaveData held by HDModel.StatusHolder. A gacha
 * goes through TryGachaCat_AndSaveAfter, which draws a ref id and passes it to
 * GainCat_AndSaveAfter; that adds or levels the cat, triggers RecalculateCatCollectionScore and
 * SendScore, and saves. Methods returning IEnumerator do nothing until driven as coroutines, with
 * yield return or VPlay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static WELRIRIO.RefTable;
using UnityEngine;

namespace WELRIRIO
{
	public class GameSystem : SingleTone<GameSystem>
	{
		/// <summary>
		/// Indices are row-major on a grid four columns wide; the result adds Vabs of the row
		/// difference to Vabs of the column difference. For example, 6 (row 1, col 2) and 1 (row 0,
		/// col 1) give 1 + 1 = 2.
		/// </summary>
		public int DistanceBlock(int index1, int index2)
		{
			int ydist = (index1 / 4 - index2 / 4).Vabs();
			int xdist = (index1 % 4 - index2 % 4).Vabs();
			return xdist + ydist;
		}

		/// <summary>
		/// Only CatCoin and Fish have a store counterpart; every other resource type returns
		/// CountOf as the no-match value.
		/// </summary>
		public Defines.StoreGoodsType ResourceTypeToStourGoodsType(Defines.ResourceType rt)
		{
			switch (rt)
			{
				case Defines.ResourceType.CatCoin:
					return Defines.StoreGoodsType.CatCoin;
				case Defines.ResourceType.Fish:
					return Defines.StoreGoodsType.Fish;
			}

			return Defines.StoreGoodsType.CountOf;
		}

		/// <summary>
		/// Keeps asking for the server time with no retry limit: after each failed request it shows
		/// a one-button retry dialog, waits for it to close, then sends a new request, so the
		/// coroutine ends only after a success.
		/// </summary>
		public IEnumerator UpdateServerTimeUntilSuccess()
		{
			Request.ToGameServer.Time rq = new Request.ToGameServer.Time();
			yield return rq.Waiter;
			
			while(rq.Result == false)
			{
				scDialog.Create(new scDialog.Info{
					ShowText = "time-1".LocaleIt(),
					NumberofButtons = 1,
					Btn1Text = "SignbtnRetry".LocaleIt(),
				});
				
				while(scDialog.isDialogAlive)
					yield return null;
					
				rq = new Request.ToGameServer.Time();
				yield return rq.Waiter;
			}
		}

		/// <summary>
		/// Spawns a hit particle and a pooled homing laser at the given puzzle block and returns
		/// the laser with its movement component disabled, so it stays still until Velo is enabled.
		/// </summary>
		public scSkillHomingLaser ShootScoreLaser(int from_block_index, int damage)
		{
			scSinglePuzzleItem item = scPuzzleMain.Instance.GetPuzzle(from_block_index);
			Util.Put2DOnly(
				scPrefabs.CreateChild<scHaveLifetime>(scEffectPanelFront.Instance, scPrefabs.Instance.Effects.HomingLaserParticles)
				, item, Space.World);

			List<Vector2> here = new List<Vector2>();

			scSoundPlayer.Instance.PlayNear(HDModel.eSOUND.Lilith_HomingLaser);

			scSkillHomingLaser created = scObjectPool.Instance.CreatedPooled<scSkillHomingLaser>(scEffectPanelFront.Instance, scPrefabs.Instance.Effects.SkillHomingLaser);
			// Offsets the start by up to 0.075 on each axis so lasers fired from one block do not
			// overlap exactly.
			Vector3 pos = item.transform.position + ((new Vector3(UnityEngine.Random.value-0.5f, UnityEngine.Random.value-0.5f, 0f)*0.15f));
			Util.Put2DOnly(created.transform, pos, Space.World);

			Vector3 ranvelo = new Vector3((UnityEngine.Random.value > 0.5f ? -1 : 1)*(UnityEngine.Random.value + 0.3f), UnityEngine.Random.value + 0.5f + 0.5f, 0);
			ranvelo = ranvelo.normalized;
			ranvelo *= 100f;
			
			float rx = UnityEngine.Random.value - 0.5f;
			float ry = UnityEngine.Random.value - 0.5f;

			Vector3 dir;
			// left
			if (item.transform.position.x > 0)
			{
				rx = UnityEngine.Random.value * -1;
			}
			else
			{
				rx = UnityEngine.Random.value;
			}

			if (item.transform.position.y > 0f)
			{
				ry = UnityEngine.Random.value * -1;
			}
			else
			{
				ry = UnityEngine.Random.value;
			}


			// Each sign is chosen against the block's side of the world origin: a block at
			// positive x gets rx in [-1, 0], so the laser starts heading back toward the centre on
			// both axes before normalizing to speed 1000.
			dir = new Vector3(rx, ry, 0);
			dir = dir.normalized;
			dir *= 1000f;


			created.Velo.velocity = dir;
			created.Velo.SpeedLimit = 1000f;
			// Reads item.BurningSoulMaster, so the block must have one assigned.
			created.Owner = item.BurningSoulMaster.gameObject;
			created.Velo.enabled = false;
			created.Damage = damage;

			return created;
		}

		/// <summary>
		/// The collection score is the sum of all owned cats' levels. VPlay starts the upload
		/// without waiting for it.
		/// </summary>
		public void RecalculateCatCollectionScore()
		{
			int resultscore = 0;
			foreach(var each in HDModel.StatusHolder<SaveData>.Instance.TotalCats)
			{
				resultscore += each.level;
			}
			SendScore(resultscore, Defines.RankingType.CatCollectionRanking).VPlay();
		}

		/// <summary>
		/// Only ever raises the stored score for this ranking type. With 120 stored and 90 passed
		/// in, 120 is sent and the stored value stays. A resulting score of 0 sends nothing, and
		/// the save runs after the request whether or not it succeeded.
		/// </summary>
		public IEnumerator SendScore(int score, Defines.RankingType rt)
		{
			var last = HDModel.StatusHolder<SaveData>.Instance.MyLastSentScore.GetValue((int)rt, 0);
			if (last < score)
			{
				HDModel.StatusHolder<SaveData>.Instance.MyLastSentScore.ReplaceAtSurpress((int)rt, score, 0);
			}
			else
			{
				score = last;
			}

			if (score != 0)
			{
				Request.ToGameServer.Ranking rk = new Request.ToGameServer.Ranking(rt, score, Util.MakeTuple<String, System.Object>("t1", "t2"));
				yield return rk.Waiter;
				
				HDModel.StatusHolder<SaveData>.Instance.SaveAllDataNow();
			}
		}

		/// <summary>
		/// Nothing is spawned when amount is 0 or less. The particle count is capped at amount, so
		/// a generator max of 20 with amount 5 emits 5. The particle prefab is chosen by indexing
		/// PrefabParticleResource with the resource enum value.
		/// </summary>
		public void EffectResourceParticle(Defines.ResourceType rt, int amount, GameObject from)
		{
			if (amount > 0)
			{
				var instance = scPrefabs.CreateChild<scParticleGenerator>(scEffectPanelFrontOfUI.Instance, scPrefabs.Instance.PrefabResourceParticleGenerator);

				Util.Put2DOnly<scParticleGenerator>(instance, from, Space.World);

				if (instance.ParticleGenerateMaxCount > amount) instance.ParticleGenerateMaxCount = amount;
				instance.GeneratingPrefab = null;
				instance.GeneratingPrefabOthers.Clear();
				instance.GeneratingPrefabOthers.Add(scPrefabs.Instance.PrefabParticleResource[(int)rt].gameObject);
			}
		}

		/// <summary>
		/// Free, ViewAdvertisement and Cash have no resource, so they map to CountOf.
		/// </summary>
		public Defines.ResourceType PriceTypeToResourceType(Defines.StorePriceType pt)
		{
			switch (pt)
			{
				case Defines.StorePriceType.CatCoin:
					return Defines.ResourceType.CatCoin;
				case Defines.StorePriceType.Fish:
					return Defines.ResourceType.Fish;
				default:
					return Defines.ResourceType.CountOf;
			}
		}

		/// <summary>
		/// Only CatCoin and Fish prices change money, by adding the negated amount; a price of 30
		/// fish calls AddMoney(Fish, -30). All other price types have no effect.
		/// </summary>
		public void ConsumePrice(Defines.StorePriceType pt, int amount)
		{
			var rt = PriceTypeToResourceType(pt);
			if (rt != Defines.ResourceType.CountOf)
			{
				HDModel.StatusHolder<SaveData>.Instance.AddMoney(rt, -amount);
			}
			else
			{
				switch (pt)
				{
					case Defines.StorePriceType.Free:
						break;
					case Defines.StorePriceType.ViewAdvertisement:
						break;
					case Defines.StorePriceType.Cash:
						break;
					case Defines.StorePriceType.CountOf:
						break;
				}
			}
		}

		/// <summary>
		/// Price types without a backing resource report 0 held.
		/// </summary>
		public long PriceIHaveAmount(Defines.StorePriceType pt)
		{
			switch (pt)
			{
				case Defines.StorePriceType.CatCoin:
					return HDModel.StatusHolder<SaveData>.Instance.GetMoney(Defines.ResourceType.CatCoin);
				case Defines.StorePriceType.Fish:
					return HDModel.StatusHolder<SaveData>.Instance.GetMoney(Defines.ResourceType.Fish);

				default:
					return 0;
			}
		}


		/// <summary>
		/// Shared between _showAds and the ad callback. _ads_working also rejects a second ad
		/// request while one is pending.
		/// </summary>
		bool _ads_result = false;
		bool _ads_working = false;

		void _callback_adsfinish(bool b)
		{
			_ads_result = b;
			_ads_working = false;
		}

		/// <summary>
		/// The result is boxed so the caller can read it after the coroutine ends. The loading
		/// overlay stays up while the ad logic runs, then the RewardedVideoClosed event is awaited.
		/// </summary>
		public IEnumerator ShowRewardedVideo(Boxer<bool> result)
		{
			CoroutineClass cc = _showAds(result).VPlay();
			scNetworkLoading.Instance.LoadingForWhile(cc);
			yield return cc;

			yield return SingleTone<EventInvoker>.Instance.Event_RewardedVideoClosed();
		}

		IEnumerator _showAds(Boxer<bool> result)
		{
			if (_ads_working)
			{
				result.value = false;
				yield break;
			}
			_ads_working = true;

			// Start time for rejecting ads that report completion in under 5 seconds.
			var dtnow = DateTime.UtcNow;
			var rtv_result = AdsManager.Instance.ShowAd(_callback_adsfinish);

			bool adv_timeout = false;
			if (rtv_result)
			{
				HDModel.StatusHolder<SaveData>.Instance.AdsShowingCount++;
				HDModel.StatusHolder<SaveData>.Instance.SaveAllDataNow();

				// Waits while the callback has not cleared _ads_working and CWait's NotYet holds.
				// If the window runs out first, the ad counts as failed. _ads_working then stays
				// true until the callback arrives, so later calls fail immediately.
				var w = new CWait(5f);
				
				while(_ads_working) if (w.NotYet)
				{
					yield return null;
				}
				else
				{
					adv_timeout = true;
					break;
				}

				var newnow = DateTime.UtcNow;
				// Three outcomes: a timeout fails; a finish in under 5 seconds of real time fails
				// and shows a too-fast message; otherwise the callback's value is used.
				if (adv_timeout)
				{
					result.value = false;
				}
				else if (newnow - dtnow < TimeSpan.FromSeconds(5))
				{
					result.value = false;
					scSingleToneForMB<scMessageNoty>.Instance.MessageStart("MessageAdsIsTooFastFinish".LocaleIt());
				}
				else
				{
					result.value = _ads_result;
				}

				// A Slack message is sent each time the success count is a multiple of the stub
				// value; with 10 it fires at 10, 20 and so on.
				if (result.value) 
				{
					HDModel.StatusHolder<SaveData>.Instance.AdsShowingSucceededCount++;
					
					if (HDModel.StatusHolder<SaveData>.Instance.AdsShowingSucceededCount % RefTable.StubValues.SlackSendTimeForRewardAdShowingCompleted == 0)
					{
						scSlackLogger.Instance.Send("Reward Ad " + HDModel.StatusHolder<SaveData>.Instance.AdsShowingSucceededCount + " Times");
					}

					HDModel.StatusHolder<SaveData>.Instance.SaveAllDataNow();
				}
			} else
			{
				result.value = false;
			}

			// Every failure, including the too-fast case, also shows the generic ad-failed
			// message.
			if (!result.value)
			{
				scSingleToneForMB<scMessageNoty>.Instance.MessageStart("MessageAdsFailed".LocaleIt());
			}
		}

		public bool IsCashUsed()
		{
			return false;
		}

		/// <summary>
		/// The loop relies on Unity's null comparison to wait until the gacha effect object is
		/// destroyed.
		/// </summary>
		public IEnumerator GachaACat(CatInfo ci)
		{
			var instance = scPrefabs.CreateChild<scStoreGachaEffect>(scEffectPanelFrontOfUI.Instance, scPrefabs.Instance.PrefabEffectGacha);
			instance.SetCat(ci);
			while(instance != null)
				yield return null;
		}

		/// <summary>
		/// Fits the sprite's pixel-perfect size into its current box, keeping aspect ratio and
		/// shrinking only along the longer side. In a 100x100 box, a native 200x50 becomes 100x25,
		/// while a native 60x40 stays 60x40. The aspect-ratio mode is freed for the resize and then
		/// restored.
		/// </summary>
		public void SpriteResize(UISprite spr)
		{
			int r = spr.height;
			int l = spr.width;
			var oldKeepAspectRatio = spr.keepAspectRatio;
			spr.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			spr.MakePixelPerfect();
			if (spr.width > spr.height)
			{
				if (spr.width > l)
				{
					spr.height = (int)(((float)spr.height / (float)spr.width) * l);
					spr.width = l;
				}
			}
			else
			{
				if (spr.height > r)
				{
					spr.width = (int)(((float)spr.width / (float)spr.height) * r);
					spr.height = r;
				}
			}
			spr.keepAspectRatio = oldKeepAspectRatio;
		}

		/// <summary>
		/// Only grows: a 40x20 sprite with target 60 becomes 120x60. A sprite already taller than
		/// the target is left unchanged.
		/// </summary>
		public void ResizeHeight_KeepAspectRatio(UISprite spr, int height)
		{
			if (spr.height <= height)
			{
				spr.width = (int)(((float)spr.width / (float)spr.height) * height);
				spr.height = height;
			}
		}

		/// <summary>
		/// Applies only to landscape or square sprites: 200x100 with width 50 becomes 50x25.
		/// </summary>
		public void ResizeWidth_KeepAspectRatio(UISprite spr, int width)
		{
			if (spr.width >= spr.height)
			{
				spr.height = (int)(((float)spr.height / (float)spr.width) * width);
				spr.width = width;
			}
		}

		/// <summary>
		/// The table value is in hundredths. A value of 250 gives 2 coins, plus 1 more when a draw
		/// from 0 to 99 is under 50, so 3 half the time.
		/// </summary>
		public int GetCatcoinAmountThisTime(int combined_number)
		{
			int amplitude = RefTable.GetGlobalRegInt("CombineNum" + combined_number);
			int base_amt = amplitude / 100;
			int mod_amt = amplitude % 100;

			int r = Util.GetRandomNumberIntInclusive(0, 99);
			if (r < mod_amt)
			{
				base_amt += 1;
			}
			return base_amt;
		}

		/// <summary>
		/// Sends the email, text and saved data through HDModel.Slack, then yields at least one
		/// frame until the request is done, without checking its result.
		/// </summary>
		public IEnumerator SendVOCWith(string email, string text)
		{
			HDModel.Slack slack = new HDModel.Slack();

			slack.AddParam("email", email);
			var www = slack.PushVOC(text, HDModel.DataManagerBase.Instance.GetSavedData());
			
			do
			{
				yield return null;
			}
			while (!www.isDone);
		}

		/// <summary>
		/// The predicate accepts every row, so all cats take part, weighted by their Gotcha value.
		/// </summary>
		public int TryGachaCat()
		{
			int r = -1;

			RefTable.CatModel catmodel = HDModel.NonMonoSingleton<RefTable.CatModel>.Instance;

			List<RefTable.CatDataRow> catpoolgacha = catmodel.FindAll((RefTable.CatDataRow v) => 
				{
					return true;
				});

			// 모인 데이터 기준으로 RATE에 따라 뽑아낸다.
			var selected = catpoolgacha.VGetRandomElem_FollowDistributed((RefTable.CatDataRow v) => { return v.Gotcha.Value; });
			r = selected.RefID.Value;

			return r;
		}

		/// <summary>
		/// A new cat is created and added, and only then is the collection buff recalculated. An
		/// existing cat instead gains one level. Nothing is saved here.
		/// </summary>
		public CatInfo AddCatLevel1ToSaveData(int refid)
		{
			var savedata = HDModel.StatusHolder<SaveData>.Instance;
			
			var already = savedata.TotalCats.Find((v) => v.RefID == refid);
			if (already == null)
			{
				already = new CatInfo(refid, savedata.GetNextCatInstanceID);
				savedata.TotalCats.Add(already);
				scSingleToneForMB<scCatCollectionBuff>.Instance.Recalculate();
				RecalculateCatCollectionScore();
			}
			else
			{
				already.level += 1;
				RecalculateCatCollectionScore();
			}
			
			SingleTone<EventInvoker>.Instance.Event_CatGainAfter(refid);
			return already;
		}

		/// <summary>
		/// Save Data를 추가합니다. 하나의 이벤트에서 여러 값을 추가할 경우 다음을 이용할 수도 있습니다.
		/// </summary>
		/// <param name="refid"></param>
		public CatInfo GainCat_AndSaveAfter(int refid)
		{
			// Same add-or-level step as AddCatLevel1ToSaveData, followed by a gacha counter, a
			// repositioning step, selection of the cat and an immediate save.
			var savedata = HDModel.StatusHolder<SaveData>.Instance;

			var already = savedata.TotalCats.Find((v) => v.RefID == refid);
			if (already == null)
			{
				already = new CatInfo(refid, savedata.GetNextCatInstanceID);
				savedata.TotalCats.Add(already);
				scSingleToneForMB<scCatCollectionBuff>.Instance.Recalculate();
				RecalculateCatCollectionScore();
			}
			else
			{
				already.level += 1;
				RecalculateCatCollectionScore();
			}

			SingleTone<EventInvoker>.Instance.Event_CatGainAfter(already.RefID);

			// A Slack message is sent every SlackSendTimeForCatGacha draws.
			HDModel.StatusHolder<SaveData>.Instance.TotalCatGachaCount++;
			if (HDModel.StatusHolder<SaveData>.Instance.TotalCatGachaCount % RefTable.StubValues.SlackSendTimeForCatGacha == 0)
			{
				scSlackLogger.Instance.Send("Cat Gacha " + HDModel.StatusHolder<SaveData>.Instance.TotalCatGachaCount + " Times");
			}


			// 뽑기 도중 변경되었을 수 있으므로 여기서 평가하십시오.
			var old = savedata.SelectedCatInstanceID;

			// Recalculate position
			var oldcat = savedata.TotalCats.Find((v) => v.InstanceID == old);
			// Falls back to the field centre when the selected cat is not found.
			Vector2 oldpos = Vector3.zero;
			if (oldcat == null)
			{
				oldpos = scEventRecverSingleton<scFieldScrollManager>.Instance.AlwaysCenter.localPosition;
			}
			else
			{
				oldpos = oldcat.PosInEvo;
			}
			
			var newdir = already.PosInEvo - oldpos;
			// Keeps the gained cat within 350 units of the previous anchor: a cat 500 units away
			// is moved along the same direction to exactly 350.
			if (newdir.magnitude > 350f)
			{
				newdir = newdir.normalized * 350f;
				already.PosInEvo = oldpos + newdir;
			}

			savedata.SelectedCatInstanceID = already.InstanceID;
			HDModel.StatusHolder<SaveData>.Instance.SaveAllDataNow();

			return already;
		}

		public CatInfo TryGachaCat_AndSaveAfter()
		{
			int refid = this.TryGachaCat();
			return GainCat_AndSaveAfter(refid);
		}

		/// <summary>
		/// The localization key is the enum name with a type prefix, such as "PuzzleMoveDirection."
		/// followed by the name.
		/// </summary>
		public string PuzzleDirectionToStr(Defines.PuzzleMoveDirection dir)
		{
			return ("PuzzleMoveDirection." + dir.ToString()).LocaleIt();
		}

		public string StoregoodsNameToStr(Defines.StoreGoodsType sg)
		{
			return ("StoreGoodsType." + sg.ToString()).LocaleIt();
		}

		public string StorePriceTypeNameToStr(Defines.StorePriceType sg)
		{
			return ("StorePriceType." + sg.ToString()).LocaleIt();
		}

		/// <summary>
		/// Only CatGacha counts as a gacha.
		/// </summary>
		public bool IsGacha(Defines.StoreGoodsType sg)
		{
			switch (sg)
			{
				case Defines.StoreGoodsType.CatGacha:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Reverse of ResourceTypeToStourGoodsType; store goods other than CatCoin and Fish give
		/// CountOf.
		/// </summary>
		public Defines.ResourceType StoreGoodsToResource(Defines.StoreGoodsType sg)
		{
			switch (sg)
			{
				case Defines.StoreGoodsType.CatCoin:
					return Defines.ResourceType.CatCoin;
				case Defines.StoreGoodsType.Fish:
					return Defines.ResourceType.Fish;
				default:
					return Defines.ResourceType.CountOf;
			}
		}

		public string ResourceNameForCurrentLanguage(Defines.ResourceType rt)
		{
			return ("ResourceType." + rt.ToString()).LocaleIt();
		}
	}

}
