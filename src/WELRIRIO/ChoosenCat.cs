/*
 * Keeps one store offer's cat pick and rerolls it on a timer. Refresh picks a new cat when none is
 * set (CurrentCat below 0) or when LastRefreshTime plus RefTable.StubValues.ACatRefreshTime
 * minutes is earlier than the login cache's current UTC. It prefers table cats the player does not
 * own and uses the full table only when every cat is owned. GetCurrentCat and DeserializeFrom both
 * call Refresh, so reading the pick can change it. Nothing is rerolled while the login cache has
 * no TimeFromLogin.
 */
namespace WELRIRIO
{
    public class ChoosenCat : Save_SerializeObject
    {
        public string StoreItemIndex;
        public HDModel.SecValueInt32 GoodsIndex;
        public HDModel.SecValueInt32 CurrentCat;
        public System.DateTime LastRefreshTime;
        
        public ChoosenCat()
        {
            StoreItemIndex = string.Empty;
            GoodsIndex = HDModel.SecValueInt32.Single(-1);
            CurrentCat = HDModel.SecValueInt32.Single(-1);
            Refresh();
        }

        public override bool DeserializeFrom(object o, string if_fail_use_this_data = "")
        {
            try
            {
                // The expected shape is StoreItemIndex/GoodsIndex/CurrentCat/timestamp.
                var splited = o.SmartSplitString('/');
                this.StoreItemIndex = splited[0];
                this.GoodsIndex.Value = splited[1].ToInt(0);
                this.CurrentCat.Value = splited[2].ToInt(0);
                this.LastRefreshTime = Util.DateTimeFromTimestamp(splited[3]);
                
            }
            catch (System.Exception)
            {

            }

            // Runs even after a parse exception, so a load with a missing or expired pick gets a
            // fresh one; true is returned in every case.
            this.Refresh();

            return true;
        }

        public override string Serialize()
        {
            return this.StoreItemIndex + "/" + this.GoodsIndex.ToString() + "/" + this.CurrentCat.Value + "/" +  Util.DatetimeToTimestamp(this.LastRefreshTime);
        }

        public int GetCurrentCat()
        {
            Refresh();
            return CurrentCat.Value;
        }

        public void Refresh()
        {
            
            if (SingleTone<LoginCache>.Instance.TimeFromLogin != null)
            {
                if (CurrentCat.Value < 0 || LastRefreshTime + System.TimeSpan.FromMinutes(RefTable.StubValues.ACatRefreshTime) < SingleTone<LoginCache>.Instance.TimeFromLogin.CurrentUTC)
                {
                    RefTable.CatDataRow _catRow;

                    var _unfilteredCatList = HDModel.NonMonoSingleton<RefTable.CatModel>.Instance.FindAll( ( RefTable.CatDataRow v)=> {return true; } );// 전체 리스트로 필터하고 가챠후보군 추출

                    // A row is preferred when no owned CatInfo has its RefID; with cats 1 to 5 in
                    // the table and 2 and 4 owned, the pick comes from 1, 3 and 5.
                    var _preferedList = _unfilteredCatList.VFilter( (RefTable.CatDataRow v) => { return HDModel.StatusHolder<SaveData>.Instance.TotalCats.Find((t) => { return t.RefID == v.RefID.Value; }) == null; });


                    if (_preferedList.Count == 0)
                    {
                        _catRow = _unfilteredCatList.GetRandomElem();
                    }
                    else
                    {
                        _catRow = _preferedList.GetRandomElem();//이미 내가 가진 개체들을 필터하여, 새로운걸 추출한다.
                    }
                    CurrentCat.Value = _catRow.RefID.Value;
                    LastRefreshTime = SingleTone<LoginCache>.Instance.TimeFromLogin.CurrentUTC;

                }
            }
        }
    }
}
