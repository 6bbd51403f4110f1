/*
 * Holds Data/Upgrade as UpgradeDataRow objects in file index order, parsed lazily through the
 * DataFile base. Each row reaches readRow with its index first and is kept only when that index
 * equals the number already held. GetData advances the file with gotoRow before indexing, while
 * Find, FindAll and Count cover only the rows read so far.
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
		public class UpgradeData : DataFile {
            private BetterList<RefTable.UpgradeDataRow> m_datas;
            
            public UpgradeData()
                : base("Data/Upgrade", false) {
                m_datas = new BetterList<RefTable.UpgradeDataRow>();
            }
            
            /// <summary>
            /// First match among the rows already read, or null when none matches.
            /// </summary>
            public RefTable.UpgradeDataRow Find(DelegateParam<bool, RefTable.UpgradeDataRow> deter)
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
            
            public List<RefTable.UpgradeDataRow>FindAll(DelegateParam<bool, RefTable.UpgradeDataRow> deter)
            {
            	var list=new List<RefTable.UpgradeDataRow>();
            	
            	foreach(var i in m_datas)
            	{
            		if(deter(i))
            		{
            			list.Add(i);
            		}

            	}
            	return list;
            }
            
            public RefTable.UpgradeDataRow GetData(int idx) {
				// A request at or beyond the file's Length gets null.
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
				// With 4 rows held, only a row carrying index 4 is added next, and any other index
				// is left out.
				if(_idx==m_datas.size)
				{
					m_datas.Add(new RefTable.UpgradeDataRow(_idx,reader));
				}
			}

            /// <summary>
            /// Rows parsed so far, not the file's full Length.
            /// </summary>
            public int Count
            {
            	get {return m_datas.size;}
            }

            public void Add(RefTable.UpgradeDataRow data)
			{
				m_datas.Add(data);
			}
        }
	}
}
