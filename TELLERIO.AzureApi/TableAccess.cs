/*
 * Reads and writes license rows in the Azure Table named "Licenses" through one lazily built
 * storage account. LoadTables returns every row wrapped in LicEntLocal. GetModifyByKeys marks an
 * existing row as active, or inserts the given entity with a newly encoded SslCode, and returns
 * the stored entity or null. UpdateNotes rewrites only the Notes field of one row.
 */
using TELLERIO.Common.Definitions;
using TELLERIO.Common.Tools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TELLERIO.AzureApi
{
    public class TableAccess
    {
        private static Microsoft.WindowsAzure.Storage.CloudStorageAccount account = null;

        /// <summary>
        /// Built on first use and then cached. The account is turned into a connection string that
        /// includes the key (exportSecrets) and parsed back into the account object.
        /// </summary>
        static Microsoft.WindowsAzure.Storage.CloudStorageAccount sa
        {
            get
            {
                if (account != null)
                    return account;
                {
                    string myAccount = "examplestorage";
                    string httpsApi = "<storage-account-key>";
                    bool useHttps = true;
                    bool exportSecrets = true;
                    account = Microsoft.WindowsAzure.Storage.CloudStorageAccount.Parse(
                        new Microsoft.WindowsAzure.Storage.CloudStorageAccount(
                            new Microsoft.WindowsAzure.Storage.Auth.StorageCredentials(myAccount, httpsApi),
                            useHttps).ToString(exportSecrets));
                }
                return account;
            }
        }

        public static ObservableCollection<LicEntLocal> LoadTables()
        {
            var table = sa.CreateCloudTableClient().GetTableReference("Licenses");
            // An empty query has no filter, so every row in the table is read.
            Microsoft.WindowsAzure.Storage.Table.TableQuery<LicenseEntity> query = new Microsoft.WindowsAzure.Storage.Table.TableQuery<LicenseEntity>();
            List<LicenseEntity> list = table.ExecuteQuery<LicenseEntity>(query).ToList();
            ObservableCollection<LicEntLocal> lels = new ObservableCollection<LicEntLocal>();
            foreach (LicenseEntity entity in list)
            {
                lels.Add(new LicEntLocal(entity));
            }
            return lels;
        }

        public static LicenseEntity GetModifyByKeys(LicenseEntity le)
        {
            try
            {
                var table = sa.CreateCloudTableClient().GetTableReference("Licenses");
                // PartitionKey plus RowKey is the unique key of a table row, so at most one entity
                // can match.
                Microsoft.WindowsAzure.Storage.Table.TableQuery<LicenseEntity> query =
                    new Microsoft.WindowsAzure.Storage.Table.TableQuery<LicenseEntity>().Where(
                        Microsoft.WindowsAzure.Storage.Table.TableQuery.CombineFilters(
                            Microsoft.WindowsAzure.Storage.Table.TableQuery.GenerateFilterCondition("PartitionKey", Microsoft.WindowsAzure.Storage.Table.QueryComparisons.Equal, le.PartitionKey),
                            Microsoft.WindowsAzure.Storage.Table.TableOperators.And,
                            Microsoft.WindowsAzure.Storage.Table.TableQuery.GenerateFilterCondition("RowKey", Microsoft.WindowsAzure.Storage.Table.QueryComparisons.Equal, le.RowKey)));
                var lE = table.ExecuteQuery<LicenseEntity>(query);
                foreach (LicenseEntity entity in lE)
                {
                    // Copies only MacAddr and Version from the caller. SslCode, Notes and
                    // CreationDate keep their stored values.
                    entity.MacAddr = le.MacAddr;
                    entity.LastAccess = DateTime.Now;
                    entity.Status = "Active";
                    entity.Version = le.Version;
                    // Replace carries the ETag read by the query, so a concurrent change makes it
                    // throw and the method returns null.
                    Microsoft.WindowsAzure.Storage.Table.TableOperation opMod = Microsoft.WindowsAzure.Storage.Table.TableOperation.Replace(entity);
                    table.Execute(opMod);
                    return entity;
                }
                // Reached only when no row matched. The RSA provider is created before encodeDB
                // derives SslCode from the product key.
                Drive.Encryption.CryptoHelper.createRsaCryptoServiceProvider();
                le.SslCode = Drive.Encryption.CryptoHelper.encodeDB(le.RowKey);
                Drive.Encryption.CryptoHelper.productkey = le.RowKey;
                // Inserts the caller's object, now with the new SslCode and its own Status, e.g.
                // "Created" if it came from the six-argument constructor.
                Microsoft.WindowsAzure.Storage.Table.TableOperation opIns = Microsoft.WindowsAzure.Storage.Table.TableOperation.Insert(le);
                table.Execute(opIns);
                return le;
            }
            catch (Exception e)
            {
                // Any storage or crypto error is logged, and the method returns null instead of
                // throwing.
                Log.WriteExc("TableAccess.GetModifyByKeys", e);
            }
            return null;
        }
        public static LicenseEntity UpdateNotes(String PartitionKey, String RowKey, String NewNote)
        {
            var table = sa.CreateCloudTableClient().GetTableReference("Licenses");
            Microsoft.WindowsAzure.Storage.Table.TableOperation opRet = 
                Microsoft.WindowsAzure.Storage.Table.TableOperation.Retrieve<LicenseEntity>(PartitionKey, RowKey);
            // Retrieve yields a null Result when the keys match no row. Storage errors are not
            // caught here and reach the caller.
            LicenseEntity entity = (LicenseEntity)table.Execute(opRet).Result;
            if (entity != null)
            {
                // Only Notes changes. The other fields are written back as they were read.
                entity.Notes = NewNote;
                Microsoft.WindowsAzure.Storage.Table.TableOperation opRepl = Microsoft.WindowsAzure.Storage.Table.TableOperation.Replace(entity);
                table.Execute(opRepl);
                return entity;
            }
            return null;
        }
    }
}
