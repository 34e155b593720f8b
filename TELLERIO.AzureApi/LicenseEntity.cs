/*
 * Defines the Azure Table row for a license: PartitionKey holds the module and RowKey holds the
 * product key. The row also has a semicolon-separated text form. CSVGet writes nine fields, with
 * MacAddr, Notes and Version escaped into |NN| tokens. CSVSet reads them back, accepting six to
 * nine fields and filling any missing trailing ones with defaults.
 */
using System;
using Microsoft.WindowsAzure.Storage.Table;

namespace TELLERIO.AzureApi
{
    public class LicenseEntity : Microsoft.WindowsAzure.Storage.Table.TableEntity
    {
        public String MacAddr { get; set; }
        public String SslCode { get; set; }
        public String Notes { get; set; }
        public String Status { get; set; }
        public DateTime LastAccess { get; set; } = DateTime.Now;
        public String Version { get; set; } = "0.0.0.0";
        public DateTime CreationDate { get; set; } = DateTime.Now;

        /// <summary>
        /// New licenses start with Status "Created". GetModifyByKeys later sets it to "Active".
        /// </summary>
        public LicenseEntity(string Module, string ProductKey, string MacAddr, string SslCode, string Notes, string version)
        {
            this.PartitionKey = Module;
            this.RowKey = ProductKey;
            this.SslCode = SslCode;
            this.MacAddr = MacAddr;
            this.Notes = Notes;
            this.Status = "Created";
            this.LastAccess = DateTime.Now;
            this.Version = version;
            this.CreationDate = DateTime.Now;
        }
        public LicenseEntity(String csv)
        {
            this.CSVSet(csv);
        }
        public LicenseEntity() { }
        public String CSVGet()
        {
            // Field order is PartitionKey, RowKey, SslCode, MacAddr, Notes, Status, LastAccess,
            // Version, CreationDate, and CSVSet reads by position. PartitionKey, RowKey, SslCode
            // and Status are not escaped, so a ';' in them shifts every later field.
            return String.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8}",
                PartitionKey, RowKey, SslCode, Encode(MacAddr), Encode(Notes), Status, 
                Converters.DateTimeToString(LastAccess), Encode(Version), Converters.DateTimeToString(CreationDate));
        }

        public void CSVSet(String csv)
        {
            // Split runs outside the try, so a null csv throws. Fewer than six fields throws
            // IndexOutOfRange, which is swallowed, keeping the fields already assigned and leaving
            // the rest unchanged.
            String[] sp = csv.Split(new char[] { ';' });
            try
            {
                PartitionKey = sp[0];
                RowKey = sp[1];
                SslCode = sp[2];
                MacAddr = Decode(sp[3]);
                Notes = Decode(sp[4]);
                Status = sp[5];
                if(sp.Length >= 7)
                {
                    LastAccess = Converters.StringToDateTime(sp[6]);
                }
                else
                {
                    LastAccess = DateTime.Now;
                }
                if(sp.Length >= 8)
                {
                    Version = Decode(sp[7]);
                }
                else
                {
                    Version = "0.0.0.0";
                }
                if(sp.Length >= 9)
                {
                    CreationDate = Converters.StringToDateTime(sp[8]);
                }
                else
                {
                    CreationDate = DateTime.Now;
                }
            }
            catch
            {

            }
        }

        string Encode(String input)
        {
            // Throws on null input. Decode reverses these tokens.
            return input.Replace(" ", "|20|").Replace(".", "|21|").Replace("+", "|22|").Replace("/", "|23|").Replace("+", "|24|").Replace("?", "|25|").Replace("#", "|26|");
        }
        string Decode(String input)
        {
            return input.Replace("|20|", " ").Replace("|21|", ".").Replace("|22|", "+").Replace("|23|", "/").Replace("|24|", "+").Replace("|25|", "?").Replace("|26|", "#");
        }
    }
}
