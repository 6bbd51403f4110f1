/*
 * Serves the Data/Store file as StoreDataRow objects held in row index order, reading the file
 * only as far as a request needs. readRow takes a row only when its index equals the count held,
 * and GetData calls gotoRow to fill up to a requested index before returning it.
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
		public class StoreData : DataFile {
            private BetterList<RefTable.StoreDataRow> m_datas;
            
            public StoreData()
                : base("Data/Store", false) {
                m_datas = new BetterList<RefTable.StoreDataRow>();
            }
            
            public RefTable.StoreDataRow Find(DelegateParam<bool, RefTable.StoreDataRow> deter)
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
            
            /// <summary>
            /// Collects every parsed row the predicate accepts into a new list, which is empty when
            /// none match.
            /// </summary>
            public List<RefTable.StoreDataRow>FindAll(DelegateParam<bool, RefTable.StoreDataRow> deter)
            {
            	var list=new List<RefTable.StoreDataRow>();
            	
            	foreach(var i in m_datas)
            	{
            		if(deter(i))
            		{
            			list.Add(i);
            		}

            	}
            	return list;
            }
            
            public RefTable.StoreDataRow GetData(int idx) {
				if (idx >= Length) {
					return null;
				}

				// When idx lies beyond the rows held, reading up to it lets readRow append the
				// rows in between.
				if(idx>=m_datas.size)
				{
					gotoRow(idx);
				}
                return m_datas[idx];
            }
			
            protected override void readRow(RowReader reader, bool isTrueRead) {
				var _idx=reader.getInt();
				// A repeated or skipped index is not stored, so list position stays equal to row
				// index.
				if(_idx==m_datas.size)
				{
					m_datas.Add(new RefTable.StoreDataRow(_idx,reader));
				}
			}

            public int Count
            {
            	get {return m_datas.size;}
            }

            /// <summary>
            /// Appends outside the file path, shifting the index the next file row must carry to be
            /// accepted.
            /// </summary>
            public void Add(RefTable.StoreDataRow data)
			{
				m_datas.Add(data);
			}
        }}
}
