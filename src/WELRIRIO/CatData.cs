/*
 * Keeps two lazily parsed tables, one over Data/Cat and one over Data/Scripts. Each holds its rows
 * in file index order. The DataFile base calls readRow as the file is advanced, and GetData uses
 * gotoRow to pull rows in on demand. Find, FindAll and Count look only at rows that have already
 * been parsed.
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
		public class CatData : DataFile {
            /// <summary>
            /// Parsed rows. A row's position in this list equals the index read from its file row.
            /// </summary>
            private BetterList<RefTable.CatDataRow> m_datas;
            
            public CatData()
                : base("Data/Cat", false) {
                m_datas = new BetterList<RefTable.CatDataRow>();
            }
            
            /// <summary>
            /// Scans only the rows parsed so far and returns the first one the predicate accepts,
            /// or null when none does.
            /// </summary>
            public RefTable.CatDataRow Find(DelegateParam<bool, RefTable.CatDataRow> deter)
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
            /// Returns a new list, which is empty when nothing matches. Like Find, it sees only
            /// rows already parsed.
            /// </summary>
            public List<RefTable.CatDataRow>FindAll(DelegateParam<bool, RefTable.CatDataRow> deter)
            {
            	var list=new List<RefTable.CatDataRow>();
            	
            	foreach(var i in m_datas)
            	{
            		if(deter(i))
            		{
            			list.Add(i);
            		}

            	}
            	return list;
            }
            
            public RefTable.CatDataRow GetData(int idx) {
				if (idx >= Length) {
					return null;
				}

				// For a row past those already held, the file is advanced to idx first, and
				// readRow adds the missing rows before the lookup.
				if(idx>=m_datas.size)
				{
					gotoRow(idx);
				}
                return m_datas[idx];
            }
			
            protected override void readRow(RowReader reader, bool isTrueRead) {
				var _idx=reader.getInt();
				// A row is kept only when its index is the next free slot. With 3 rows held, index
				// 3 is added, while a repeated 2 or a jump to 5 is left out.
				if(_idx==m_datas.size)
				{
					m_datas.Add(new RefTable.CatDataRow(_idx,reader));
				}
			}

            public int Count
            {
            	get {return m_datas.size;}
            }

            /// <summary>
            /// Appends without the index check, so the next file index that readRow will accept
            /// moves up by one.
            /// </summary>
            public void Add(RefTable.CatDataRow data)
			{
				m_datas.Add(data);
			}
        }

        /// <summary>
        /// Uses the same lazy row scheme as CatData, over Data/Scripts, producing ScriptsDataRow
        /// objects.
        /// </summary>
        public class ScriptsData : DataFile {
            private BetterList<RefTable.ScriptsDataRow> m_datas;
            
            public ScriptsData()
                : base("Data/Scripts", false) {
                m_datas = new BetterList<RefTable.ScriptsDataRow>();
            }
            
            public RefTable.ScriptsDataRow Find(DelegateParam<bool, RefTable.ScriptsDataRow> deter)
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
            
            public List<RefTable.ScriptsDataRow>FindAll(DelegateParam<bool, RefTable.ScriptsDataRow> deter)
            {
            	var list=new List<RefTable.ScriptsDataRow>();
            	
            	foreach(var i in m_datas)
            	{
            		if(deter(i))
            		{
            			list.Add(i);
            		}

            	}
            	return list;
            }
            
            public RefTable.ScriptsDataRow GetData(int idx) {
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
				if(_idx==m_datas.size)
				{
					m_datas.Add(new RefTable.ScriptsDataRow(_idx,reader));
				}
			}

            public int Count
            {
            	get {return m_datas.size;}
            }

            public void Add(RefTable.ScriptsDataRow data)
			{
				m_datas.Add(data);
			}
        }}
}
