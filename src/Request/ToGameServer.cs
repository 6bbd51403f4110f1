/*
 * Client-side calls to the game server for login, action-count checks, cloud save and load,
 * nickname changes and rankings. Each nested class is an AbsRequest that targets
 * scGameServer.Instance, sends its request from its constructor through RunGet or RunPost, and
 * handles the reply in an AfterProcess override. That override gets an integer result code, where
 * 0 means success. The classes share state through StatusHolder<SaveData> (UUID, action count,
 * rankings) and LoginCache (token, UID, nickname, server time). Sign must finish first: it sets
 * LoginCache.IsLoginSucceeded, which Ranking waits on, and it stores the token that later requests
 * send.
 */
using ANMiniJSON;
using HDModel;
using Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using WELRIRIO;
using static WELRIRIO.Util;
using static WELRIRIO.scAbsRestAPIserver;

namespace Request
{
	public class ToGameServer
	{
		/// <summary>
		/// Cloud features need an authenticated Unity Social local user with a non-empty id; every
		/// cloud request checks this before sending.
		/// </summary>
		public static bool CanUseCloud()
		{
			return Social.localUser.authenticated && !string.IsNullOrEmpty(Social.localUser.id);
		}

		/// <summary>
		/// Returns an empty string when the cloud is unavailable, so callers always get a non-null
		/// value.
		/// </summary>
		public static string GetAccessId()
		{
			if (CanUseCloud())
			{
				return makeAccessId(Social.localUser.id);
			}
			return string.Empty;
		}

		/// <summary>
		/// Salts the social id and hashes it, so the raw platform id is never sent. For example, id
		/// "abc" becomes the string "abc_ACCESS_ID_SALT_cathome2048" before hashing.
		/// </summary>
		private static string makeAccessId(string id)
		{
			string withSalt = string.Format("{0}_{1}_{2}", id, "ACCESS_ID_SALT", "cathome2048");
			string ret = string.Empty;

			// ret starts empty and is returned unchanged if the lambda never assigns it.
			TrySafe.Try(() =>
			{
				ret = Hash(withSalt);
			});
			return ret;
		}

