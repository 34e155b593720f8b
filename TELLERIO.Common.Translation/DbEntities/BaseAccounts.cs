/*
 * Entity row for the BaseAccounts set of GlobalEntities, with scalar columns and three virtual
 * collections that Entity Framework can fill lazily with related balance and payment rows.
 */
namespace TELLERIO.Common.Translation.DbEntities
{
    using System.Collections.Generic;

    public class BaseAccounts
    {
        /// <summary>
        /// The collections start as empty HashSets, so a new account can take related rows at once
        /// without a null check; for loaded accounts Entity Framework fills them.
        /// </summary>
        public BaseAccounts()
        {
            this.BalanceDetails = new HashSet<BalanceDetails>();
            this.PaymentDetails = new HashSet<PaymentDetails>();
            this.PaymentArticles = new HashSet<PaymentArticles>();
        }
    
        public int BA_Account { get; set; }
        public int BA_Type { get; set; }
        public string BA_Name { get; set; }
        public string BA_Descr { get; set; }
        public int BA_Value { get; set; }
        public string BA_Fiscal { get; set; }
    
        public virtual ICollection<BalanceDetails> BalanceDetails { get; set; }
        public virtual ICollection<PaymentDetails> PaymentDetails { get; set; }
        public virtual ICollection<PaymentArticles> PaymentArticles { get; set; }
    }
}
