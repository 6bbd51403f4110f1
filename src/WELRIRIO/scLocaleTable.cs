/*
 * Builds an in-memory lookup of every script row, keyed by its Key, and resolves keys to text in
 * the language stored in the save data. The lookup is filled once in the constructor. Get, TryGet
 * and the LocaleIt string extensions read the language at call time, so a later ChangeLanguage
 * affects the next lookup without rebuilding anything. ChangeLanguage also passes the change to
 * the locale manager and refreshes the localized labels in the current scene. The UILabel SetText
 * extensions hand a term and its format arguments to the label's scLocaleObjectForUILabel
 * component.
 */
using System.Collections.Generic;

using UnityEngine;
using Model;
using HDModel;
using static WELRIRIO.RefTable;

namespace WELRIRIO
{
    public class LocaleTable : SingleTone<LocaleTable>
    {
        /// <summary>
        /// Keyed by each row's Key and filled only by the constructor.
        /// </summary>
        private Dictionary<string, ScriptsDataRow> Datas;

        public LocaleTable()
        {
            Datas = new Dictionary<string, ScriptsDataRow>();

            List<ScriptsDataRow> list = NonMonoSingleton<ScriptsModel>.Instance.FindAll(v => true);

            foreach (ScriptsDataRow r in list)
            {
                // Dictionary.Add throws ArgumentException on a repeated key, so every row returned
                // by the model must carry a distinct Key.
                Datas.Add(r.Key, r);
            }
        }

        public string Get(string key)
        {
            ScriptsDataRow r = null;
            if (Datas.TryGetValue(key, out r))
            {
                return r.GetString(StatusHolder<SaveData>.Instance.CurrentLanguage);
            }
            else
            {
                // A missing key yields a visible placeholder such as "[title] is not Exist"
                // instead of null or an exception, so a caller can't detect the miss through Get;
                // TryGet reports it.
                return "[" + key + "] is not Exist";
            }
        }

        public string Get(string key, params object[] objs)
        {
            ScriptsDataRow r = null;
            if (Datas.TryGetValue(key, out r))
            {
                // string.Format throws FormatException if the stored text refers to more
                // placeholders than objs supplies.
                return string.Format(r.GetString(StatusHolder<SaveData>.Instance.CurrentLanguage), objs);
            }
            else
            {
                return "[" + key + "] is not Exist";
            }
        }

        public bool TryGet(string key,out string val)
        {
            ScriptsDataRow r = null;
            if (Datas.TryGetValue(key, out r))
            {
                val = r.GetString(StatusHolder<SaveData>.Instance.CurrentLanguage);
                return true;
            }
            else
            {
                // val still gets the placeholder text, so a caller that ignores the false result
                // shows the same message Get would.
                val = "[" + key + "] is not Exist";
                return false;
            }
        }
        
    
        public void ChangeLanguage(SystemLanguage language,bool isOverrided = true)
        {
            LocaleManager.ChangeLanguage(LocaleManager.SystemToSupported(language));

            StatusHolder<SaveData>.Instance.CurrentLanguage = language;

            // Passing isOverrided as false leaves LocaleOverrided at whatever value it already
            // held.
            if (isOverrided)
            {
                StatusHolder<SaveData>.Instance.LocaleOverrided = true;
            }

            // Only labels in the current scene are refreshed, and their Refresh runs after the
            // stored language already holds the new value.
            List<scLocaleObjectForUILabel> ls = Util.FindAllInCurrentScene<scLocaleObjectForUILabel>();
            foreach (scLocaleObjectForUILabel o in ls)
            {
                o.Refresh();
            }
        }
    }

    public static class LocalTableExtensionMethods
    {
        public static string LocaleIt(this string key)
        {
            return LocaleTable.Instance.Get(key);
        }

        public static string LocaleIt(this string key, params object[] objs)
        {
            return LocaleTable.Instance.Get(key, objs);
        }

        public static string SetText(this UILabel lb,string text,params object[] params_obj)
        {
            // A label without the scLocaleObjectForUILabel component is left as it is, and its
            // current text is returned.
            scLocaleObjectForUILabel obj = lb.GetComponent<scLocaleObjectForUILabel>();
            if (obj != null)
            {
                obj.SetTerm(text, params_obj);
            }
            return lb.text;
        }

        public static string SetText(this UILabel lb, string text, Util.DelegateParam<object[]> param_gen)
        {
            scLocaleObjectForUILabel obj = lb.GetComponent<scLocaleObjectForUILabel>();
            if (obj != null)
            {
                obj.SetTerm(text,param_gen);
            }
            return lb.text;
        }

       
        public static string SetText(this UILabel lb, string text, Util.DelegateParam<object> param_gen)
        {
            scLocaleObjectForUILabel obj = lb.GetComponent<scLocaleObjectForUILabel>();
            if (obj != null)
            {
                obj.SetTerm(text, param_gen);
            }
            return lb.text;
        }
    }
}
