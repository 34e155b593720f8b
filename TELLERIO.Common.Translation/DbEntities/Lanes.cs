/*
 * Entity row for the Lanes set, holding name, type, flag and timeout columns, optional integer
 * references, an image byte array, and virtual collections of Balances, BaseCashCounters and
 * Payments rows.
 */
namespace TELLERIO.Common.Translation.DbEntities
{
    using System;
    using System.Collections.Generic;
    
    public class Lanes
    {
        /// <summary>
        /// All three collections start empty, so a new lane can be given related rows before it is
        /// saved.
        /// </summary>
        public Lanes()
        {
            this.Balances = new HashSet<Balances>();
            this.BaseCashCounters = new HashSet<BaseCashCounters>();
            this.Payments = new HashSet<Payments>();
        }
    
        public int L_ID { get; set; }
        public string L_Name { get; set; }
        /// <summary>
        /// P_IDin, P_IDout and P_ID are nullable and have no navigation property on this class, so
        /// callers get raw integers and must resolve them on their own.
        /// </summary>
        public Nullable<int> P_IDin { get; set; }
        public Nullable<int> P_IDout { get; set; }
        public byte[] Bild { get; set; }
        public Nullable<int> P_ID { get; set; }
        public int L_Type { get; set; }
        public bool L_Active { get; set; }
        public bool L_Removed { get; set; }
        public int L_TimeoutBarrier { get; set; }

        public virtual ICollection<Balances> Balances { get; set; }
        public virtual ICollection<BaseCashCounters> BaseCashCounters { get; set; }
        public virtual ICollection<Payments> Payments { get; set; }
    }
}
