/*
 * Shows modal dialogs through one shared instance backed by a static stack of Info records. Create
 * builds the prefab on first use, pushes the Info and displays it. DestroyLast pops the top and
 * redisplays the one below, or destroys the object when the stack empties. Apply rebinds every
 * label, panel and button from a single Info, so only the top entry is ever shown.
 */
using System.Security.Permissions;
using UnityEngine;
using WELRIRIO;
using System.Collections.Generic;
using System;

public class scDialog : MonoBehaviour
{
    static scDialog instance = null;

    [SerializeField] private UILabel[] mainText;

    [SerializeField] private scDialogButtonSet btnset1;
    [SerializeField] private scDialogButtonSet btnset2;

    [SerializeField] private UITexture background;

    [SerializeField] private GameObject NormalDlg;

    [SerializeField] private GameObject VOCDlg;
    [SerializeField] private UILabel[] lb_inputs;
    [SerializeField] private UILabel lb_lower;

    /// <summary>
    /// Static and paired with DontDestroyOnLoad, so pending dialogs persist across scene loads; the
    /// last entry is the one displayed.
    /// </summary>
    static List<Info> DialogStacks = new List<Info>();

    public class Info
    {
        public bool IsDialogBackgroundTransparent = false;
        public bool IsBackButtonClose = false;
        public Util.DelegateVoid0Param BackButtonAction_Addr = null;
        public string Tag = string.Empty;
        /// <summary>
        /// AutoClose true makes scDialogButton pop this dialog before running the button's handler.
        /// </summary>
        public bool AutoClose = true;
        public string ShowText = null;

        public int NumberofButtons;
        public string Btn1Text;
        public string Btn2Text;
        public Util.DelegateVoid0Param Btn1Clicked;

        public Util.DelegateVoid0Param Btn2Clicked;

        public enum DialogType { ButtonOnly, VOC }

        public string VOC_InputFieldBasicStr1;
        public string VOC_InputFieldBasicStr2;
        public Util.DelegateVoidParam<string, string> VOC_WhenSubmit;
        public int VOC_NumberOfInputFields;
        public string VOC_LowerString;
        public DialogType DType;

        /// <summary>
        /// The NO button has no handler, so it only closes the dialog through AutoClose.
        /// </summary>
        public static Info CreateQuitGame()
        {
            return new Info { ShowText = "QuitConfirm".LocaleIt(), NumberofButtons = 2, Btn1Text = "YES".LocaleIt(), Btn2Text = "NO".LocaleIt(), Btn1Clicked = () => { Application.Quit(); } };
        }
    }

    public static scDialog Instance { get { return instance; } }

    public static bool isDialogAlive { get { return instance != null; } }

    public static scDialog Create(Info dlginfo)
    {
        if (instance == null)
            instance = scPrefabs.Create<scDialog>(scPrefabs.Instance.PrefabDialog);

        // A second Create while one is shown reuses the object: the new Info covers the old one,
        // which reappears after DestroyLast.
        DialogStacks.Add(dlginfo);
        instance.Apply(dlginfo);

        return instance;
    }

    public static void DestroyLast()
    {
        if (instance)
        {
            // Example: with stack [A, B], this removes B and reapplies A; a second call empties
            // the stack and destroys the object.
            DialogStacks.RemoveAt(DialogStacks.Count - 1);
            if (DialogStacks.Count == 0)
            {
                Destroy(instance.gameObject);
                // Object.Destroy takes effect at frame end, so instance is cleared now so that a
                // Create later this frame builds a fresh dialog.
                instance = null;
            }
            else
            {
                var info = DialogStacks[DialogStacks.Count - 1];
                instance.Apply(info);
            }
        }
    }

    public void DestroyAll(System.Predicate<Info> det)
    {
        if (instance)
        {
            // Entries other than the displayed one are removed at once; the displayed one goes
            // through DestroyLast so the one below is reapplied. Example: [A, B, C] showing C,
            // with det matching A and C, leaves [B] showing B.
            DialogStacks.RemoveAll(v => v != instance.CurrentInfo && det(v));
            if (det(instance.CurrentInfo))
                DestroyLast();
        }
    }

