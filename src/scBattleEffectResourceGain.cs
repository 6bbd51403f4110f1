/*
 * Floating label that announces a resource gain. Start plays the coin sound. Initialize and
 * InitializeBonused each build NGUI bracket markup from a colour prefix, a signed amount and the
 * localized resource name, and shift the label up 32 local units per position slot.
 */
using UnityEngine;
using System.Collections.Generic;
using HDModel;
using WELRIRIO;

public class scBattleEffectResourceGain : MonoBehaviour
{
    [SerializeField]
    private UILabel lb;

    // Use this for initialization
    void Start ()
    {
        scSoundPlayer.Instance.PlayNear(eSOUND.Item_CoinRegened);
    }
    
    /// <summary>
    /// CatCoin gets the yellow tag [FFF954] and every other type white. The postfix is a newline, a
    /// space and the localized resource name.
    /// </summary>
    public KeyValuePair<string,string> GetPrePostfix(Defines.ResourceType rt)
    {
        string pre = "[FFFFFF]";
        string post = string.Empty;

        switch (rt)
        {
            case Defines.ResourceType.CatCoin:
                pre = "[FFF954]";
                break;
            default:
                pre = "[FFFFFF]";
                break;
        }
        post = "\n " + SingleTone<GameSystem>.Instance.ResourceNameForCurrentLanguage(rt);

        return new KeyValuePair<string, string>(pre, post);
    }

    public void Initialize(Defines.ResourceType rt, int amount, int position = 0)
    {
        string pre = "[FFFFFF]";
        string post = string.Empty;

        KeyValuePair<string, string> pair = GetPrePostfix(rt);
        pre = pair.Key;
        post = pair.Value;

        // For example, position 2 moves the label up 64 units. The move uses +=, so calling this
        // twice stacks the offsets.
        transform.localPosition += Vector3.up * 32 * position;
        // An amount of 1500 shows as "+1,500" under N0, with culture grouping. Zero also gets "+",
        // and negatives get their sign from ToString.
        lb.text = "[b]" + pre
            + (amount >= 0 ? "+" : string.Empty)
            + amount.ToString("N0") + post + "[-][/b]";
    }

    public void InitializeBonused(Defines.ResourceType rt, int amount, float bonus_ratio, int position = 0)
    {
        string pre = "[FFFFFF]";
        string post = string.Empty;
        KeyValuePair<string, string> pair = GetPrePostfix(rt);
        pre = pair.Key;
        post = pair.Value;

        transform.localPosition += Vector3.up * 32 * position;
        // For example, a bonus_ratio of 0.125 becomes 12.5 and shows as "(+12.5%)", -0.2 shows
        // "(-20%)", and 0 shows "(0%)".
        string bpart = string.Format("[sub][00FF00]({0:+#.#;-#.#;0}%)[-][/sub]",
            bonus_ratio * 100);


        lb.text = bpart + "\n" + "[b]" + pre
            + (amount >= 0 ? "+" : string.Empty)
            + amount.ToString("N0") + post + "[-][/b]";
    }
}
