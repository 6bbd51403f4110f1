/*
 * Turns the Data/Home file into HomeDataRow objects held in index order, reading rows only as far
 * as needed. readRow accepts a row only when its leading index equals the number already held, so
 * GetData can map a requested index straight to a list position after advancing the file with
 * gotoRow.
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
		public class HomeData : DataFile {
            private BetterList<RefTable.HomeDataRow> m_datas;
            
            public HomeData()
                : base("Data/Home", false) {
                m_datas = new BetterList<RefTable.HomeDataRow>();
            }
            
            /// <summary>
            /// Linear scan over rows read so far. Returns the first match, or null.
            /// </summary>
            public RefTable.HomeDataRow Find(DelegateParam<bool, RefTable.HomeDataRow> deter)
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
            
            public List<RefTable.HomeDataRow>FindAll(DelegateParam<bool, RefTable.HomeDataRow> deter)
            {
            	var list=new List<RefTable.HomeDataRow>();
            	
            	foreach(var i in m_datas)
            	{
            		if(deter(i))
            		{
            			list.Add(i);
            		}

            	}
            	return list;
            }
            
            public RefTable.HomeDataRow GetData(int idx) {
				if (idx >= Length) {
					return null;
				}

				// Reading the file up to idx fills the gap through readRow, so the lookup that
				// follows finds the row.
				if(idx>=m_datas.size)
				{
					gotoRow(idx);
				}
                return m_datas[idx];
            }
			
            protected override void readRow(RowReader reader, bool isTrueRead) {
				var _idx=reader.getInt();
				if(_idx==m_datas.size)
				{
					m_datas.Add(new RefTable.HomeDataRow(_idx,reader));
				}
			}

            /// <summary>
            /// Counts parsed rows, which can be fewer than the file's Length until the file has
            /// been read to its end.
            /// </summary>
            public int Count
            {
            	get {return m_datas.size;}
            }

            public void Add(RefTable.HomeDataRow data)
			{
				m_datas.Add(data);
			}
        }}
}
