/*
 * Entity row for the PaymentArticles set, tying an integer gross amount to one Payments row and
 * one BaseAccounts row, with two optional integer references.
 */
namespace TELLERIO.Common.Translation.DbEntities
{
    using System;
    
    public class PaymentArticles
    {
        public int PA_ID { get; set; }
        public int PA_Gross { get; set; }
        public int PayID { get; set; }
        public int BA_Account { get; set; }
        /// <summary>
        /// STP_ID and K_ID may be null; Payments carries nullable fields with the same names.
        /// </summary>
        public Nullable<int> STP_ID { get; set; }
        public Nullable<int> K_ID { get; set; }
    
        public virtual Payments Payments { get; set; }
        public virtual BaseAccounts BaseAccounts { get; set; }
    }
}
