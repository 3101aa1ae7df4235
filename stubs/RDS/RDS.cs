// Stand-in for the RDS (Random Distribution System) loot table library: entries with probabilities
// (weights), unique and always flags, and tables whose rdsResult draws rdsCount results by weight, with
// nested tables expanded. Own seedable random: RDSRandom.Seed(int).
using System;
using System.Collections.Generic;

namespace rds
{
    public interface IRDSObject
    {
        double rdsProbability { get; set; }
        bool rdsUnique { get; set; }
        bool rdsAlways { get; set; }
        bool rdsEnabled { get; set; }
        RDSTable rdsTable { get; set; }
    }

    public class RDSObject : IRDSObject
    {
        public double rdsProbability { get; set; }
        public bool rdsUnique { get; set; }
        public bool rdsAlways { get; set; }
        public bool rdsEnabled { get; set; } = true;
        public RDSTable rdsTable { get; set; }

        public RDSObject() { }
        public RDSObject(double probability, bool unique = false, bool always = false, bool enabled = true)
        {
            rdsProbability = probability; rdsUnique = unique; rdsAlways = always; rdsEnabled = enabled;
        }
    }

    /// <summary>The library's own random source (separate from UnityEngine.Random).</summary>
    public static class RDSRandom
    {
        static Random rng = new Random();
        public static void Seed(int seed) { rng = new Random(seed); }
        /// <summary>A double in [0, max).</summary>
        public static double GetDoubleValue(double max) { return rng.NextDouble() * max; }
    }

    public class RDSTable : RDSObject
    {
        private readonly List<IRDSObject> contents = new List<IRDSObject>();

        /// <summary>How many results one reading of rdsResult draws.</summary>
        public int rdsCount { get; set; } = 1;
        public IEnumerable<IRDSObject> rdsContents { get { return contents; } }

        public RDSTable() { }

        public void AddEntry(IRDSObject entry) { contents.Add(entry); entry.rdsTable = this; }

        public void AddEntry(IRDSObject entry, double probability, bool unique = false, bool always = false, bool enabled = true)
        {
            entry.rdsProbability = probability; entry.rdsUnique = unique; entry.rdsAlways = always; entry.rdsEnabled = enabled;
            AddEntry(entry);
        }

        /// <summary>A fresh draw on every reading: the enabled always-entries first (they count toward rdsCount),
        /// then weighted draws up to rdsCount among the enabled entries that are not always-entries; a unique entry comes at most once
        /// per result; drawn tables are replaced by their own results.</summary>
        public IEnumerable<IRDSObject> rdsResult
        {
            get
            {
                var result = new List<IRDSObject>();
                var taken = new HashSet<IRDSObject>();
                int drawn = 0;
                foreach (var e in contents)
                    if (e.rdsEnabled && e.rdsAlways) { Add(result, taken, e); drawn++; }
                for (; drawn < rdsCount; drawn++)
                {
                    var pool = contents.FindAll(e => e.rdsEnabled && !e.rdsAlways && e.rdsProbability > 0 && !(e.rdsUnique && taken.Contains(e)));
                    double total = 0;
                    foreach (var e in pool) total += e.rdsProbability;
                    if (total <= 0) break;
                    double hit = RDSRandom.GetDoubleValue(total);
                    IRDSObject pick = pool[pool.Count - 1];
                    foreach (var e in pool)
                    {
                        if (hit < e.rdsProbability) { pick = e; break; }
                        hit -= e.rdsProbability;
                    }
                    Add(result, taken, pick);
                }
                return result;
            }
        }

        static void Add(List<IRDSObject> result, HashSet<IRDSObject> taken, IRDSObject e)
        {
            taken.Add(e);
            var table = e as RDSTable;
            if (table != null) result.AddRange(table.rdsResult);
            else result.Add(e);
        }
    }
}