		/// <summary>
		/// SHA-1 gives 20 bytes, and each byte is written as two lowercase hex digits, so the
		/// result is always 40 characters.
		/// </summary>
		private static string Hash(string input)
		{
			using (SHA1Managed hasher = new SHA1Managed())
			{
				var hashbytes = hasher.ComputeHash(Encoding.UTF8.GetBytes(input));
				StringBuilder sb = new StringBuilder(hashbytes.Length * 2);
				foreach (var hi in hashbytes)
				{
					sb.Append(hi.ToString("x2"));
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// Reports a newly spent action to the server and, on success, adopts the server's action
		/// count as the local one.
		/// </summary>
		public class ActionConfirm : AbsRequest
		{
			public ActionConfirm()
			{
				// The count sent is one above the stored count. In Sign's flow the count is first
				// raised from 5 to 6, so this sends 7.
				RunPost(
					prm("uuid", StatusHolder<SaveData>.Instance.ClientUUID),
					prm("action_count", StatusHolder<SaveData>.Instance.ClientActionCount + 1),
					prm("token", LoginCache.CloudToken),
					prm("locale", ISOCodeGetter.ISO),
					prm("code", HDUtil.GetCode_Encoded()),
					prm("os", "and"));
			}

			protected override scAbsRestAPIserver MyServer => scGameServer.Instance;

			public override string APIname => "profiles/action";

			protected override IEnumerator AfterProcess(int result, Dictionary<string, object> recv, scAbsRestAPIserver.Action a)
			{
				if (result == 0)
				{
					var sd = StatusHolder<SaveData>.Instance;
					// The server's value replaces the local one instead of being added to it, and
					// is saved at once. A missing key gives 0.
					sd.ClientActionCount = recv.GetValue("action_count").ToInt(0);
					sd.SaveAllDataNow();
				}
				yield break;
			}
		}

		/// <summary>
		/// Checks the local action count against the server before running an optional coroutine or
		/// callback. Each constructor sets at most one target, and the target runs only when
		/// AfterProcess decides the action may proceed.
		/// </summary>
		public class ActionValidation : AbsRequest
		{
			/// <summary>
			/// Only one of these two fields is set per instance. If both were set, the coroutine
			/// would win.
			/// </summary>
			private IEnumerator TargetCoroutine;
			private DelegateVoid0Param TargetFunc;

			public ActionValidation() : base()
			{
				run();
			}

			public ActionValidation(IEnumerator targetaction) : base()
			{
				TargetCoroutine = targetaction;
				run();
			}

			public ActionValidation(DelegateVoid0Param targetaction) : base()
			{
				TargetFunc = targetaction;
				run();
			}

			protected override scAbsRestAPIserver MyServer => scGameServer.Instance;

			public override string APIname => "profiles/action";

			private void run()
			{
				// Unlike ActionConfirm, this sends the current count without adding one and uses
				// GET, so it checks the count without advancing it.
				RunGet(
					prm("uuid", StatusHolder<SaveData>.Instance.ClientUUID),
					prm("action_count", StatusHolder<SaveData>.Instance.ClientActionCount),
					prm("token", LoginCache.CloudToken),
					prm("locale", ISOCodeGetter.ISO),
					prm("code", HDUtil.GetCode_Encoded()),
					prm("os", "and")
					);
			}

			protected override IEnumerator AfterProcess(int result, Dictionary<string, object> recv, scAbsRestAPIserver.Action a)
			{
				// Data is saved before any result is handled, so local state is written even if a
				// dialog later quits the app.
				StatusHolder<SaveData>.Instance.SaveAllDataNow();

				bool run = false;
				// Only 0 and -2 let the target run. The codes -1, -4, -10 and any other value show
				// a dialog and skip it.
				switch (result)
				{
					case 0:
						{
							run = true;
							break;
						}
					case -1:
						{
							scDialog.Create(new scDialog.Info
							{
								NumberofButtons = 1,
								ShowText = "Action-1".LocaleIt(),
								Btn1Text = "OK".LocaleIt(),
								IsDialogBackgroundTransparent = true
							});
							break;
						}
					case -4:
						{
							scDialog.Create(new scDialog.Info
							{
								NumberofButtons = 1,
								ShowText = "Action-4".LocaleIt(),
								Btn1Text = "OK".LocaleIt(),
								IsDialogBackgroundTransparent = true
							});
							break;
						}
					// Shows a report form. Submitting sends the text with a "[blocked]" prefix and
					// quits when the send finishes, and the second button quits straight away.
					case -10:
						{
							scDialog.Create(new scDialog.Info
							{
								DType = scDialog.Info.DialogType.VOC,
								ShowText = "Action-10".LocaleIt(),
								VOC_LowerString = "BugReportDesc".LocaleIt(),
								VOC_InputFieldBasicStr1 = "Email".LocaleIt(),
								VOC_InputFieldBasicStr2 = "ReportMessage".LocaleIt(),
								VOC_NumberOfInputFields = 2,
								VOC_WhenSubmit = (mail, text) =>
								{
									scNetworkLoading.Instance.LoadingForWhile(SingleTone<GameSystem>.Instance.SendVOCWith(mail, "[blocked]" + text).VPlay().SetFinishFunction(Application.Quit));
								},
								Btn2Clicked = Application.Quit
							});
							break;
						}
					case -2:
						{
							//일단 종료시키지않고, 현재 진행시키는 방식으로 바꿈.
							run = true;
							// A mismatch raises a per-save counter and sends it to scSlackLogger,
							// so repeated mismatches on one save file can be traced.
							StatusHolder<SaveData>.Instance.ACMissmatchedCount++;
							scSlackLogger.Instance.Send($"[AC missmatch but Continue] : (current ac:{StatusHolder<SaveData>.Instance.ClientActionCount}), " +
								$"{StatusHolder<SaveData>.Instance.ACMissmatchedCount} times happend with this savedata");
							scDialog.Create(new scDialog.Info
							{
								NumberofButtons = 1,
								ShowText = "Action-2".LocaleIt() + " : " + result,
								Btn1Text = "OK".LocaleIt(),
								IsDialogBackgroundTransparent = true
							});
							break;
						}
					default:
						{
							scDialog.Create(new scDialog.Info
							{
								NumberofButtons = 1,
								ShowText = "Action-Others".LocaleIt() + " : " + result,
								Btn1Text = "OK".LocaleIt(),
								IsDialogBackgroundTransparent = true
							});
							break;
						}
				}

				// TargetCoroutine is waited on through VPlay, while TargetFunc is called in line
				// without waiting.
				if (run)
				{
					if (TargetCoroutine != null)
					{
						yield return TargetCoroutine.VPlay();
					}
					else if (TargetFunc != null)
					{
						TargetFunc();
					}
				}
			}
		}

		/// <summary>
		/// Fetches a cloud save for this account and applies it locally. A successful load always
		/// ends in a dialog that quits the app.
		/// </summary>
		public class CloudLoad : AbsRequest
		{
			public CloudLoad()
			{
				// Without a signed-in social user, only a failure message is shown and no request
				// is sent.
				if (!CanUseCloud())
				{
					scSingleToneForMB<scMessageNoty>.Instance.MessageStart("CloudLoadFailed".LocaleIt(CloudSaveResult.LoadFailed));
					return;
				}
				RunGet(prm("uuid", StatusHolder<SaveData>.Instance.ClientUUID),
					prm("appName", "cathome2048"),
					prm("appVersion", Defines.AppVersion),
					prm("accessId", GetAccessId()),
					prm("token", LoginCache.CloudToken),
					prm("playTime", (int)StatusHolder<SaveData>.Instance.TotalPlayedSeconds),
					prm("locale", ISOCodeGetter.ISO),
					prm("code", HDUtil.GetCode_Encoded()),
					prm("os", "and"));
			}

			protected override scAbsRestAPIserver MyServer => scGameServer.Instance;

			public override string APIname => "cloudsave/";

			protected override IEnumerator AfterProcess(int result, Dictionary<string, object> recv, scAbsRestAPIserver.Action a)
			{
				switch (result)
				{
					case 0:
						scSingleToneForMB<scMessageNoty>.Instance.MessageStart("CloudLoadSuccess".LocaleIt());
						// The save arrives as Base64 text under "bytes". A missing key gives an
						// empty string, which decodes to an empty array.
						var resultstring = System.Convert.ToString(recv.GetValue("bytes", string.Empty));
						var resultbyte = System.Convert.FromBase64String(resultstring);
						// The flag is set before LoadResult so the data manager can tell this load
						// comes from the cloud.
						DataManagerBase.Instance.IsApplyingCloudLoad = true;
						DataManagerBase.Instance.LoadResult(CloudSaveResult.LoadSuccess, resultbyte);

						// The server sends a new token with the save, and it replaces the cached
						// one so later requests use it.
						LoginCache.CloudToken = recv.GetValue("token").ToString();
						scDialog.Create(new scDialog.Info() //원본,실저장 파일 변경이 완료되었으면 재부팅 요청대화창을 나타내게 함.
						{
							ShowText = "CloudLoadSuccessRestart".LocaleIt(),
							Btn1Text = "Quit",
							NumberofButtons = 1,
							Btn1Clicked = Application.Quit
						});
						break;
					case -1:
						scSingleToneForMB<scMessageNoty>.Instance.MessageStart("CloudLoadFailed".LocaleIt("CloudSaveResult." + CloudSaveResult.NotCompatible));
						break;
					case -3:
						scSingleToneForMB<scMessageNoty>.Instance.MessageStart("CloudLoadFailed".LocaleIt("CloudSaveResult." + CloudSaveResult.LessPlayTime));
						break;
					case -4:
						scSingleToneForMB<scMessageNoty>.Instance.MessageStart("CloudLoadFailed".LocaleIt("CloudSaveResult." + CloudSaveResult.TokenMissMatch));
						break;
					default:
						scSingleToneForMB<scMessageNoty>.Instance.MessageStart("CloudLoadFailed".LocaleIt(result));
						break;
				}
				yield break;
			}
		}


		/// <summary>
		/// Uploads the full local save as Base64, together with play time, action count and token.
		/// </summary>
		public class CloudSave : AbsRequest
		{
			public CloudSave()
			{
				init();
			}

			protected override scAbsRestAPIserver MyServer => scGameServer.Instance;

			public override string APIname => "cloudsave/";

			/// <summary>
			/// Public, so a caller can build and send the request again. The constructor calls it
			/// once.
			/// </summary>
			public void init()
			{
				// The save is written to memory, rewound to the start and then copied out whole.
				// Without the Seek, Read would start at the end and copy no bytes.
				MemoryStream ms = new MemoryStream();
				DataManagerBase.Instance.SaveData(ms, DataManagerBase.Instance.Version());
				ms.Seek(0, SeekOrigin.Begin);
				byte[] sendbytes = new byte[ms.Length];
				ms.Read(sendbytes, 0, sendbytes.Length);
				ms.Dispose();

				if (sendbytes == null || !CanUseCloud())
				{
					scSingleToneForMB<scMessageNoty>.Instance.MessageStart("CloudSaveFailed".LocaleIt());
					return;
				}
				RunPost(
					prm("uuid", StatusHolder<SaveData>.Instance.ClientUUID),
					prm("accessId", GetAccessId()),
					prm("playTime", (int)StatusHolder<SaveData>.Instance.TotalPlayedSeconds),
					prm("maxLevel", 0),
					prm("appVersion", Defines.AppVersion),
					prm("bytes", System.Convert.ToBase64String(sendbytes)),
					prm("token", LoginCache.CloudToken),
				prm("action_count", StatusHolder<SaveData>.Instance.ClientActionCount),
					prm("locale", ISOCodeGetter.ISO),
					prm("code", HDUtil.GetCode_Encoded()),
					prm("os", "and")
					);
			}

			protected override IEnumerator AfterProcess(int result, Dictionary<string, object> recv, scAbsRestAPIserver.Action a)
			{
				switch (result)
				{
					case 0:
						scSingleToneForMB<scMessageNoty>.Instance.MessageStart("CloudSaveSuccess".LocaleIt());
						break;
					// Code -4 shows the same message as other failures but is also logged to
					// scSlackLogger as an abuse report.
					case -4:
						scSingleToneForMB<scMessageNoty>.Instance.MessageStart("CloudSaveFailed".LocaleIt(result));
						scSlackLogger.Instance.Send("[AbuseReport] CloudSave Failed - Token Missmatch");
						break;
					default:
						scSingleToneForMB<scMessageNoty>.Instance.MessageStart("CloudSaveFailed".LocaleIt(result));
						break;
				}
				yield break;
			}
		}


		/// <summary>
		/// Asks the server to change the nickname and, on success, updates the local caches and
		/// raises the nickname-changed event.
		/// </summary>
		public class Nickname : AbsRequest
		{
			/// <summary>
			/// The requested name is kept so AfterProcess can use it; the reply itself is not read
			/// for it.
			/// </summary>
			string newnick;
			public Nickname(string wanna_nick)
			{
				newnick = wanna_nick;
				RunPost(
					prm("uuid", StatusHolder<SaveData>.Instance.ClientUUID),
					prm("nick", wanna_nick),
					prm("locale", ISOCodeGetter.ISO),
					prm("code", HDUtil.GetCode_Encoded()),
					prm("os", "and"));
			}

			protected override scAbsRestAPIserver MyServer => scGameServer.Instance;

			public override string APIname => "profiles/nick";

			protected override IEnumerator AfterProcess(int result, Dictionary<string, object> recv, scAbsRestAPIserver.Action a)
			{
				if (result != 0)
				{
					scSingleToneForMB<scMessageNoty>.Instance.MessageStart("Sign-1".LocaleIt(), 0.35f, 0.03f);
				}
				else
				{
					// The change time comes from server-synchronized time, not the device clock.
					StatusHolder<SaveData>.Instance.LastNickTime = SingleTone<LoginCache>.Instance.TimeFromLogin.CurrentUTC;
					LoginCache.UserNickname = newnick;
					scSingleToneForMB<scMessageNoty>.Instance.MessageStart("NickChangeOK".LocaleIt(newnick));
					yield return SingleTone<EventInvoker>.Instance.Event_NicknameChanged(newnick);
				}
			}
		}

		/// <summary>
		/// Fetches the detailed stats of one ranked player and caches them in LoginCache under that
		/// player's number.
		/// </summary>
		public class RankerDetail : AbsRequest
		{
			int target;
			public RankerDetail(int _target)
			{
				RunGet(
					prm("uuid", StatusHolder<SaveData>.Instance.ClientUUID),
					prm("target", Json.Serialize(target = _target)),
					prm("locale", ISOCodeGetter.ISO),
					prm("code", HDUtil.GetCode_Encoded()),
					prm("os", "and"));
			}

			protected override scAbsRestAPIserver MyServer => scGameServer.Instance;

			public override string APIname => "ranking/stat";

			protected override IEnumerator AfterProcess(int result, Dictionary<string, object> recv, scAbsRestAPIserver.Action a)
			{
				if (result != 0)
				{
					yield break;
				}

				// The target saved in the constructor is the cache key. For target 42, the "info"
				// dictionary is stored under 42.
				SingleTone<LoginCache>.Instance.AddDetailRankingJSON(target, recv.GetValue("info") as Dictionary<string, object>);
			}
		}

		/// <summary>
		/// Submits scores for one or more ranking types with extra detail, then stores the returned
		/// ranks and ratios.
		/// </summary>
		public class Ranking : AbsRequest
		{
			public Ranking(Dictionary<Defines.RankingType, int> scores, Dictionary<string, object> detail) : base()
			{
				init(scores, detail);
			}

			/// <summary>
			/// Each pair becomes one detail entry. Repeated keys make Dictionary.Add throw.
			/// </summary>
			public Ranking(Defines.RankingType rt, int score, params Struct<string, object>[] ps) : base()
			{
				Dictionary<Defines.RankingType, int> rms = new Dictionary<Defines.RankingType, int>();
				rms.Add(rt, score);
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (var v in ps)
				{
					dict.Add(v.v1, v.v2);
				}
				init(rms, dict);
			}

			public Ranking(Defines.RankingType rt, int score, Dictionary<string, object> detail) : base()
			{
				Dictionary<Defines.RankingType, int> rms = new Dictionary<Defines.RankingType, int>();
				rms.Add(rt, score);
				init(rms, detail);
			}

			protected override scAbsRestAPIserver MyServer => scGameServer.Instance;

			public override string APIname => "ranking/";
			private void init(Dictionary<Defines.RankingType, int> scores, Dictionary<string, object> detail)
			{
				RunPost(
					prm("uuid", StatusHolder<SaveData>.Instance.ClientUUID),
					prm("info", Json.Serialize(detail)),
					prm("score", Json.Serialize(scores)),
				prm("action_count", StatusHolder<SaveData>.Instance.ClientActionCount),
					prm("token", LoginCache.CloudToken),
					prm("locale", ISOCodeGetter.ISO),
					prm("code", HDUtil.GetCode_Encoded()),
					prm("os", "and")
					);
			}

			/// <summary>
			/// Holds the request until Sign.AfterProcess has set LoginCache.IsLoginSucceeded.
			/// </summary>
			protected override IEnumerator PreProcess()
			{
				while (!LoginCache.IsLoginSucceeded)
				{
					yield return null;
				}
			}

			protected override IEnumerator AfterProcess(int result, Dictionary<string, object> recv, scAbsRestAPIserver.Action a)
			{
				if (result != 0)
				{
					yield break;
				}
				else
				{
					// A copy made before the update lets the code tell whether the server changed
					// any rank.
					RankingData bef = StatusHolder<SaveData>.Instance.MyRankingFromServer.Clone();

					var rankings = recv.GetValue("ranking") as Dictionary<string, object>;
					var ratios = recv.GetValue("ratio") as Dictionary<string, object>;
					foreach (var v in rankings)
					{
						// Server keys must be exact RankingType names, because Enum.Parse throws
						// on any other name. Each key also needs an entry in "ratio".
						var key = (Defines.RankingType)Enum.Parse(typeof(Defines.RankingType), v.Key);
						StatusHolder<SaveData>.Instance.MyRankingFromServer.SetRanking(key, v.Value.ToInt(), ratios.GetValue(v.Key).ToFloat());
					}

					// The top list is refetched only when a rank changed and at least one type is
					// now ranked below 100. For example, a change from 150 to 99 triggers one
					// TopRankers request, waited on once because of the break.
					if (!bef.IsSame(StatusHolder<SaveData>.Instance.MyRankingFromServer))
					{
						foreach (var v in rankings)
						{
							var rankingtype = (Defines.RankingType)Enum.Parse(typeof(Defines.RankingType), v.Key);
							if (StatusHolder<SaveData>.Instance.MyRankingFromServer.GetRanking(rankingtype) < 100)
							{
								yield return new TopRankers().Waiter;
								break;
							}
						}
					}

					StatusHolder<SaveData>.Instance.SaveAllDataNow();
				}
			}
		}

		/// <summary>
		/// Logs in to the game server. On accepted results it stores the identity, time and token,
		/// confirms one action and marks the login as done.
		/// </summary>
		public class Sign : AbsRequest
		{
			public Sign()
			{
				RunGet(
					prm("uuid", StatusHolder<SaveData>.Instance.ClientUUID),
					prm("token", LoginCache.CloudToken),
					prm("action_count", StatusHolder<SaveData>.Instance.ClientActionCount),
					prm("appversion", Defines.AppVersion),
					prm("locale", ISOCodeGetter.ISO),
					prm("code", HDUtil.GetCode_Encoded()),
					prm("os", "and"));
			}

			protected override scAbsRestAPIserver MyServer => scGameServer.Instance;

			public override string APIname => "sign/";

			protected override IEnumerator AfterProcess(int result, Dictionary<string, object> recv, scAbsRestAPIserver.Action a)
			{
				bool succeeded = false;
				scDialog.Info di = new scDialog.Info();

				// The codes -4, -2 and every code not listed, 0 included, count as success. The
				// codes -1, -6, -7 and -10 block the login.
				switch (result)
				{
					// Despite the retry label, the only button quits the app.
					case -1:
						{
							di.NumberofButtons = 1;
							di.ShowText = "Sign-1".LocaleIt();
							di.Btn1Text = "SignbtnRetry".LocaleIt();
							di.Btn1Clicked = Application.Quit;
							scDialog.Create(di);
							break;
						}
					case -4:
						{
							di.NumberofButtons = 1;
							di.ShowText = "Sign-4".LocaleIt();
							di.Btn1Text = "OK".LocaleIt();
							scDialog.Create(di);
							succeeded = true;
							break;
						}
					case -6:
						{
							di.NumberofButtons = 1;
							di.ShowText = "Sign-6".LocaleIt();
							di.Btn1Text = "btnUpdate".LocaleIt();
							di.AutoClose = false;
							di.Btn1Clicked = delegate ()
							{
								Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.cat2048_2");
							};
							scDialog.Create(di);
							break;
						}
					case -7:
						{
							di.NumberofButtons = 2;
							di.ShowText = "Sign-7".LocaleIt();
							di.Btn1Text = "btnUpdate".LocaleIt();
							di.Btn1Clicked = delegate ()
							{
								Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.cat2048_2");
							};
							di.Btn2Text = "Quit".LocaleIt();
							di.AutoClose = false;
							di.Btn2Clicked = Application.Quit;
							scDialog.Create(di);
							break;
						}
					case -10:
						{
							scDialog.Create(new scDialog.Info
							{
								DType = scDialog.Info.DialogType.VOC,
								ShowText = "Sign-10".LocaleIt(),
								VOC_LowerString = "BugReportDesc".LocaleIt(),
								VOC_InputFieldBasicStr1 = "Email".LocaleIt(),
								VOC_InputFieldBasicStr2 = "ReportMessage".LocaleIt(),
								VOC_NumberOfInputFields = 2,
								VOC_WhenSubmit = (mail, text) =>
								{
									scNetworkLoading.Instance.LoadingForWhile(SingleTone<GameSystem>.Instance.SendVOCWith(mail, "[blocked]" + text).VPlay().SetFinishFunction(Application.Quit));
								},
								Btn2Clicked = Application.Quit
							});
							break;
						}
					case -2:
						{
							//액션카운트가 맞지 않는 경우를 대비하여, 예비로직을 하나 넣도록 한다.
							StatusHolder<CommonStatus>.Instance.ActionCountMissMatchCount.Add(1);
							succeeded = true;
							break;
						}
					default:
						{
							succeeded = true;
							break;
						}
				}

				if (succeeded)
				{
					//로그인 통과의 조건은 서버가 내는 Succeeded와 토큰 정보를 받았느냐 이다. 추후 변동될 수 있다.
					LoginCache.UID = recv.GetValue("uid", -1).ToInt();
					LoginCache.UserNickname = recv.GetValue("nick", "임시닉네임").ToString();
					// Server time from this reply becomes the base for later CurrentUTC reads,
					// such as the nickname change time and the ranking refresh time.
					SingleTone<LoginCache>.Instance.TimeFromLogin = new NetworkTime(recv.GetValue("time").ToInt64());

					// A token is taken from the reply only when none is cached, and it is saved at
					// once so it outlives a restart.
					if (LoginCache.CloudToken.IsNullOrEmpty())
					{
						LoginCache.CloudToken = a.DictionaryResult.GetValue("token", string.Empty).ToString();
						StatusHolder<SaveData>.Instance.SaveAllDataNow();
					}

					// The count is raised before ActionConfirm is built, and that constructor adds
					// one more to what it sends.
					StatusHolder<SaveData>.Instance.ClientActionCount++;
					// The wait ensures the server's confirmed count is in place before the save
					// and before IsLoginSucceeded frees waiting requests.
					yield return new ToGameServer.ActionConfirm().Waiter;
					StatusHolder<SaveData>.Instance.SaveAllDataNow();
					LoginCache.IsLoginSucceeded = true;

					// The version check runs only when Defines.IsLorrodorNetUpdate is set, after
					// login is already marked as done.
					if (Defines.IsLorrodorNetUpdate)
					{
						yield return wonzoupgrade().VPlay();
					}
				}
			}

			/// <summary>
			/// Downloads a JSON version file and offers an update dialog when the app version is
			/// below its "min" value. A failed download does nothing.
			/// </summary>
			protected IEnumerator wonzoupgrade()
			{
				WWW w = new WWW("https://lorrodor.net/public/evolutionheroversion.txt");
				do
				{
					yield return null;
				}
				while (!w.isDone);
				if (w.error == null)
				{
					Dictionary<string, object> dict = Json.Deserialize(w.text) as Dictionary<string, object>;
					// Both "min" and "last" must be present, because a missing key makes the
					// indexer throw. Only "min" decides whether the dialog appears.
					var min = dict["min"].ToInt();
					var last = dict["last"].ToInt();
					// Equal versions pass. For example, with min 12, versions 12 and 13 go on and
					// version 11 sees the dialog.
					if (Defines.AppVersion >= min)
					{
						yield break;
					}
					scDialog.Create(new scDialog.Info()
					{
						NumberofButtons = 2,
						ShowText = "Sign-7".LocaleIt(),
						Btn1Text = "btnUpdate".LocaleIt(),
						Btn1Clicked = delegate ()
						{
							Application.OpenURL("https://lorrodor.net/public/evolutionhero.apk");
							Application.Quit();
						},
						Btn2Text = "Quit".LocaleIt(),
						Btn2Clicked = Application.Quit
					});
				}

				yield break;
			}
		}

		/// <summary>
		/// Fetches server time and resets the cached login time to it. Result shows whether the
		/// reply had a "time" value.
		/// </summary>
		public class Time : AbsRequest
		{
			public bool Result;
			public Time() : base()
			{
				RunGet();
			}

			public override string APIname => "sign/time";

			protected override scAbsRestAPIserver MyServer => scGameServer.Instance;

			protected override IEnumerator AfterProcess(int result, Dictionary<string, object> recv, scAbsRestAPIserver.Action a)
			{
				// One frame is yielded before the reply is read.
				yield return null;
				if (recv.ContainsKey("time"))
				{
					long current = recv.GetValue("time").ToInt64();
					var server = new NetworkTime(current);
					var local = SingleTone<LoginCache>.Instance.TimeFromLogin;
					var server_c = server.CurrentUTC;
					var local_c = local.CurrentUTC;
					var ts_diff = (server_c - local_c);

					// Reset rebases the existing NetworkTime instead of replacing it, so code
					// holding that instance sees the new time.
					SingleTone<LoginCache>.Instance.TimeFromLogin.Reset(current);
					Result = true;
				}
				else
				{
					Result = false;
				}
			}
		}

		/// <summary>
		/// Downloads the top-ranker list and keeps it as JSON in the save data for use when the
		/// server can't be reached.
		/// </summary>
		public class TopRankers : AbsRequest
		{
			/// <summary>
			/// Starts as the device time when the type is first used, until a successful fetch
			/// replaces it with server-synchronized time.
			/// </summary>
			public static DateTime LastRankingRefreshTime = DateTime.UtcNow;
			public TopRankers()
			{
				RunGet(
					prm("uuid", StatusHolder<SaveData>.Instance.ClientUUID),
					prm("locale", ISOCodeGetter.ISO),
					prm("code", HDUtil.GetCode_Encoded()),
					prm("os", "and"));
			}

			protected override scAbsRestAPIserver MyServer => scGameServer.Instance;

			public override string APIname => "ranking/top";

			/// <summary>
			/// If Defines.RefreshQuery is set, the code first requests that URL and waits for it to
			/// finish, ignoring the reply. It then waits until a client UUID exists.
			/// </summary>
			protected override IEnumerator PreProcess()
			{
				if (!Defines.RefreshQuery.IsNullOrEmptyStr())
				{
					WWW w = new WWW(Defines.RefreshQuery);
					do
					{
						yield return null;
					}
					while (!w.isDone);
				}
				while (StatusHolder<SaveData>.Instance.ClientUUID.IsNullOrEmptyStr())
				{
					yield return null;
				}
			}

			protected override IEnumerator AfterProcess(int result, Dictionary<string, object> recv, scAbsRestAPIserver.Action a)
			{
				SucceededAfterProcess(result, recv, a);
				yield break;
			}

			/// <summary>
			/// Non-zero results leave both the stored list and the refresh time unchanged.
			/// </summary>
			private void SucceededAfterProcess(int result, Dictionary<string, object> recv, scAbsRestAPIserver.Action a)
			{
				if (result != 0)
				{
					return;
				}

				// Any exception while storing is swallowed, so a bad reply can't interrupt a
				// Ranking request that is waiting on this one.
				try
				{
					//파일도 저장해서 서버 통신을 시도하지 못할 때도 백업하여 사용하도록 한다.
					LastRankingRefreshTime = SingleTone<LoginCache>.Instance.TimeFromLogin.CurrentUTC;
					var rankers = recv.GetValue("rankers") as Dictionary<string, object>;
					// The "rankers" dictionary is stored as a JSON string. If the key is missing,
					// the cast gives null, and that is what gets serialized.
					StatusHolder<SaveData>.Instance.TopRankings = Json.Serialize(rankers);
					StatusHolder<SaveData>.Instance.SaveAllDataNow();
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
