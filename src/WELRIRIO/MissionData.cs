/*
 * Loads the Data/Mission file as MissionDataRow objects in file index order, on demand. The
 * DataFile base feeds each row to readRow, which keeps it only if its index matches the next list
 * slot. GetData relies on that match to index the list directly once gotoRow has read far enough.
 */
using System.Collections.Generic;
using HDModel;
using static WELRIRIO.Defines;
using UnityEngine;
using static WELRIRIO.Util;

namespace WELRIRIO
{
	public partial class RefTable
	{
		public class MissionData : DataFile {
            private BetterList<RefTable.MissionDataRow> m_datas;
            
            public MissionData()
                : base("Data/Mission", false) {
                m_datas = new BetterList<RefTable.MissionDataRow>();
            }
            
            public RefTable.MissionDataRow Find(DelegateParam<bool, RefTable.MissionDataRow> deter)
            {
            
            	foreach(var i in m_datas)
            	{
            		if(deter(i))
            		{
            			return i;
            		}

            	}
            	return null;
            }
            
            public List<RefTable.MissionDataRow>FindAll(DelegateParam<bool, RefTable.MissionDataRow> deter)
            {
            	// Builds a fresh list on every call, so callers can change it without affecting
            	// the table.
            	var list=new List<RefTable.MissionDataRow>();
            	
            	foreach(var i in m_datas)
            	{
            		if(deter(i))
            		{
            			list.Add(i);
            		}

            	}
            	return list;
            }
            
            public RefTable.MissionDataRow GetData(int idx) {
				if (idx >= Length) {
					return null;
				}

				if(idx>=m_datas.size)
				{
					gotoRow(idx);
				}
                return m_datas[idx];
            }
			
            protected override void readRow(RowReader reader, bool isTrueRead) {
				var _idx=reader.getInt();
				// A repeated or out-of-order index is not stored, so list position always equals
				// row index.
				if(_idx==m_datas.size)
				{
					m_datas.Add(new RefTable.MissionDataRow(_idx,reader));
				}
			}

            public int Count
            {
            	get {return m_datas.size;}
            }

            /// <summary>
            /// Adds a row directly, bypassing the index check applied to rows coming from the file.
            /// </summary>
            public void Add(RefTable.MissionDataRow data)
			{
				m_datas.Add(data);
			}
        }}
}
