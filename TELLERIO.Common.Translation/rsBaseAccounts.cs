/*
 * Stores base accounts, balances with their per-account detail rows, payments and cash counters
 * through the entity context returned by DatabaseHandler.GetConn. A balance goes through
 * BalanceStart, which numbers it, saves the header to obtain its id and then adds one zeroed
 * detail row per base account. BalanceLoad returns the open balance (type 0) for a lane and
 * cashier, or starts one if there is none; BalanceUpdate writes edited values back and
 * BalanceClose marks it closed or links it to a parent. Most methods catch exceptions, log them
 * and return null, false, an empty list or nothing, so callers must check results. Account texts
 * are handed to rsLanguages after the account rows are written.
 */
using TELLERIO.Common.Definitions;
using TELLERIO.Common.Translation.DbEntities;
using TELLERIO.Common.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELLERIO.Common.Translation
{
    /// <summary>
    /// Callers reach the methods through the static db property; any instance works, since no
    /// per-instance state is kept.
    /// </summary>
    public class rsBaseAccounts
    {
        /// <summary>
        /// Set by every constructor call, so db returns whichever instance was created last.
        /// </summary>
        private static rsBaseAccounts _Instance = null;

        public rsBaseAccounts()
        {
            _Instance = this;
        }

        /// <summary>
        /// Creates an instance on first use; the constructor stores itself in _Instance, which is
        /// why the result of the new expression can be discarded.
        /// </summary>
        public static rsBaseAccounts db
        {
            get
            {
                if (_Instance == null)
                {
                    new rsBaseAccounts();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Copies every BaseAccounts row into a new list. If the query throws, the error is logged
        /// and an empty list is returned instead of an exception.
        /// </summary>
        public List<BaseAccounts> GetBaseAccounts()
        {
            List<BaseAccounts> ret = new List<BaseAccounts>();
            try
            {
                GlobalEntities conn = DatabaseHandler.GetConn();
                List<BaseAccounts> at = (from bi in conn.BaseAccounts select bi).ToList<BaseAccounts>();
                if (at == null || at.Count < 1)
                    return ret;
                foreach (BaseAccounts bi in at)
                {
                    ret.Add(bi);
                }
            }
            catch (Exception exc)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), exc);
            }
            return ret;
        }

        /// <summary>
        /// Builds one BaseAccounts row per entry in listAccounts, with the value starting at 0 and
        /// the type derived from the account number. One SaveChanges commits all rows together. The
        /// text, description and category lists are saved only after that commit succeeds, so a
        /// failed commit stores no texts.
        /// </summary>
        public void CreateBaseAccounts(BalanceAccounts bal)
        {
            try
            {
                GlobalEntities conn = DatabaseHandler.GetConn();
                foreach (BalanceAccounts.AccountItem acc in bal.listAccounts.Values)
                {
                    BaseAccounts item = new BaseAccounts();
                    item.BA_Account = acc.m_iAccount;
                    item.BA_Name = acc.m_Name;
                    item.BA_Descr = acc.m_Description;
                    item.BA_Type = (int)BalanceAccounts.GetAccountType(acc.m_iAccount);
                    item.BA_Value = 0;
                    item.BA_Fiscal = acc.m_FiscalAcc;
                    conn.BaseAccounts.Add(item);
                }

                conn.SaveChanges();
                rsLanguages.db.com_SaveModuleText(bal.listText);
                rsLanguages.db.com_SaveModuleText(bal.listDescription);
                rsLanguages.db.com_SaveModuleText(bal.listCategory);
            }
            catch (Exception exc)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), exc);
            }
        }

        /// <summary>
        /// Uses the same mapping as CreateBaseAccounts for a single account and commits it at once.
        /// Its texts are not passed to rsLanguages.
        /// </summary>
        public void AddBaseAccount(BalanceAccounts.AccountItem item)
        {
            try
            {
                GlobalEntities conn = DatabaseHandler.GetConn();

                BaseAccounts bItem = new BaseAccounts();
                bItem.BA_Account = item.m_iAccount;
                bItem.BA_Name = item.m_Name;
                bItem.BA_Descr = item.m_Description;
                bItem.BA_Type = (int)BalanceAccounts.GetAccountType(item.m_iAccount);
                bItem.BA_Value = 0;
                bItem.BA_Fiscal = item.m_FiscalAcc;
                conn.BaseAccounts.Add(bItem);
                conn.SaveChanges();
            }
            catch (Exception exc)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), exc);
            }
        }

        /// <summary>
        /// Writes only the value and the fiscal account, one UPDATE per account matched on
        /// BA_Account. Each update has its own try, so one failing account is logged and the rest
        /// still run. The text saves sit outside any try, so their exceptions reach the caller.
        /// </summary>
        public void Save(BalanceAccounts bal)
        {
            GlobalEntities conn = DatabaseHandler.GetConn();

            foreach (BalanceAccounts.AccountItem acc in bal.listAccounts.Values)
            {
                try
                {
                    // The {0}..{2} placeholders are passed as command parameters. A null fiscal
                    // account is written as an empty string.
                    conn.Database.ExecuteSqlCommand("UPDATE BaseAccounts set BA_Value={0},BA_Fiscal={1} where BA_Account = {2}", acc.m_Value, (object)acc.m_FiscalAcc ?? string.Empty, acc.m_iAccount);
                }
                catch (Exception exc)
                {
                    Log.WriteExc(Log.GetCurrentMethod(this), exc);
                }
            }

            rsLanguages.db.com_SaveModuleText(bal.listText);
            rsLanguages.db.com_SaveModuleText(bal.listDescription);
            rsLanguages.db.com_SaveModuleText(bal.listCategory);
        }

        /// <summary>
        /// The balance number is one more than the highest BalanceNr for this lane and cashier:
        /// with 1 to 4 present the new one is 5, and with a null scalar it is 1. Start and end
        /// money both begin at StartMoney, and the from and to dates both begin at now.
        /// </summary>
        public Balances BalanceStart(int lane, int cashier, int StartMoney, enBalanceType balType = enBalanceType.Actual)
        {
            try
            {
                int nr = 1;
                object max = DatabaseHandler.ExecuteScalar("SELECT MAX(BalanceNr) FROM Balances WHERE (L_ID = " + lane + " AND (Cashier=" + cashier + "))");
                if (max != null) nr = (int)max + 1;

                GlobalEntities conn = DatabaseHandler.GetConn();

                Balances bal = new Balances();
                bal.BalanceNr = nr;
                bal.L_ID = lane;
                bal.Cashier = cashier;
                bal.BalType = (int)balType;
                bal.BalanceStart = bal.BalanceEnd = StartMoney;
                bal.DateFrom = bal.DateTo = DateTime.Now;
                conn.Balances.Add(bal);
                // This first save makes the store assign IDBalances, which the detail rows below
                // need as their foreign key.
                conn.SaveChanges();

                // The details are added to the tracked balance's collection, so the second
                // SaveChanges inserts them. If that save fails, the header is already stored but
                // null is still returned.
                bal.BalanceDetails = new List<BalanceDetails>();
                List<BaseAccounts> acc = GetBaseAccounts();
                foreach (BaseAccounts item in acc)
                {
                    BalanceDetails det = new BalanceDetails();
                    det.BA_Account = item.BA_Account;
                    det.BA_NumVal = 0;
                    det.BA_PayVal = 0;
                    det.BA_Tax = 0;
                    det.IDBalances = bal.IDBalances;
                    bal.BalanceDetails.Add(det);
                }

                conn.SaveChanges();
                return bal;
            }
            catch (Exception exc)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), exc);
            }
            return null;
        }

        /// <summary>
        /// Numbers the balance within its type instead of per lane and cashier. It has no lane,
        /// uses cashier 0 and zero money, and builds its detail rows the same way as the other
        /// overload.
        /// </summary>
        public Balances BalanceStart(enBalanceType balType)
        {
            try
            {
                int nr = 1;
                object max = DatabaseHandler.ExecuteScalar(string.Format("SELECT MAX(BalanceNr) FROM Balances WHERE (BalType = {0})", (int)balType));
                if (max != null) nr = (int)max + 1;

                GlobalEntities conn = DatabaseHandler.GetConn();

                Balances bal = new Balances();
                bal.BalanceNr = nr;
                bal.L_ID = null;
                bal.Cashier = 0;
                bal.BalType = (int)balType;
                bal.BalanceStart = bal.BalanceEnd = 0;
                bal.DateFrom = bal.DateTo = DateTime.Now;
                conn.Balances.Add(bal);
                conn.SaveChanges();

                bal.BalanceDetails = new List<BalanceDetails>();
                List<BaseAccounts> acc = GetBaseAccounts();
                foreach (BaseAccounts item in acc)
                {
                    BalanceDetails det = new BalanceDetails();
                    det.BA_Account = item.BA_Account;
                    det.BA_NumVal = 0;
                    det.BA_PayVal = 0;
                    det.BA_Tax = 0;
                    det.IDBalances = bal.IDBalances;
                    bal.BalanceDetails.Add(det);
                }

                conn.SaveChanges();
                return bal;
            }
            catch (Exception exc)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), exc);
            }
            return null;
        }

        /// <summary>
        /// Finds the open balance (type 0) for the lane and cashier, sets it to type 1 and stores
        /// the end money. With no open balance, or with two of them (SingleOrDefault throws), null
        /// is returned.
        /// </summary>
        public Balances BalanceClose(int L_ID, int cashier, int EndMoney)
        {
            try
            {
                GlobalEntities conn = DatabaseHandler.GetConn();
                Balances b = conn.Balances.Where(bal => bal.Cashier == cashier && bal.L_ID == L_ID && bal.BalType == 0).SingleOrDefault();
                if (b != null)
                {
                    b.BalType = 1;
                    b.BalanceEnd = EndMoney;
                    conn.SaveChanges();

                    return b;
                }
            }
            catch (Exception exc)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), exc);
            }

            return null;
        }

        /// <summary>
        /// Leaves the type unchanged and only links the balance to IDBalancesParent. Returns true
        /// once the link is saved, and false when the id is unknown or the save fails.
        /// </summary>
        public bool BalanceClose(int IDBalances, int IDBalancesParent)
        {
            try
            {
                GlobalEntities conn = DatabaseHandler.GetConn();

                Balances b = conn.Balances.Where(bal => bal.IDBalances == IDBalances).SingleOrDefault();
                if (b != null)
                {
                    b.BalParent = IDBalancesParent;
                    conn.SaveChanges();

                    return true;
                }
            }
            catch (Exception exc)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), exc);
            }

            return false;
        }

        /// <summary>
        /// Copies the header fields except Cashier and BalParent onto the stored balance. It then
        /// copies the three values of each stored detail row whose account number matches one in
        /// balNew. Unmatched rows on either side are left as they are. The caller's balNew is
        /// returned, not the tracked entity.
        /// </summary>
        public Balances BalanceUpdate(Balances balNew)
        {
            try
            {
                GlobalEntities conn = DatabaseHandler.GetConn();

                Balances bal = conn.Balances.Where(b => b.IDBalances == balNew.IDBalances).SingleOrDefault();
                if (bal == null) return null;

                bal.BalType = balNew.BalType;
                bal.DateTo = balNew.DateTo;
                bal.DateFrom = balNew.DateFrom;
                bal.BalanceStart = balNew.BalanceStart;
                bal.BalanceEnd = balNew.BalanceEnd;
                bal.BalanceNr = balNew.BalanceNr;
                bal.L_ID = balNew.L_ID;
                conn.SaveChanges();

                List<BalanceDetails> listDB = conn.BalanceDetails.Where(bd => bd.IDBalances == balNew.IDBalances).ToList();
                foreach (BalanceDetails b in listDB)
                {
                    foreach (BalanceDetails n in balNew.BalanceDetails)
                    {
                        if (b.BA_Account == n.BA_Account)
                        {
                            b.BA_NumVal = n.BA_NumVal;
                            b.BA_PayVal = n.BA_PayVal;
                            b.BA_Tax = n.BA_Tax;
                        }
                    }
                }

                conn.SaveChanges();
                return balNew;
            }
            catch (Exception exc)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), exc);
            }

            return null;
        }

        /// <summary>
        /// StartMoney is used only when no open balance exists and a new one is started with the
        /// default type.
        /// </summary>
        public Balances BalanceLoad(int L_ID, int cashier, int StartMoney)
        {

            try
            {
                GlobalEntities conn = DatabaseHandler.GetConn();

                // If two open balances exist for the same lane and cashier, SingleOrDefault
                // throws, the error is logged and null is returned without starting a balance.
                Balances bal = conn.Balances.Where(b => b.Cashier == cashier && b.L_ID == L_ID && b.BalType == 0).SingleOrDefault();
                if (bal != null)
                {
                    bal.BalanceDetails = conn.BalanceDetails.Where(bd => bd.IDBalances == bal.IDBalances).ToList();
                    return bal;
                }
                else
                {
                    return BalanceStart(L_ID, cashier, StartMoney);
                }
            }
            catch (Exception exc)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), exc);
            }

            return null;
        }

        /// <summary>
        /// Returns the balance with its details loaded, or null when the id is unknown or the query
        /// fails.
        /// </summary>
        public Balances BalanceLoad(int IDBalances)
        {

            try
            {
                GlobalEntities conn = DatabaseHandler.GetConn();

                Balances bal = conn.Balances.Where(b => b.IDBalances == IDBalances).SingleOrDefault();
                if (bal != null)
                {
                    bal.BalanceDetails = conn.BalanceDetails.Where(bd => bd.IDBalances == bal.IDBalances).ToList();
                    return bal;
                }
            }
            catch (Exception exc)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), exc);
            }

            return null;
        }

        /// <summary>
        /// Loads balances of the given type and parent, then runs one detail query per balance to
        /// fill its BalanceDetails.
        /// </summary>
        public List<Balances> BalancesLoad(int BalType, int? balParent)
        {
            try
            {
                GlobalEntities conn = DatabaseHandler.GetConn();

                List<Balances> bal = conn.Balances.Where(b => b.BalType == BalType && b.BalParent == balParent).ToList();
                if (bal == null) return null;

                foreach (Balances ba in bal)
                {

                    ba.BalanceDetails = conn.BalanceDetails.Where(bd => bd.IDBalances == ba.IDBalances).ToList();
                }
                return bal;
            }
            catch (Exception exc)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), exc);
            }

            return null;
        }

        /// <summary>
        /// Inserts the payment and returns the same object, or null if the save fails. GetConn is
        /// called outside the try, so its exceptions propagate.
        /// </summary>
        public Payments SavePayment(Payments p)
        {
            GlobalEntities conn = DatabaseHandler.GetConn();
            try
            {

                conn.Payments.Add(p);
                conn.SaveChanges();

            }
            catch (Exception exc)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), exc);
                return null;
            }
            return p;
        }

        /// <summary>
        /// Upserts each counter keyed on lane, channel and type. An existing row gets only the new
        /// content; otherwise the passed object itself is added. Saving after every item means a
        /// repeated key later in the list updates the row inserted for the earlier one. An
        /// exception stops the loop, while earlier items stay committed.
        /// </summary>
        public void SaveCashCounters(List<BaseCashCounters> bcc)
        {
            try
            {
                GlobalEntities conn = DatabaseHandler.GetConn();
                foreach (BaseCashCounters cc in bcc)
                {
                    BaseCashCounters bb = conn.BaseCashCounters.Where(c => c.L_ID == cc.L_ID && c.BCC_channel == cc.BCC_channel && c.BCC_Type == cc.BCC_Type).SingleOrDefault();
                    if (bb != null)
                    {
                        bb.BCC_Content = cc.BCC_Content;
                    }
                    else
                    {
                        conn.BaseCashCounters.Add(cc);
                    }
                    conn.SaveChanges();
                }
            }
            catch (Exception exc)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), exc);
            }
        }

        /// <summary>
        /// Returns all counters of the lane. If the query throws, lCC is still null, so null is
        /// returned rather than an empty list.
        /// </summary>
        public List<BaseCashCounters> LoadCashCounters(int L_ID)
        {
            List<BaseCashCounters> lCC = null;
            try
            {
                GlobalEntities conn = DatabaseHandler.GetConn();
                lCC = conn.BaseCashCounters.Where(bcc => bcc.L_ID == L_ID).ToList();
                if (lCC == null)
                    return new List<BaseCashCounters>();
            }
            catch (Exception exc)
            {
                Log.WriteExc(Log.GetCurrentMethod(this), exc);
            }
            return lCC;
        }

    }
}
