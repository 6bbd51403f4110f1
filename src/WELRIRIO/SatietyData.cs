/*
 * Reads Data/Satiety into SatietyDataRow objects on demand. The DataFile base calls readRow as the
 * file is advanced, and a row is kept only when its leading index equals the number of rows held,
 * so list position and row index stay equal. GetData advances the file to a requested index before
 * reading it.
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
		public class SatietyData : DataFile {
            private BetterList<RefTable.SatietyDataRow> m_datas;
            
            public SatietyData()
                : base("Data/Satiety", false) {
                m_datas = new BetterList<RefTable.SatietyDataRow>();
            }
            
            /// <summary>
            /// Returns the first parsed row the predicate accepts, or null. Rows the file has not
            /// reached yet are skipped.
            /// </summary>
            public RefTable.SatietyDataRow Find(DelegateParam<bool, RefTable.SatietyDataRow> deter)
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
            
            public List<RefTable.SatietyDataRow>FindAll(DelegateParam<bool, RefTable.SatietyDataRow> deter)
            {
            	var list=new List<RefTable.SatietyDataRow>();
            	
            	foreach(var i in m_datas)
            	{
            		if(deter(i))
            		{
            			list.Add(i);
            		}

            	}
            	return list;
            }
            
            public RefTable.SatietyDataRow GetData(int idx) {
				// Indexes at or past the file's Length return null without touching the file.
				if (idx >= Length) {
					return null;
				}

				if(idx>=m_datas.size)
				{
					gotoRow(idx);
				}
                return m_datas[idx];
            }
			
            /// <summary>
            /// The index is read first. The row's fields follow and are parsed only when the index
            /// equals the current count.
            /// </summary>
            protected override void readRow(RowReader reader, bool isTrueRead) {
				var _idx=reader.getInt();
				if(_idx==m_datas.size)
				{
					m_datas.Add(new RefTable.SatietyDataRow(_idx,reader));
				}
			}

            /// <summary>
            /// The number of parsed rows, which reaches Length only after the file has been read to
            /// its last row.
            /// </summary>
            public int Count
            {
            	get {return m_datas.size;}
            }

            public void Add(RefTable.SatietyDataRow data)
			{
				m_datas.Add(data);
			}
        }}
}
