/*
 * Every record stored in a table exposes an integer Id for lookup.
 */
namespace ValviLix.UnityDatabase.Records
{
    public interface IRecord
    {
        int Id { get; }
    }
}
