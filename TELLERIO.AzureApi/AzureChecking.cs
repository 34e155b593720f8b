/*
 * Checks a license against a remote service and the Azure license table, and keeps the result in a
 * shared static LicenseEntity. DownloadPageAsyncSingle sends the current entity's CSV form in a
 * GET URL, loads the returned CSV back into that entity and sets evtRespReceived when it finishes,
 * whether it succeeded or failed. Verify queues threadVerify on the thread pool. threadVerify
 * replaces the shared entity with the result of TableAccess.GetModifyByKeys and writes its RowKey
 * and SslCode to Policy.lic. The shared entity, csv and CryptoHelper.productkey are static, so
 * every caller sees the last completed update.
 */
using Drive.Encryption;
using TELLERIO.Common;
using TELLERIO.Common.Definitions;
using TELLERIO.Common.Tools;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using TELLERIO.AzureApi;

namespace TELLERIO.AzureApi
{
    public class AzureChecking
    {
        static LicenseEntity licEntity = null;
        /// <summary>
        /// Lazily creates an empty entity, so reading this property never yields null, even right
        /// after null is assigned.
        /// </summary>
        public static LicenseEntity LicEntity
        {
            get
            {
                if (licEntity == null)
                    licEntity = new LicenseEntity();
                return licEntity;
            }
            set
            {
                licEntity = value;
            }
        }

        /// <summary>
        /// Manual-reset event, so once set it stays signalled for every waiter until it is reset.
        /// </summary>
        static ManualResetEvent evtRespReceived = new ManualResetEvent(false);
        static string csv = null;

        /// <summary>
        /// Async void, so callers cannot await it and must wait on evtRespReceived to know it has
        /// finished.
        /// </summary>
        public static async void DownloadPageAsyncSingle()
        {
            string address = "http://licenseservice.example/api/Values/";
            // CSVGet calls Encode on MacAddr, Notes and Version, so a null in any of them throws
            // here, before the try, and the event is not set.
            address += LicEntity.CSVGet();
            Log.Write("AzureApi.DownloadPageAsyncSingle", Enums.enLogLevel.Info, address);
            HttpClient client = new HttpClient();
            try
            {
                HttpResponseMessage response =
                await client.GetAsync(address);
                // Holds the raw body even for non-OK responses, so the csv != null check below can
                // still pass on an error status.
                csv = await response.Content.ReadAsStringAsync();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Drops the first and last character of the body, e.g. "\"a;b\"" becomes a;b.
                    // A body shorter than two characters throws and goes to the catch.
                    csv = csv.Substring(1, csv.Length - 2);
                    LicEntity.CSVSet(csv);
                    Log.Write("AzureApi.DownloadPageAsyncSingle", Enums.enLogLevel.Info, csv.Replace(";", "<>"));
                }
                else
                {
                    Log.Write("AzureApi.DownloadPageAsyncSingle", Enums.enLogLevel.Info, "Statuscode=" + response.StatusCode.ToString());
                }
                if(csv != null)
                {
                    CryptoHelper.productkey = LicEntity.RowKey;
                }
            }
            catch (Exception e)
            {
                Log.WriteExc("AzureApi.DownloadPageAsyncSingle", e);
            }

            // Runs after both success and a caught exception, so waiters are never left blocked by
            // a failed request.
            evtRespReceived.Set();
        }

        public static void Verify(LicenseEntity ent)
        {
            // Returns at once. The table work and the file write happen later on a pool thread.
            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(threadVerify), ent);
        }

        static void threadVerify(object state)
        {
            LicenseEntity ent = (LicenseEntity)state;
            string mid = Drive.Encryption.CryptoHelper.MachineId;
            // GetModifyByKeys returns null on failure. The property getter then turns that null
            // into a new empty entity.
            LicEntity = TableAccess.GetModifyByKeys(ent);
            if (LicEntity != null)
            {
                string policyFile = String.Format("{0}\\Policy.lic", Directories.Common);
                // Deletes any existing file first, so a failed write below leaves no Policy.lic at
                // all rather than an old one.
                if (System.IO.File.Exists(policyFile))
                    System.IO.File.Delete(policyFile);
                try
                {
                    // The file holds two lines: RowKey, then SslCode. Any I/O error is swallowed.
                    StreamWriter fs = System.IO.File.CreateText(policyFile);
                    fs.WriteLine(LicEntity.RowKey);
                    fs.WriteLine(LicEntity.SslCode);
                    fs.Close();
                }
                catch
                {
                }
            }
        }

        private static void Encryption()
        {
            // The RSA provider must be created before CryptoHelper.rsa is passed to veriSig.
            Drive.Encryption.CryptoHelper.createRsaCryptoServiceProvider();
            string mid = Drive.Encryption.CryptoHelper.MachineId;
            Drive.Encryption.CryptoHelper.veriSig(Drive.Encryption.CryptoHelper.rsa, Drive.Encryption.CryptoHelper.productkey, mid);
        }
    }
}