    public void DestroyAll()
    {
        if (instance)
        {
            DialogStacks.Clear();
            Destroy(instance.gameObject);
            instance = null;
        }
    }

    public string Tag { get { return CurrentInfo.Tag; } }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        if (scSingleToneForMB<scBackButtonStack>.Instance != null)
            scSingleToneForMB<scBackButtonStack>.Instance.PushBackbuttonAction(this, BackButtonAction);
    }

    void OnDestroy()
    {
        if (scSingleToneForMB<scBackButtonStack>.Instance != null)
            scSingleToneForMB<scBackButtonStack>.Instance.PopTopAction_Ordered(this);
    }

    void BackButtonAction()
    {
        if (CurrentInfo.IsBackButtonClose)
        {
            if (CurrentInfo.BackButtonAction_Addr != null)
                CurrentInfo.BackButtonAction_Addr();

            // The back action runs first, while CurrentInfo still describes the closing dialog.
            DestroyLast();
        }

        // Re-registered after every press, closed or not; if the object is being destroyed,
        // OnDestroy's pop runs later at frame end.
        if (scSingleToneForMB<scBackButtonStack>.Instance != null)
            scSingleToneForMB<scBackButtonStack>.Instance.PushBackbuttonAction(this, BackButtonAction);
    }


    public Info CurrentInfo;

    public void Apply(Info i)
    {
        CurrentInfo = i;
        mainText.VRunEach(v => v.text = i.ShowText);

        background.SetActiveSmart(!i.IsDialogBackgroundTransparent);

        NormalDlg.SetActiveSmart(i.DType == Info.DialogType.ButtonOnly);
        VOCDlg.SetActiveSmart(i.DType == Info.DialogType.VOC);

        switch (i.DType)
        {
            case Info.DialogType.ButtonOnly:
                // Exactly 2 selects the two-button set; any other count, including 0 or 3, shows
                // the single button bound to Btn1.
                switch (i.NumberofButtons)
                {
                    case 2:
                        btnset1.gameObject.SetActive(false); 
                        btnset2.gameObject.SetActive(true);

                        btnset2.buttons[0].BtnName.text = i.Btn1Text; 
                        btnset2.buttons[1].BtnName.text = i.Btn2Text;

                        btnset2.buttons[0].ClickedBehaviour = i.Btn1Clicked;
                        btnset2.buttons[1].ClickedBehaviour = i.Btn2Clicked;
                        break;

                    default:
                        btnset1.gameObject.SetActive(true); btnset2.gameObject.SetActive(false);

                        btnset1.buttons[0].BtnName.text = i.Btn1Text;

                        btnset1.buttons[0].ClickedBehaviour = i.Btn1Clicked;
                        break;
                }
                break;

            case Info.DialogType.VOC:
                lb_inputs[0].text = i.VOC_InputFieldBasicStr1;
                lb_inputs[1].text = i.VOC_InputFieldBasicStr2;
                // Only the first input label is toggled; the second is always shown.
                lb_inputs[0].SetActiveSmart(i.VOC_NumberOfInputFields == 2);

                btnset1.gameObject.SetActive(false); btnset2.gameObject.SetActive(true);
                btnset2.buttons[0].BtnName.text = "OK".LocaleIt();
                btnset2.buttons[1].BtnName.text = "Cancel".LocaleIt();

                // OK passes the two labels' current texts, read at click time; Cancel runs
                // Btn2Clicked.
                btnset2.buttons[0].ClickedBehaviour = () =>
                {
                    i.VOC_WhenSubmit(lb_inputs[0].text, lb_inputs[1].text);
                };

                btnset2.buttons[1].ClickedBehaviour = i.Btn2Clicked;

                lb_lower.text = i.VOC_LowerString;
                break;
        }
    }
}
