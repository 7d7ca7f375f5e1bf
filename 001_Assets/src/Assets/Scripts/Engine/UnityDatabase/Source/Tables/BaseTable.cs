/*
 * Generic table asset holding records in a serialized list and finding them by linear search on
 * Id; it reports its record type so the runtime database can match it to a requested type.
 */
using System.Collections.Generic;
using System.Linq;

using ValviLix.UnityDatabase.Records;

using UnityEngine;

namespace ValviLix.UnityDatabase.Tables
{
    public abstract class BaseTable<TRecord> : ScriptableObjectTable, ITable<TRecord> 
        where TRecord : class, IRecord
    {
        [SerializeField]
        private List<TRecord> records = new List<TRecord>();


        /// <summary>
        /// Duplicate Ids resolve to the first in list order; a missing Id gives null.
        /// </summary>
        public TRecord GetRecord(int id)
        {
            return records.FirstOrDefault(r => r.Id == id);
        }
        
        /// <summary>
        /// Returns the record after the first one with this Id, or null when the Id is missing or
        /// that record is last in the list.
        /// </summary>
        public TRecord NextRecord(int id)
        {
            // Find record with the Id == id
            var record = GetRecord(id);
            if(record == null)
            {
                return null;
            }

            var index = records.IndexOf(record);
            if(index < 0)
            {
                return null;
            }

            // Increment by one
            index++;

            // Get record by that index
            return records.ElementAtOrDefault(index);
        }

        public IEnumerable<TRecord> Records => records;

        public override System.Type RecordType => typeof(TRecord);
    }
}
