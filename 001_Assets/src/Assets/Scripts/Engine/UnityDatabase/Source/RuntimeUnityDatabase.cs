/*
 * Looks up tables and records through one table whose records point at other table assets.
 * GetTable matches a table by the record type it reports, and GetRecord goes through that match;
 * GetTableDirectly matches by the table's own class instead. If the constructor gets null, it logs
 * an error and keeps no source, so every lookup then returns null.
 */
using System.Linq;

using ValviLix.UnityDatabase.Records;
using ValviLix.UnityDatabase.Tables;
using UnityEngine;

namespace ValviLix.UnityDatabase
{
    public sealed class RuntimeUnityDatabase : IRuntimeUnityDatabase
    {
        private readonly ITable<TableRecord> tablesDatabase;

        public RuntimeUnityDatabase(ITable<TableRecord> tablesDatabase)
        {
            if (tablesDatabase == null)
            {
                Debug.LogError($"{nameof(RuntimeUnityDatabase)}: invalid value of {nameof(Tables)} Database");
                return;
            }
            this.tablesDatabase = tablesDatabase;
        }

        /// <summary>
        /// Scans every entry without stopping, so when several tables report the same record type
        /// the last one in list order wins; entries with no table are skipped. A type match whose
        /// table does not implement ITable&lt;TRecord&gt; sets the result back to null through the
        /// as cast.
        /// </summary>
        private ITable<TRecord> GetTable<TRecord>() where TRecord : IRecord
        {
            if (tablesDatabase == null)
                return null;

            ITable<TRecord> table = null;
            foreach (var record in tablesDatabase.Records)
            {
                var isTable = record != null && record.Table != null;

                if (isTable)
                {
                    var isTableTypeCorrect = record.Table.RecordType == typeof(TRecord);
                    if (isTableTypeCorrect)
                    {
                        table = record.Table as ITable<TRecord>;
                    }
                }
            }

            return table;
        }

        ITable<TRecord> IRuntimeUnityDatabase.GetTable<TRecord>()
        {
            return GetTable<TRecord>();
        }

        /// <summary>
        /// Returns null both when no table matches TRecord and when that table has no record with
        /// this Id.
        /// </summary>
        TRecord IRuntimeUnityDatabase.GetRecord<TRecord>(int recordId)
        {
            var table = GetTable<TRecord>();
            return table?.GetRecord(recordId);
        }

        /// <summary>
        /// Unlike GetTable, this matches by the table's class and returns the first such table in
        /// list order, or null when none is found.
        /// </summary>
        TTable IRuntimeUnityDatabase.GetTableDirectly<TTable>()
        {
            if (tablesDatabase == null)
            {
                return null;
            }
            return tablesDatabase.Records
                                 .Select(r => r.Table)
                                 .OfType<TTable>()
                                 .FirstOrDefault();
        }
    }
}
