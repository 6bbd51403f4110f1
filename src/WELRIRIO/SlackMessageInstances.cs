/*
 * Holds one prebuilt Slack payload string and posts it as a Unity coroutine; only that string is
 * saved, so a stored message can be restored and sent later exactly as built.
 */
using static WELRIRIO.Defines;
using System.Collections;
using UnityEngine;
using static WELRIRIO.Util;

namespace WELRIRIO
{
    public class SlackMessageInstances : Save_SerializeObject
    {

        public string Arg;
        public bool SurpressSendEvenEditor;
        public SlackMessageInstances()
        {
            this.Arg = string.Empty;
        }

        /// <summary>
        /// Builds the payload once from the app name and the message, prefixed with "[CASH]" when
        /// GameSystem reports cash was used, plus an empty extra-field dictionary.
        /// </summary>
        public SlackMessageInstances(string message,bool _SurpressSendEvenEditor = false)
        {
            this.SurpressSendEvenEditor = _SurpressSendEvenEditor;
            var p = new HDModel.Slack();
            var cash = SingleTone<GameSystem>.Instance.IsCashUsed() ? "[CASH]" : string.Empty;
            this.Arg = p.MakeData_New(HDModel.MonoSingleton<HDModel.DirectorBase>.Instance.AppName, cash + message, new System.Collections.Generic.Dictionary<string, string>());
        }

        /// <summary>
        /// Starts the send, then yields one frame at a time until the request reports isDone; the
        /// do-while yields at least once even if the request is already done.
        /// </summary>
        public IEnumerator Send()
        {
            var w= HDModel.Slack.SendWithPushData(Arg);
            do
            {
                yield return null;
            }
            while (w.isDone == false);
        }

        /// <summary>
        /// Only Arg round-trips through saving, so a restored instance has SurpressSendEvenEditor
        /// false.
        /// </summary>
        public override bool DeserializeFrom(object o, string if_fail_use_this_data = "")
        {
            this.Arg = o.ToString();
            return true;
        }

        public override string Serialize()
        {
            return this.Arg;
        }
    }
}
