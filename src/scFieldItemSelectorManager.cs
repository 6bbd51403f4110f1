/*
 * Holds the selected field cat and handles touches on the empty field. A field click clears the
 * saved and held selection and unmarks every cat. Pressing the field disables the scroller, and
 * releasing it re-enables the scroller after a wait.
 */
using HDModel;
using WELRIRIO;
using static WELRIRIO.Util;

public class scFieldItemSelectorManager : scEventRecverSingleton<scFieldItemSelectorManager>
{
    public scFieldItem SelectedCat;

    public void WhenFieldClicked()
    {
		StatusHolder<SaveData>.Instance.SelectedCatInstanceID = -1;
		SelectedCat = null;

		scSingleToneForMB<scField>.Instance.TotalCats_ClonedList.VRunEach(v =>
			v.GetComponent<scFieldItemSelector>().VRunIfNotNull(t => {
				t.IsSelected = false;
            }));
	}

    public void WhenFieldPressed()
    {
		scSingleToneForMB<scFieldScroller>.Instance.enabled = false;
	}

    public void WhenFieldReleased()
    {
		scSingleToneForMB<scFieldScroller>.Instance.enabled = true;

		// A drag of more than 4 in total waits CatScrollDelay before following resumes, while a
		// plain tap waits zero.
		if (scEventRecverSingleton<scFieldScrollManager>.Instance.LastDragTotalScrollAmount > 4)
		{
			scSingleToneForMB<scFieldScroller>.Instance.Wait(RefTable.StubValues.CatScrollDelay);
		}
		else
		{
			scSingleToneForMB<scFieldScroller>.Instance.Wait(0);
		}
	}
}
