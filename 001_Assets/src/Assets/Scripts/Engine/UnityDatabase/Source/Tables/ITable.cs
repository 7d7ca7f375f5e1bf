/*
 * Typed table contract: enumerate all records, or fetch one by its Id.
 */
using System.Collections.Generic;
using ValviLix.UnityDatabase.Records;

namespace ValviLix.UnityDatabase.Tables
{
    public interface ITable<TRecord> where TRecord : IRecord
    {
        IEnumerable<TRecord> Records { get; }

        TRecord GetRecord(int id);
    }
}
