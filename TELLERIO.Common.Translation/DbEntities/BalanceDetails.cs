/*
 * Entity for one account line of a balance: count, paid value and tax, with navigation to its
 * Balances row and its BaseAccounts entry.
 */
namespace TELLERIO.Common.Translation.DbEntities
{
    public class BalanceDetails
    {
        public int IDBalanceDetails { get; set; }
        public int IDBalances { get; set; }
        public int BA_Account { get; set; }
        public int BA_NumVal { get; set; }
        public int BA_PayVal { get; set; }
        public int BA_Tax { get; set; }
    
        public virtual Balances Balances { get; set; }
        public virtual BaseAccounts BaseAccounts { get; set; }
    }
}
