/*
 * Runtime lookup of typed tables and of single records by id, plus raw access to a table by its
 * type.
 */
using ValviLix.UnityDatabase.Records;
using ValviLix.UnityDatabase.Tables;

namespace ValviLix.UnityDatabase
{
    public interface IRuntimeUnityDatabase
    {
        ITable<TRecord> GetTable<TRecord>() where TRecord : IRecord;

        TRecord GetRecord<TRecord>(int recordId) where TRecord : class, IRecord;

        TTable GetTableDirectly<TTable>() where TTable : class;
    }
}
