/*
 * Serializable record base with a read-only Id that stays -1 unless serialized data sets it.
 */
using UnityEngine;

namespace ValviLix.UnityDatabase.Records
{
    [System.Serializable]
    public abstract class BaseRecord : IRecord
    {
        [SerializeField]
        private int id = -1;

        public int Id
        {
            get { return id; }
        }
    }
}
