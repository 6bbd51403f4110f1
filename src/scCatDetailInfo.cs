/*
 * Detail panel for one cat: a Spine render, the localized name, the ability text for the cat's
 * level, and the level. Open pushes Close on the back-button stack and calls Refresh. Refresh
 * keeps the last cat when called without an argument, so the rename and name-reset flows can
 * redraw the same cat. The reset button appears only while the cat's name is overridden in save
 * data.
 */
using UnityEngine;
using System;
using HDModel;
using WELRIRIO;
using static WELRIRIO.Defines;
using static WELRIRIO.Util;
using UnityObject = UnityEngine.Object;


public class scCatDetailInfo : scSingleToneForMB<scCatDetailInfo>
{
    [SerializeField]
    private GameObject                  btnNameReset;

    /// <summary>
    /// The cat last passed to Open or Refresh; argument-less Refresh calls reuse it.
    /// </summary>
    private CatInfo                     CurrentCat;
    
    public GameObject                   Content;

    [SerializeField] private scSpineRenderController spi;

    [SerializeField] private UILabel lb_CatName;

    [SerializeField] private UILabel lb_Ability;
    [SerializeField] private UILabel lb_Level;

    public void Open(CatInfo ci)
    {
        Content.SetActiveSmart(true);
        scBackButtonStack.Instance.PushBackbuttonAction(this, Close);

        Refresh(ci);
    }

    public void Refresh(CatInfo ci = null)
    {
        if (ci != null) CurrentCat = ci;
        if (CurrentCat == null) return; // the name changer refreshes it after naming an adopted cat, before any detail was shown
        // The previous render is cleared before creating a new one, so repeated refreshes don't
        // stack renders.
        spi.Clear();
        spi.Create(CurrentCat.Data_Raw.prefabName, CurrentCat.Data_Raw.prefabSkin, SpineAnimationName.Waiting, 100f, scSpineRenderStage.Pair.ScaleSync.X, true);

        lb_CatName.text = CurrentCat.Data_Raw.CatNameForThisLanguage;
        lb_Ability.text = CurrentCat.Data_Raw.CatAbilityForThisLanguage(CurrentCat.level);
        lb_Level.text = "Lv." + CurrentCat.level;

        // Once the override is removed, the reset button hides on the next Refresh.
        btnNameReset.SetActiveSmart(StatusHolder<SaveData>.Instance.CatNames.IsOverrided(CurrentCat.RefID));
    }

    public void WhenNameChangePressed()
    {
        scCatNameChanger.Instance.Open(CurrentCat.RefID);
    }

    public void WhenNameResetPressed()
    {
        scDialog.Create(new scDialog.Info()
        {
            ShowText = "AreYouSureNameReset".LocaleIt(),
            NumberofButtons = 2,
            Btn1Clicked = () =>
            {
                // Button 1 (YES) removes the saved override; the redraw then shows the default
                // name again.
                StatusHolder<SaveData>.Instance.CatNames.RemoveName(CurrentCat.RefID);
                Refresh();
            },
            Btn1Text = "YES".LocaleIt(),
            Btn2Text = "NO".LocaleIt()
        });
    }

    public void Close()
    {
        spi.Clear();
        Content.SetActiveSmart(false);
        scBackButtonStack.Instance.PopTopAction_Ordered(this);
    }

    public void WhenCatTouched()
    {
        // Plays the attack animation once, then sets Waiting back as the base animation.
        spi.SetAnimationOnce(SpineAnimationName.Attack);
        spi.SetAnimationBasic(SpineAnimationName.Waiting, false);
    }
}
