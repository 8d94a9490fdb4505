/*
 * Static entry with a short ID, name, cost, two potential values and a list of short values in
 * listMakeMonster; all fields are NonSerialized.
 */
namespace CALMENO
{
    using System;
    using System.Collections.Generic;

    public class CultureData
    {
        [NonSerialized]
        public short sID;
        [NonSerialized]
        public string strName;
        [NonSerialized]
        public int nCost;
        [NonSerialized]
        public int nPotential;
        [NonSerialized]
        public int nPotentialRate;
        [NonSerialized]
        public List<short> listMakeMonster;
    }
}
