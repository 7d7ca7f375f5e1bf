/*
 * Concrete table asset whose records reference other table assets.
 */
using ValviLix.UnityDatabase.Records;

namespace ValviLix.UnityDatabase.Tables
{
    public sealed class TablesDatabase : BaseTable<TableRecord>
    {
    }
}
