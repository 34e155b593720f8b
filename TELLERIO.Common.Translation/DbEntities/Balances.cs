/*
 * Entity for one balance: its number, cashier, type, start and end values and date range, with
 * navigation to its detail lines, payments and lane.
 */
namespace TELLERIO.Common.Translation.DbEntities
{
    using System;
    using System.Collections.Generic;
    
    public class Balances
    {
        /// <summary>
        /// Both collections start empty, so lines and payments can be added to a new balance
        /// without a null check.
        /// </summary>
        public Balances()
        {
            this.BalanceDetails = new HashSet<BalanceDetails>();
            this.Payments = new HashSet<Payments>();
        }
    
        public int IDBalances { get; set; }
        public int BalanceNr { get; set; }
        public Nullable<int> L_ID { get; set; }
        public int Cashier { get; set; }
        /// <summary>
        /// BalType holds enBalanceType: 0 Actual (open), 1 Closed.
        /// </summary>
        public int BalType { get; set; }
        public int BalanceStart { get; set; }
        public int BalanceEnd { get; set; }
        public System.DateTime DateFrom { get; set; }
        public System.DateTime DateTo { get; set; }
        public Nullable<int> BalParent { get; set; }
    
        public virtual ICollection<BalanceDetails> BalanceDetails { get; set; }
        public virtual Lanes Lanes { get; set; }
        public virtual ICollection<Payments> Payments { get; set; }
    }
}
