/*
 * Checks the licence-service side of TELLERIO.AzureApi. A LicenseEntity must survive a trip
 * through its CSV text, and the date format used for the service must read back. A registration
 * request is expected to be refused.
 */
using System;
using TELLERIO.AzureApi;
using Xunit;

namespace Ralneno.Tests
{
    /// <summary>TELLERIO.AzureApi (002).</summary>
    public class Common002Tests
    {
        [Fact]
        public void LicenceRecordSurvivesItsCsvForm()
        {
            var le = new LicenseEntity("P-C", "ABCD-EFGH", "host 1.lan", "ssl", "Notiz? #1 a/b+c", "6.2.17.700")
            {
                LastAccess = new DateTime(2024, 5, 6, 7, 8, 9),
                CreationDate = new DateTime(2023, 1, 2, 3, 4, 5)
            };
            // Notes containing ?, #, / and +, and a host name with a space, must come back
            // unchanged. Status reads back as Created, a value that none of the constructor
            // arguments carried.
            var back = new LicenseEntity(le.CSVGet());
            Assert.Equal("P-C", back.PartitionKey);
            Assert.Equal("ABCD-EFGH", back.RowKey);
            Assert.Equal("host 1.lan", back.MacAddr);
            Assert.Equal("Notiz? #1 a/b+c", back.Notes);
            Assert.Equal("Created", back.Status);
            Assert.Equal("6.2.17.700", back.Version);
            Assert.Equal(le.LastAccess, back.LastAccess);
            Assert.Equal(le.CreationDate, back.CreationDate);
        }

        [Fact]
        public void DatesOfTheLicenceServiceAreWrittenAndRead()
        {
            var dt = new DateTime(2022, 11, 12, 13, 14, 15);
            Assert.Equal("2022-11-12T13-14-15", Converters.DateTimeToString(dt));
            Assert.Equal(dt, Converters.StringToDateTime(Converters.DateTimeToString(dt)));
            // A 1990 date reads back with the current year. Text that is not a date gives
            // DateTime(1,1,1) without throwing.
            Assert.Equal(DateTime.Now.Year, Converters.StringToDateTime(Converters.DateTimeToString(new DateTime(1990, 1, 1))).Year);
            Assert.Equal(new DateTime(1, 1, 1), Converters.StringToDateTime("kein Datum"));
        }

        [Fact]
        public void RegistrationWithThePlaceholderAccountIsRefused()
        {
            // The test expects GetModifyByKeys to return null for this entity rather than a
            // record.
            Assert.Null(TableAccess.GetModifyByKeys(new LicenseEntity("P-C", "KEY", "host", "", "", "6.2.17.700")));
        }
    }
}
