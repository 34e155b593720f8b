/*
 * Entity row for the PaymentDetails set, linked to one Payments row, one BaseAccounts row and,
 * optionally, one BaseCashCounters row.
 */
namespace TELLERIO.Common.Translation.DbEntities
{
    using System;
    
    public class PaymentDetails
    {
        public int PD_ID { get; set; }
        public int PayID { get; set; }
        public int BA_Account { get; set; }
        public int PD_Amount { get; set; }
        public int PD_NumUnits { get; set; }
        public string PD_CardNum { get; set; }
        /// <summary>
        /// BCC_ID is nullable, so a detail row need not carry a counter id; PD_CardNum is a string
        /// that may be null.
        /// </summary>
        public Nullable<int> BCC_ID { get; set; }
    
        public virtual BaseAccounts BaseAccounts { get; set; }
        public virtual BaseCashCounters BaseCashCounters { get; set; }
        public virtual Payments Payments { get; set; }
    }
}
