/*
 * Entity row for the Payments set, linked to one Balances row and one Lanes row, with integer
 * amount, change and tax values, a timestamp, optional receipt data and string fields, plus
 * collections of its detail and article rows.
 */
namespace TELLERIO.Common.Translation.DbEntities
{
    using System;
    using System.Collections.Generic;
    
    public class Payments
    {
        /// <summary>
        /// Both child collections start empty, so a payment and its PaymentDetails and
        /// PaymentArticles rows can be built together and added in a single save.
        /// </summary>
        public Payments()
        {
            this.PaymentDetails = new HashSet<PaymentDetails>();
            this.PaymentArticles = new HashSet<PaymentArticles>();
        }
    
        public int PayID { get; set; }
        public int L_ID { get; set; }
        public int IDBalances { get; set; }
        /// <summary>
        /// PayDate is a non-nullable DateTime, so a new Payments object holds DateTime.MinValue
        /// until a date is set.
        /// </summary>
        public System.DateTime PayDate { get; set; }
        public int PayAmount { get; set; }
        public int PayChange { get; set; }
        public int PayTax { get; set; }
        public Nullable<int> K_ID { get; set; }
        public Nullable<int> STP_ID { get; set; }
        public Nullable<int> PayNumReceipt { get; set; }
        public string PayReceipt { get; set; }
        public string Hashcode { get; set; }
        public string Input { get; set; }
    
        public virtual Balances Balances { get; set; }
        public virtual Lanes Lanes { get; set; }
        public virtual ICollection<PaymentDetails> PaymentDetails { get; set; }
        public virtual ICollection<PaymentArticles> PaymentArticles { get; set; }
    }
}
