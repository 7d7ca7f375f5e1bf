/*
 * Lazily builds the shared runtime database on first access from the TablesDatabase asset loaded
 * through Resources.
 */
using ValviLix.UnityDatabase.Records;
using ValviLix.UnityDatabase.Tables;

using UnityEngine;

namespace ValviLix.UnityDatabase
{
    public static class UDB
    {
        public static IRuntimeUnityDatabase RuntimeInstance
        {
            get
            {
                // The instance is cached even when loading failed and it was built from null, so
                // the load is not retried and every lookup returns null.
                if (runtimeUnityDatabase == null)
                {
                    var database = LoadTablesDatabase();
                    runtimeUnityDatabase = new RuntimeUnityDatabase(database);
                }
                return runtimeUnityDatabase;
            }
        }

        private static TablesDatabase LoadTablesDatabase()
        {
            return Resources.Load("TablesDatabase") as TablesDatabase;
        }

        private static IRuntimeUnityDatabase runtimeUnityDatabase = null;
    }
}
