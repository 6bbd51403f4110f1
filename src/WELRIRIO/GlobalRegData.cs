/*
 * Exposes the Data/GlobalReg file as a list of GlobalRegDataRow objects kept in file index order
 * and parsed lazily. readRow, driven by the DataFile base, appends a row only when its index
 * equals the current count. GetData advances the file with gotoRow before indexing when asked for
 * a row not yet read.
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
		public class GlobalRegData : DataFile {
            private BetterList<RefTable.GlobalRegDataRow> m_datas;
            
            public GlobalRegData()
                : base("Data/GlobalReg", false) {
                m_datas = new BetterList<RefTable.GlobalRegDataRow>();
            }
            
            /// <summary>
            /// Returns the first parsed row the predicate accepts, or null. Rows not yet read are
            /// not searched.
            /// </summary>
            public RefTable.GlobalRegDataRow Find(DelegateParam<bool, RefTable.GlobalRegDataRow> deter)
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
            
            public List<RefTable.GlobalRegDataRow>FindAll(DelegateParam<bool, RefTable.GlobalRegDataRow> deter)
            {
            	var list=new List<RefTable.GlobalRegDataRow>();
            	
            	foreach(var i in m_datas)
            	{
            		if(deter(i))
            		{
            			list.Add(i);
            		}

            	}
            	return list;
            }
            
            public RefTable.GlobalRegDataRow GetData(int idx) {
				// An index at or beyond the file's Length yields null instead of reading further.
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
				// Out-of-order or repeated indexes are not added, which keeps each row's list
				// position equal to its index.
				if(_idx==m_datas.size)
				{
					m_datas.Add(new RefTable.GlobalRegDataRow(_idx,reader));
				}
			}

            public int Count
            {
            	get {return m_datas.size;}
            }

            public void Add(RefTable.GlobalRegDataRow data)
			{
				m_datas.Add(data);
			}
        }}
}
