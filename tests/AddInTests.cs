/*
 * Exercises the add-in end to end against a freshly built .vge file: the manager's tier lookup,
 * connection checks, the browser data, acquisition in its modes, and saving and reloading the
 * query. Most tests get a tier from Host.SetUp, which connects and feeds it a saved query for the
 * given sample IDs. They then read the DataSet that Acquire returns by its table and relation
 * names. The expected values are the rows of the database built from the SQL script, so changing
 * that script changes these numbers.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

using Sherpa.SherpaBSTier;
using Topos.ToposExceptions;
using Xunit;

namespace IxvaLio.Data.Tests
{
   public class AddInTests
   {
      /// <summary>
      /// Returns the rows that match a DataTable.Select filter such as "SampleName = 'River
      /// water'". When nothing matches it returns an empty array, which is what Assert.Empty checks
      /// below.
      /// </summary>
      static DataRow[] Rows(DataSet ds, string table, string filter)
      {
         return ds.Tables[table].Select(filter);
      }

      [Fact]
      public void AddInManagerHandsOutThePlasmaLabTierOnly()
      {
         IAddInMgr addInMgr = new AddInManager();
         Assert.Equal(new object[] {"PlasmaLabAccessDB"}, addInMgr.GetDataTypeList().ToArray());
         Assert.Equal(48, addInMgr.GetWhat().Length);
         Assert.IsType<BSTPlasmaLabDB>(addInMgr.GetBSTier(new BSTierInfo("PlasmaLabAccessDB")));
         // An unknown type name gives null rather than an exception.
         Assert.Null(addInMgr.GetBSTier(new BSTierInfo("OtherDB")));
      }

      [Fact]
      public void TestConnectionReportsAMissingFileOrOneThatIsNoDatabase()
      {
         // A good file passes without throwing; the two cases below check the message text the
         // tier passes on.
         Host.Connect(Host.MakeVge()).TestConnection();

         string missing = Path.Combine(Path.GetTempPath(), "missing.vge");
         var e = Assert.Throws<BSTierException>(() => Host.Connect(missing).TestConnection());
         Assert.Contains("Could not find file", e.Message);
         // The failed check must not create the file it could not find.
         Assert.False(File.Exists(missing));

         // GetTempFileName creates the file, so this case reaches the provider with a file that
         // exists but holds plain text.
         string text = Path.GetTempFileName();
         File.WriteAllText(text, "not a database, just some text");
         e = Assert.Throws<BSTierException>(() => Host.Connect(text).TestConnection());
         Assert.Contains("not a database", e.Message);
      }

      [Fact]
      public void BrowserListsTheSamplesAndResolvesAnalyteNames()
      {
         BSTier bsTier = Host.SetUp();
         DataSet ds = bsTier.GetBrowserData();

         Assert.Equal(new object[] {"Std 1", "River water", "QC check"},
            ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["SampleName"]).ToArray());
         // Peak 11 is 63Cu at its own mass, not 65Cu.
         Assert.Equal(new object[] {"63Cu", "60Ni", "66Zn"}, Host.Params(bsTier).ElementList.ToArray());
      }

      [Fact]
      public void BrowserShowsNoSamplesWhenTheConcentrationTableHasNoFirstRow()
      {
         // The changeSql runs right after the script, and removing PrimeKey 1 from the
         // concentration table is expected to leave the dialog's grid with no rows.
         BSTier bsTier = Host.Connect(Host.MakeVge(
            "DELETE FROM t_NRDilutionCorrectedConcentrationPerAnalyte WHERE PrimeKey = 1;"));
         bsTier.Setup(Host.Query());

         // The dialog is built directly rather than through Setup(), so no user action is needed;
         // using disposes it.
         using (SampleSelectDBDlg dlg = new SampleSelectDBDlg(bsTier, Host.Params(bsTier)))
         {
            Assert.Equal(0, dlg.GridRowCount);
         }
      }

      [Fact]
      public void AcquireBuildsSamplesAnalytesAndRepeats()
      {
         // Samples 1, 2 and 3 give three sample rows; the 9 analytes counted below are three per
         // sample, and the 18 repeats are two per analyte.
         DataSet ds = Host.SetUp(1, 2, 3).Acquire(AcquisitionType.eNowData);

         Assert.Equal(new[] {"Samples", "Analytes", "Repeats"},
            ds.Tables.Cast<DataTable>().Select(t => t.TableName).ToArray());
         Assert.Equal(new object[] {"Calib Standard", "Unknown", "7"},
            ds.Tables["Samples"].Rows.Cast<DataRow>().Select(r => r["SampleType"]).ToArray());
         DataRow river = Rows(ds, "Samples", "SampleName = 'River water'").Single();
         Assert.Equal(10.0, river["Dilution"]);

         DataRow cu = river.GetChildRows("Analytes").Single(r => (string)r["AnalyteName"] == "63Cu");
         Assert.Equal(new object[] {"Cu", 63, 62.9296, 2.5, 5.66, 0.141, 2},
            new[] {cu["Analyte"], cu["IntegralMass"], cu["Mass"], cu["Conc"], cu["RSD"], cu["StdDev"], cu["SmplNum"]});
         // Flattened pairs of RunNumber and Conc: run 1 at 2.6 and run 2 at 2.4. Their mean is the
         // 2.5 above, their sample standard deviation is 0.141, and 0.141 / 2.5 gives the 5.66
         // percent RSD.
         Assert.Equal(new object[] {1, 2.6, 2, 2.4},
            cu.GetChildRows("Repeats").SelectMany(r => new[] {r["RunNumber"], r["Conc"]}).ToArray());
         Assert.Equal(9, ds.Tables["Analytes"].Rows.Count);
         Assert.Equal(18, ds.Tables["Repeats"].Rows.Count);

         // Masses come from column names such as 62_9296, whatever the decimal separator.
         CultureInfo culture = Thread.CurrentThread.CurrentCulture;
         // de-DE uses a comma as its decimal separator; getting the same 62.9296 here shows the
         // mass does not depend on the thread's culture.
         Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
         try
         {
            cu = Rows(Host.SetUp(2).Acquire(AcquisitionType.eNowData), "Analytes", "AnalyteName = '63Cu'").Single();
            Assert.Equal(new object[] {63, 62.9296, 62.9296},
               new[] {cu["IntegralMass"], cu["Mass"], cu.GetChildRows("Repeats")[0]["Mass"]});
         }
         finally
         {
            // Restored in finally so that a failed assertion does not leave later tests under
            // de-DE; tests run one at a time, as set in Host.cs.
            Thread.CurrentThread.CurrentCulture = culture;
         }
      }

      [Fact]
      public void UncheckedAnalytesAreLeftOut()
      {
         BSTier bsTier = Host.SetUp(1, 2);
         // Adding to DelElementList after Setup and before Acquire is enough, so the list is read
         // when Acquire is called.
         Host.Params(bsTier).DelElementList.Add("60Ni");
         DataSet ds = bsTier.Acquire(AcquisitionType.eNowData);

         Assert.Empty(Rows(ds, "Analytes", "AnalyteName = '60Ni'"));
         Assert.Empty(Rows(ds, "Repeats", "AnalyteName = '60Ni'"));
         // Samples 1 and 2 without 60Ni leave two analytes each, so 4 analytes with two repeats
         // each, 8 in all.
         Assert.Equal(4, ds.Tables["Analytes"].Rows.Count);
         Assert.Equal(8, ds.Tables["Repeats"].Rows.Count);
      }

      [Fact]
      public void AppendAddsNewSamplesToTheSessionData()
      {
         BSTier bsTier = Host.SetUp(1);
         DataSet first = bsTier.Acquire(AcquisitionType.eNowData);
         // The same session parameters are changed in place so that only sample 3 is appended.
         Host.Params(bsTier).SampleIDs.Clear();
         Host.Params(bsTier).SampleIDs.Add(3);
         DataSet ds = bsTier.Acquire(AcquisitionType.eNewSample);

         // eNewSample adds to the very DataSet the first acquisition returned instead of building
         // a new one.
         Assert.Same(first, ds);
         DataRow qc = Rows(ds, "Samples", "SampleName = 'QC check'").Single();
         // QC check is sample 3 in the query but gets SmplID 2 in the data set.
         Assert.Equal(2, qc["SmplID"]);
         Assert.Equal(new object[] {0.5, 1.0, 3.0}, qc.GetChildRows("Analytes").Select(r => r["Conc"]).ToArray());
         // 12 repeats: 6 from sample 1 and 6 from sample 3, each being three analytes with two
         // runs.
         Assert.Equal(12, ds.Tables["Repeats"].Rows.Count);

         var e = Assert.Throws<BSTierException>(() => Host.SetUp(1).Acquire(AcquisitionType.eFetch));
         Assert.Contains("Invalid or unsupported Data acquisition", e.Message);
      }

      [Fact]
      public void SavedQueryComesBackAndABadStreamIsRefused()
      {
         BSTier bsTier = Host.SetUp(2);
         bsTier.Acquire(AcquisitionType.eNowData);
         MemoryStream saved = new MemoryStream();
         Host.Params(bsTier).Save(saved);
         saved.Position = 0;

         BSTier again = Host.Connect(Host.MakeVge());
         again.Setup(saved);
         Assert.Equal(new object[] {2}, Host.Params(again).SampleIDs.ToArray());
         // ManualWhereList is rebuilt from the loaded IDs in BuildWhereList's form: a
         // parenthesised list with a trailing space.
         Assert.Equal("(2) ", Host.Params(again).ManualWhereList);
         Assert.Equal("River water", again.Acquire(AcquisitionType.eNowData).Tables["Samples"].Rows[0]["SampleName"]);

         // Three bytes that are no saved query fail with this fixed message.
         var e = Assert.Throws<BSTierException>(() => again.Setup(new MemoryStream(new byte[] {1, 2, 3})));
         Assert.Equal("Failed reading Query Parameters", e.Message);

         // A saved query brings back no type but its own.
         SampleSelectParam other = new SampleSelectParam();
         // A Version inside SampleIDs puts a foreign type into the stream. Reading it fails, and
         // the SerializationException is kept as the inner exception.
         other.SampleIDs.Add(new Version(1, 0));
         saved = new MemoryStream();
         other.Save(saved);
         saved.Position = 0;
         e = Assert.Throws<BSTierException>(() => again.Setup(saved));
         Assert.IsType<System.Runtime.Serialization.SerializationException>(e.InnerException);
      }
   }
}
