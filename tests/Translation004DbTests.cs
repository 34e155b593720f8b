using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using TELLERIO.Common.Translation;
using TELLERIO.Common.Translation.DbEntities;
using Xunit;

namespace Ralneno.Tests
{
    /// <summary>A GlobalEntities database of the caller's, on the SQL CE stand-in, with the schema that ships with 004.</summary>
    public class GlobalDbFixture
    {
        public GlobalDbFixture()
        {
            // Each run gets a new file, so no earlier data is seen.
            string file = Path.Combine(Path.GetTempPath(), "Global-" + Guid.NewGuid().ToString("N") + ".sdf");
            // The static connection string must be set before anything touches rsLanguages.
            SettingsXML.ConnectionStringServer = "Data Source=" + file;
            new SqlCeEngine(SettingsXML.ConnectionStringServer).CreateDatabase();
            using (var sql = new StreamReader(typeof(GlobalEntities).Assembly.GetManifestResourceStream("GlobalEntities.sql")))
            using (var conn = new SqlCeConnection(SettingsXML.ConnectionStringServer))
            {
                conn.Open();
                // The whole embedded script runs as one command.
                new SqlCeCommand { Connection = conn, CommandText = sql.ReadToEnd() }.ExecuteNonQuery();
            }
            // This first read sets up the languages the tests below expect.
            rsLanguages.db.com_GetLanguages();
        }
    }

    [CollectionDefinition("globaldb")]
    public class GlobalDbCollection : ICollectionFixture<GlobalDbFixture> { }

    /// <summary>TELLERIO.Common.Translation (004): language texts and cash balances on their database.</summary>
    [Collection("globaldb")]
    public class Translation004DbTests
    {
        const int German = (int)LanguageID.German, English = (int)LanguageID.English;

        [Fact]
        public void FirstStartCreatesTheThreeLanguagesAndFurtherOnesGetTheNextId()
        {
            // By id, the first three are _Origin, German and English.
            Assert.Equal(new[] { "_Origin", "German", "English" }, ListLanguages._List.Values.OrderBy(l => l.nLanguageID).Select(l => l.strLanguage).Take(3));
            Assert.True(rsLanguages.IsOK);
            var errors = rsLanguages.dbe.BaseErrors.Select(e => e.BE_ID).ToList();
            // BaseErrors holds exactly one row per ErrorTable key.
            Assert.Equal(ErrorTable.tableErrors.Keys.Select(k => (int)k).OrderBy(k => k), errors.OrderBy(k => k));
            // Inserting the same name again returns the same id with isNew false.
            int id = rsLanguages.db.com_InsertLanguage("Dansk", 3, out bool isNew);
            Assert.True(isNew);
            Assert.Equal(1035, id);
            Assert.Equal(id, rsLanguages.db.com_InsertLanguage("Dansk", 3, out isNew));
            Assert.False(isNew);

            byte[] flag = { 0xFF, 0xD8, 0xFF, 0xD9 };
            rsLanguages.db.com_SetLanguageFlag(id, flag);
            Assert.Equal(flag, rsLanguages.db.com_GetLanguageFlag(id));
        }

        [Fact]
        public void TextsOfAModuleAreCreatedFilledSavedReadAndDeleted()
        {
            const int type = (int)enTransTypes.Forms, form = 41;
            // A new line is written once per language. Adding it again returns 0 and leaves
            // "Einfahrt" in place.
            Assert.Equal(ListLanguages.Count, rsLanguages.db.com_AddLineOfText(type, form, 1, "Einfahrt"));
            Assert.Equal(0, rsLanguages.db.com_AddLineOfText(type, form, 1, "anders"));
            // This returns 0 when the line existed and 1 when it had to be added.
            Assert.Equal(0, rsLanguages.db.com_UpdateText("Entry", English, type, form, 1));
            Assert.Equal(1, rsLanguages.db.com_UpdateText("Exit", English, type, form, 2));
            Assert.Equal("Entry", rsLanguages.db.com_GetTextLine(English, type, form, 0, 1, "?"));
            // The count of lines is returned, and Textes is keyed by line number.
            Assert.Equal(2, rsLanguages.db.com_GetTextesForModule(English, type, form, 0, out TextList list));
            Assert.Equal("Exit", list.Textes[2]);

            rsLanguages.db.com_FillModuleText(out ModuleLangugeList module, type, form);
            Assert.Equal("Einfahrt", module._Dic[German].Textes[1]);
            module.AddRecord(German, type, form, 2, "Ausfahrt");
            rsLanguages.db.com_SaveModuleText(module);
            Assert.Equal("Ausfahrt", rsLanguages.db.com_GetTextLine(German, type, form, 0, 2, "?"));
            Assert.Equal("Exit", rsLanguages.db.com_GetTextLine(English, type, form, 0, 2, "?"));

            var items = new List<TextItem>();
            Assert.Equal(2, rsLanguages.db.com_GetListForLanguageAndType(German, type, ref items));
            // This removes only the German lines of this form.
            rsLanguages.db.com_DeleteAllLines(German, type, form);
            Assert.Equal(0, rsLanguages.db.com_GetTextesForModule(German, type, form, 0, out list));

            // The lookup with a default leaves that text for English too. English then returns
            // "Pforte", not its own default.
            Assert.Equal("Pforte", rsLanguages.db.com_GetTextLine(German, type, form, 0, 3, "Pforte"));
            Assert.Equal("Pforte", rsLanguages.db.com_GetTextLine(English, type, form, 0, 3, "?"));
        }

