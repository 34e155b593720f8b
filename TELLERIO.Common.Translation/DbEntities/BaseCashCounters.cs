/*
 * Entity row for the BaseCashCounters set, carrying integer identifiers and values, a currency
 * string, and virtual links to one Lanes row, one BaseTeraSubdev row and many PaymentDetails rows.
 */
namespace TELLERIO.Common.Translation.DbEntities
{
    using System.Collections.Generic;
    
    public class BaseCashCounters
    {
        /// <summary>
        /// Only the PaymentDetails collection is created here; the two single-row links stay null
        /// until they are set or loaded.
        /// </summary>
        public BaseCashCounters()
        {
            this.PaymentDetails = new HashSet<PaymentDetails>();
        }
    
        public int BCC_ID { get; set; }
        public int BTS_ID { get; set; }
        public int BCC_channel { get; set; }
        public string BCC_Curreny { get; set; }
        public int BCC_Value { get; set; }
        public int L_ID { get; set; }
        public int BCC_Content { get; set; }
        public int BCC_Type { get; set; }
        public virtual Lanes Lanes { get; set; }
        public virtual ICollection<PaymentDetails> PaymentDetails { get; set; }
        public virtual BaseTeraSubdev BaseTeraSubdev { get; set; }

    }
}
