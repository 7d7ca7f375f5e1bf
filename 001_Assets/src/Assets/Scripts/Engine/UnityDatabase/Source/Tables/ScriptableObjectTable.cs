/*
 * Non-generic base for table assets, letting code pick a table by its record type.
 */
using System;
using UnityEngine;

namespace ValviLix.UnityDatabase.Tables
{
    public abstract class ScriptableObjectTable : ScriptableObject
    {
        public abstract Type RecordType
        {
            get;
        }
    }
}