        [Fact]
        public void LanguageFileIsExportedAndImportedIntoAnotherLanguage()
        {
            const int type = (int)enTransTypes.Forms, form = 42;
            rsLanguages.db.com_UpdateText("Kasse", German, type, form, 1);
            rsLanguages.db.com_UpdateText("Schranke", German, type, form, 2);
            string file = Path.GetTempFileName();
            rsLanguages.db.ExportLanguage(German, "German", file);
            Assert.Contains("Schranke", File.ReadAllText(file));

            int target = rsLanguages.db.com_InsertLanguage("Deutsch (CH)", 4, out bool isNew);
            var content = rsLanguages.db.ImportLanguage(file, "Deutsch (CH)", target, false, out string msg);
            // Name comes from the file, not from the target language.
            Assert.Equal("German", content.Name);
            Assert.StartsWith("Update ", msg);
            Assert.Equal("Schranke", rsLanguages.db.com_GetTextLine(target, type, form, 0, 2, "?"));
        }

        [Fact]
        public void BalanceIsStartedUpdatedClosedAndLoaded()
        {
            // Without base accounts, a balance has no details.
            Assert.Empty(rsBaseAccounts.db.BalanceStart(9, 9, 0).BalanceDetails);

            var accounts = new BalanceAccounts();
            accounts.listAccounts[101] = new BalanceAccounts.AccountItem { m_iAccount = 101, m_Name = "Bar", m_Description = "Bargeld", m_FiscalAcc = "1000" };
            accounts.listAccounts[202] = new BalanceAccounts.AccountItem { m_iAccount = 202, m_Name = "Karte", m_Description = "EC", m_FiscalAcc = "1360" };
            accounts.listText.AddRecord(German, (int)enTransTypes.Balance, 1, 101, "Bar");
            rsBaseAccounts.db.CreateBaseAccounts(accounts);
            var stored = rsBaseAccounts.db.GetBaseAccounts();
            Assert.Equal(new[] { 101, 202 }, stored.Select(a => a.BA_Account).OrderBy(a => a));
            Assert.Equal(2, stored.Single(a => a.BA_Account == 202).BA_Type);
            accounts.listAccounts[101].m_Value = 500;
            rsBaseAccounts.db.Save(accounts);
            // Save writes m_Value to BA_Value.
            Assert.Equal(500, rsBaseAccounts.db.GetBaseAccounts().Single(a => a.BA_Account == 101).BA_Value);

            // The balance gets one detail per base account, with type Actual.
            var bal = rsBaseAccounts.db.BalanceStart(3, 7, 1000);
            Assert.Equal(2, bal.BalanceDetails.Count);
            Assert.Equal((int)enBalanceType.Actual, bal.BalType);
            bal.BalanceDetails.Single(d => d.BA_Account == 101).BA_PayVal = 250;
            bal.BalanceEnd = 1250;
            rsBaseAccounts.db.BalanceUpdate(bal);

            var loaded = rsBaseAccounts.db.BalanceLoad(3, 7, 0);
            Assert.Equal(bal.IDBalances, loaded.IDBalances);
            Assert.Equal(1250, loaded.BalanceEnd);
            Assert.Equal(250, loaded.BalanceDetails.Single(d => d.BA_Account == 101).BA_PayVal);

            // Closing returns BalType 1. The next load then starts a new balance.
            Assert.Equal(1, rsBaseAccounts.db.BalanceClose(3, 7, 1300).BalType);
            var next = rsBaseAccounts.db.BalanceLoad(3, 7, 100);
            Assert.NotEqual(bal.IDBalances, next.IDBalances);
            Assert.True(rsBaseAccounts.db.BalanceClose(bal.IDBalances, next.IDBalances));
            // The closed balance is found through the new one's id.
            Assert.Equal(bal.IDBalances, rsBaseAccounts.db.BalancesLoad(1, next.IDBalances).Single().IDBalances);
        }

        [Fact]
        public void PaymentsAndCashCountersAreSaved()
        {
            var p = rsBaseAccounts.db.SavePayment(new Payments { L_ID = 4, IDBalances = 1, PayDate = new DateTime(2024, 2, 3), PayAmount = 350, PayReceipt = "R-1" });
            Assert.True(p.PayID > 0);

            rsBaseAccounts.db.SaveCashCounters(new List<BaseCashCounters> { new BaseCashCounters { L_ID = 4, BCC_channel = 1, BCC_Type = 2, BCC_Value = 200, BCC_Content = 10 } });
            // The same L_ID, channel, type and value replace the content instead of adding a row.
            rsBaseAccounts.db.SaveCashCounters(new List<BaseCashCounters> { new BaseCashCounters { L_ID = 4, BCC_channel = 1, BCC_Type = 2, BCC_Value = 200, BCC_Content = 12 } });
            var counters = rsBaseAccounts.db.LoadCashCounters(4);
            Assert.Equal(12, counters.Single().BCC_Content);
            Assert.Empty(rsBaseAccounts.db.LoadCashCounters(5));
        }
    }
}
