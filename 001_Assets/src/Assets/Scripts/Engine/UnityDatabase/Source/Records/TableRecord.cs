/*
 * Record holding a serialized reference to one table asset, so a table of these records can list
 * other tables.
 */
using ValviLix.UnityDatabase.Tables;

using UnityEngine;

namespace ValviLix.UnityDatabase.Records
{
    [System.Serializable]
    public sealed class TableRecord : BaseRecord
    {
        [SerializeField]
        private ScriptableObjectTable table;

        public ScriptableObjectTable Table
        {
            get { return table; }
        }
    }
}
