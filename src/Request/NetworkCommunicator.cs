/*
 * Client requests to an in-app-purchase REST server, plus the shared plumbing that sends them and
 * reads the replies. Each request class posts the client uuid and an app tag through RunPost,
 * names its endpoint in APIname, picks scIAPServer through MyServer, and reads the parsed reply in
 * AfterProcess. scAbsRestAPIserver builds a GET query string or a JSON POST body against URL +
 * apiname. It wraps the request in an Action, whose coroutine waits for completion, parses the
 * body as JSON and pulls out the integer "result". AutoReward chains into Coupon, redeeming each
 * code the server returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ANMiniJSON;
using HDModel;
using UnityEngine;
using UnityEngine.Networking;
using WELRIRIO;

namespace Request {
    public class ToIAPServer {
        /// <summary>
        /// Posts the client uuid, then redeems every code the server lists under "rewards" by
        /// issuing a Coupon request for each.
        /// </summary>
        public class AutoReward : AbsRequest {
            /// <summary>
            /// Codes from the most recent reply; cleared at the start of each AfterProcess, so a
            /// reply without rewards leaves it empty.
            /// </summary>
            public List<string> ReceivedCoupons = new List<string>();

            public AutoReward() {
                RunPost(
                    scAbsRestAPIserver.prm("uuid", StatusHolder<SaveData>.Instance.ClientUUID),
                    scAbsRestAPIserver.prm("app", "cathome2048")
                    );
            }

            public override string APIname {
                get {
                    return "sign/autoreward";
                }
            }

            protected override scAbsRestAPIserver MyServer {
                get {
                    return scIAPServer.Instance;
                }
            }

            protected override IEnumerator AfterProcess(int result, Dictionary<string, object> recv, scAbsRestAPIserver.Action a) {
                // A missing "rewards" key or a non-list value gives null, and the conversion below
                // is skipped.
                var ls = recv.GetValue("rewards", 0) as List<object>;

                ReceivedCoupons.Clear();

                if (ls != null && ls.Count != 0) {
                    // Each entry is turned into text with ToString, so numeric codes arrive as
                    // their string form.
                    ls.VConvert<object, string>((object v) => {
                        return v.ToString();
                    }).CloneTo(ReceivedCoupons);
                }

                // Each Coupon is constructed, which posts it, and its Waiter is yielded before the
                // next code, so redemptions run one after another; the title override makes the
                // gain popup show the daily-reward text instead of the default coupon title.
                foreach (string v in ReceivedCoupons) {
                    yield return new Coupon(v, LocalTableExtensionMethods.LocaleIt("TodayRewardReceived")).Waiter;
                }
            }
        }

        /// <summary>
        /// Asks whether an automatic reward is waiting, without claiming it.
        /// </summary>
        public class AutoRewardCheck : AbsRequest {
            public bool IsExist = false;

            public AutoRewardCheck() {
                RunPost(
                    scAbsRestAPIserver.prm("uuid", StatusHolder<SaveData>.Instance.ClientUUID),
                    scAbsRestAPIserver.prm("app", "cathome2048")
                    );
            }

            public override string APIname {
                get {
                    return "sign/hasautoreward";
                }
            }

            protected override scAbsRestAPIserver MyServer {
                get {
                    return scIAPServer.Instance;
                }
            }

            protected override IEnumerator AfterProcess(int result, Dictionary<string, object> recv, scAbsRestAPIserver.Action a) {
                // A missing "hasReward" reads as 0, so IsExist is false; any nonzero integer makes
                // it true.
                var b = recv.GetValue("hasReward", 0).ToInt();
                IsExist = b != 0;
                yield break;
            }
        }

        public class Coupon: AbsRequest {
            /// <summary>
            /// Kept from the constructor; the posted "CouponCode" parameter carries the same value.
            /// </summary>
            string used_coupon_code;
            /// <summary>
            /// An empty string means AfterProcess falls back to the localized "CouponPresent"
            /// title.
            /// </summary>
            string title_text_overrided;

            public bool RESULT = false;

            public Coupon(string code, string title_text = "") {
                title_text_overrided = title_text;
                used_coupon_code = code;

                RESULT = false;
                RunPost(
                    scAbsRestAPIserver.prm("uuid", StatusHolder<SaveData>.Instance.ClientUUID),
                    scAbsRestAPIserver.prm("CouponCode", code),
                    scAbsRestAPIserver.prm("app", "cathome2048")
                    );
            }

            protected override scAbsRestAPIserver MyServer {
                get {
                    return scIAPServer.Instance;
                }
            }

            public override string APIname {
                get {
                    return "sign/coupon";
                }
            }

            protected override IEnumerator AfterProcess(int result, Dictionary<string, object> recv, scAbsRestAPIserver.Action a) {
                // For this endpoint 1 means success, while Sign treats 0 as success.
                if (result == 1) {
                    RESULT = true;

                    // Reward amounts are read from the top level of the same reply that carried
                    // "result".
                    var param = ParseCoupon(recv);

                    if (title_text_overrided.IsNullOrEmpty()) {
                        title_text_overrided = LocalTableExtensionMethods.LocaleIt("CouponPresent");
                    }

                    // AfterProcess does not finish until the gain popup's coroutine completes, so
                    // a caller yielding on this request also waits for the popup.
                    yield return scSingleToneForMB<scResourceGainPopup>.Instance.GainAndOpen(param, title_text_overrided, true).VPlay();
                }
                else {
                    RESULT = false;
                    scSingleToneForMB<scMessageNoty>.Instance.MessageStart(LocalTableExtensionMethods.LocaleIt("ThereIsNoCoupon"), messageTime: 0.35f, speed: 0.03f);
                }
            }

            /// <summary>
            /// Accepts a JSON text; input that is not a JSON object, or any exception while
            /// parsing, yields null instead of throwing.
            /// </summary>
            public static scResourceGainPopup.ResourceGain ParseCoupon(string coupon) {
                try {
                    var dict = Json.Deserialize(coupon) as Dictionary<string, object>;

                    if (dict == null) return null;

                    return ParseCoupon(dict);
                }
                catch (Exception) {
                    return null;
                }
            }

            /// <summary>
            /// Missing "CatCoin" and "CatGacha" count as 0, but a missing "ACat" is passed on as
            /// -1, not 0.
            /// </summary>
            public static scResourceGainPopup.ResourceGain ParseCoupon(Dictionary<string, object> recv) {
                var rg = new scResourceGainPopup.ResourceGain();
                rg.Add(Defines.ResourceType.CatCoin,
                    recv.GetValue("CatCoin", 0).ToInt()
                    );
                rg.Add(Defines.StoreGoodsType.ACat,
                    recv.GetValue("ACat", -1).ToInt()
                    );
                rg.Add(Defines.StoreGoodsType.CatGacha,
                    recv.GetValue("CatGacha", 0).ToInt()
                    );

                return rg;
            }
        }

        /// <summary>
        /// Registers this client with the server; the uuid is only sent once one is stored, so on a
        /// first run the server's reply supplies it.
        /// </summary>
        public class Sign : AbsRequest {
            public Sign() {
                string uuid = StatusHolder<SaveData>.Instance.ClientUUID;

                var dict = new Dictionary<string, object>();

                if (!uuid.IsNullOrEmpty())
                    dict.Add("uuid", uuid);

                dict.Add("app", "cathome2048");
                dict.Add("os", "and");
                dict.Add("AppVersion", Defines.AppVersion.ToString());
                dict.Add("token", SingleTone<LoginCache>.Instance.GCMToken);
                // The getter created here may still be loading; PreProcess waits for a loaded code
                // and overwrites this entry before the post goes out.
                dict.Add("country", new ISOCodeGetter().ISOCode);

                RunPost(dict);
            }

            protected override scAbsRestAPIserver MyServer {
                get {
                    return scIAPServer.Instance;
                }
            }

            public override string APIname {
                get {
                    return "sign/sign";
                }
            }

            /// <summary>
            /// Spins one frame at a time until a new ISOCodeGetter finishes loading, then replaces
            /// the "country" entry in parameters with the loaded code.
            /// </summary>
            protected override IEnumerator PreProcess() {
                // ISOCode loading wait
                var iso = new ISOCodeGetter();

                while (iso.Loading) {
                    yield return null;
                }
                parameters["country"] = iso.ISOCode;
            }

            protected override IEnumerator AfterProcess(int result, Dictionary<string, object> recv, scAbsRestAPIserver.Action a) {
                // Result 0 is success here; a non-empty uuid from the server is stored and saved
                // at once, so later requests send it.
                if (result == 0) {
                    var uuid = recv.GetValue("uuid", string.Empty).ToString();

                    if (!uuid.IsNullOrEmpty()) {
                        StatusHolder<SaveData>.Instance.ClientUUID = uuid;
                        StatusHolder<SaveData>.Instance.SaveAllDataNow();
                    }

                    var isIAPEnabled = recv.GetValue("purchased", 0).ToInt();
                }
                else {
                    // On failure only during the first run (RunCount 0) a one-button dialog
                    // appears whose OK quits the application; on later runs a failure shows
                    // nothing.
                    if (StatusHolder<SaveData>.Instance.RunCount == 0)
                        scDialog.Create(new scDialog.Info() {
                            ShowText = LocalTableExtensionMethods.LocaleIt("IAPSign-1", result),
                            NumberofButtons = 1,
                            Btn1Text = LocalTableExtensionMethods.LocaleIt("OK"),
                            Btn1Clicked = Application.Quit
                        });
                }
                yield break;
            }
        }
    }
}
namespace WELRIRIO
{
    /// <summary>
    /// Base for REST endpoints: subclasses supply URL, and apiname is appended to it with no
    /// separator added, so URL must end with any slash the path needs.
    /// </summary>
    public abstract class scAbsRestAPIserver : MonoBehaviour
    {
        public abstract string URL
        {
            get;
        }

        /// <summary>
        /// Pairs a key with a value for the params overloads of Get and Post.
        /// </summary>
        public static Util.Struct<string, object> prm(string s, object o) {
            return Util.MakeTuple(s, o);
        }

        /// <summary>
        /// Wraps one in-flight request. The constructor starts the wait coroutine at once, so
        /// Result, DictionaryResult and DownloadedFullJSON are only meaningful after Waiter
        /// completes.
        /// </summary>
        public class Action
        {
            public Action(UnityWebRequest req) {
                request = req;
                // A UnityWebRequest does nothing until Send is called, whereas a WWW begins
                // downloading as soon as it is constructed.
                request.Send();
                cc = wait_coroutine().VPlay();
            }

            public Action(WWW req) {
                request_www = req;
                cc = wait_coroutine_www().VPlay();
            }

            public CoroutineClass Waiter { 
                get {
                    return cc;
                }
            }

            CoroutineClass cc;
            UnityWebRequest request;
            WWW request_www;

            IEnumerator wait_coroutine() {
                // The do-while always yields at least one frame before checking isDone.
                do {
                    yield return null;
                } while (!request.isDone);

                // Only network errors are replaced with "{}"; an HTTP error status with a body
                // still has that body parsed.
                if (!request.isNetworkError) {
                    DownloadedFullJSON = request.downloadHandler.text;
                }
                else {
                    DownloadedFullJSON = "{}";
                }

                DictionaryResult = Json.Deserialize(DownloadedFullJSON) as Dictionary<string, object>;
                var g = DictionaryResult.GetValue("result");
                // A reply of {"result":1} gives Result 1, while a missing key, including the "{}"
                // used after an error, gives the default 0.
                this.Result = g.GetSmart<object, int>((object v) => {
                    return v.ToInt();
                }, 0);
            }

            IEnumerator wait_coroutine_www() {
                do {
                    yield return null;
                } while (!request_www.isDone);

                // A null error string means the WWW download succeeded.
                if (request_www.error == null) {
                    DownloadedFullJSON = request_www.text;
                }
                else {
                    DownloadedFullJSON = "{}";
                }

                DictionaryResult = Json.Deserialize(DownloadedFullJSON) as Dictionary<string, object>;
                var g = DictionaryResult.GetValue("result");
                this.Result = g.GetSmart<object, int>((object v) => {
                    return v.ToInt();
                }, 0);
            }

            public string DownloadedFullJSON;
            public int Result;
            public Dictionary<string, object> DictionaryResult;
            
            /// <summary>
            /// Checks whichever request this Action was built with, preferring the UnityWebRequest
            /// when it is set.
            /// </summary>
            public bool NotYet {
                get {
                    return request != null ? 
                        !request.isDone : 
                        !request_www.isDone;
                }
                  
            }
        }

        /// <summary>
        /// Folds the pairs into a dictionary; Dictionary.Add throws if the same key appears twice.
        /// </summary>
        public Action Get(string apiname, params Util.Struct<string, object>[] kv_tuples) {
            var dict = new Dictionary<string, object>();

            foreach(var c in kv_tuples) {
                dict.Add(c.v1, c.v2);
            }

            return Get(apiname, dict);
        }

        public Action Post(string apiname, params Util.Struct<string, object>[] kv_tuples) {
            var dict = new Dictionary<string, object>();

            foreach (var c in kv_tuples) {
                dict.Add(c.v1, c.v2);
            }

            return Post(apiname, dict);
        }

        /// <summary>
        /// Builds the query from the dictionary: {"uuid":"a","app":"b"} becomes
        /// "?uuid=a&amp;app=b", while an empty dictionary leaves a bare "?".
        /// </summary>
        public Action Get(string apiname, Dictionary<string, object> param) {
            string paramStr = "?";

            foreach(var kv in param) {
                paramStr += (kv.Key + "=" + kv.Value + "&");
            }

            // Drops the trailing '&' left by the loop; a bare "?" is kept as is.
            if(paramStr[paramStr.Length - 1] == '&') {
                paramStr = paramStr.Remove(paramStr.Length - 1, 1);
            }

            var fulladdr = URL + apiname + paramStr;

            var request = UnityWebRequest.Get(fulladdr);

            return new Action(request);
        }

        /// <summary>
        /// Serializes the parameters to JSON and sends them as ASCII bytes with a JSON content
        /// type. Any exception while setting up the request returns null, so callers must handle a
        /// null Action.
        /// </summary>
        public Action Post(string apiname, Dictionary<string, object> param) {
            string jsonStr = Json.Serialize(param);

            try {
                var headers = new Dictionary<string, string>();
                headers.Add("Content-Type", "application/json");
                var body_data = System.Text.Encoding.ASCII.GetBytes(jsonStr.ToCharArray());
                var www = new WWW(URL + apiname, body_data, headers);

                return new Action(www);
            }
            catch(Exception) {
                return null;
            }
        }
    }
}
/// <summary>
/// Lazily created singleton on a new GameObject named "Server", kept across scene loads; it differs
/// from scIAPServer only in its base URL.
/// </summary>
public class scGameServer : WELRIRIO.scAbsRestAPIserver
{
    static scGameServer _instance = null;

    public static scGameServer Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject().AddComponent<scGameServer>();
                _instance.name = "Server";
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public override string URL
    {
        get
        {
            return Defines.URLServer;
        }
    }
}

/// <summary>
/// Same lazy singleton pattern as scGameServer, with its own GameObject, also named "Server", aimed
/// at Defines.URL_IAPServer.
/// </summary>
public class scIAPServer : WELRIRIO.scAbsRestAPIserver {
    static scIAPServer _instance = null;

    public static scIAPServer Instance {
        get {
            if (_instance == null) {
                _instance = new GameObject().AddComponent<scIAPServer>();
                _instance.name = "Server";
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public override string URL {
        get {
            return Defines.URL_IAPServer;
        }
    }
}
