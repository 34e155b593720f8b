using System.Collections.Generic;

namespace TELLERIO.Common.Translation
{
    /// <summary>
    /// State of a balance (Balances.BalType): Actual is the open one.
    /// </summary>
    public enum enBalanceType
    {
        /// <summary>
        /// Actual is 0, so a default-initialised enBalanceType reads as Actual.
        /// </summary>
        Actual = 0,
        Closed = 1
    }

    /// <summary>
    /// The accounts of a balance with their texts (name, description, category) in every language.
    /// </summary>
    public class BalanceAccounts
    {
        public class AccountItem
        {
            public int m_iAccount;
            public string m_Name;
            public string m_Description;
            public string m_FiscalAcc;
            public int m_Value;

        }

        public Dictionary<int, AccountItem> listAccounts = new Dictionary<int, AccountItem>();
        public ModuleLangugeList listText = new ModuleLangugeList((int)enTransTypes.Balance, 1, false);
        public ModuleLangugeList listDescription = new ModuleLangugeList((int)enTransTypes.Balance, 2, false);
        public ModuleLangugeList listCategory = new ModuleLangugeList((int)enTransTypes.Balance, 3, false);

        /// <summary>
        /// The hundreds of an account number are its type (category).
        /// </summary>
        public static int GetAccountType(int account)
        {
            // Integer division truncates: 1234 gives 12, any account below 100 gives 0, and -150
            // gives -1.
            return account / 100;
        }

    }
}
