// A short host: loads the add-in as the lab-data host does and runs it end to end.
//   mono AddInHost.exe [file.vge] [query-file]
using System;
using System.Data;
using System.IO;

using IxvaLio.Data;
using Sherpa.BSTierInterface;
using Sherpa.SherpaBSTier;
using Topos.ToposExceptions;
using Topos.TPDBConnection;

static class Program
{
   [STAThread]
   static int Main(string[] args)
   {
      IAddInMgr addInMgr = new AddInManager();
      // In the tests the manager offers only PlasmaLabAccessDB, and GetBSTier returns null for any
      // other name.
      Console.WriteLine("Data types: " + string.Join(", ", addInMgr.GetDataTypeList().ToArray()));
      BSTier bsTier = addInMgr.GetBSTier(new BSTierInfo("PlasmaLabAccessDB"));

      // With no file given, the add-in's own file dialog asks for one.
      DBConAccess dbCon = new DBConAccess();
      dbCon.Path = Environment.CurrentDirectory;
      // With no arguments both overrides are on, so the provider reads PathUser and FilenameUser,
      // which the add-in's dialog fills. With a file argument, Path and Filename apply.
      dbCon.IsPathUserOverride = dbCon.IsFilenameUserOverride = (args.Length == 0);
      if (args.Length > 0)
      {
         // GetFullPath comes first so that a bare name such as data.vge resolves against the
         // current directory; GetDirectoryName would otherwise give an empty string.
         dbCon.Path = Path.GetDirectoryName(Path.GetFullPath(args[0]));
         dbCon.Filename = Path.GetFileName(args[0]);
      }
      string queryFile = (args.Length > 1) ? args[1] : null;

      try
      {
         bsTier.Connect(null, dbCon);
         // Opens and closes the database once, so a missing file or one that is not a database
         // fails here, before any setup dialog.
         bsTier.TestConnection();
         // A query file that exists is replayed as saved setup parameters. One that is named but
         // missing is written after the dialog instead, so the next run can replay that selection.
         if (queryFile != null && File.Exists(queryFile))
         {
            using (Stream stream = File.OpenRead(queryFile))
            {
               bsTier.Setup(stream);
            }
         }
         else if (!bsTier.Setup())
         {
            Console.WriteLine("Sample selection cancelled.");
            return 0;
         }
         else if (queryFile != null)
         {
            using (Stream stream = File.Create(queryFile))
            {
               ((ISetupParams)bsTier.GetDepSessionObject()).Save(stream);
            }
         }
         Print(bsTier.Acquire(AcquisitionType.eNowData));
         return 0;
      }
      catch (BSTierException e)
      {
         // Walks the InnerException chain so that the provider's own message is printed under the
         // tier's wrapper message.
         for (Exception cause = e; cause != null; cause = cause.InnerException)
         {
            Console.Error.WriteLine(cause.Message);
         }
         // Only BSTierException gives exit code 1; any other exception escapes Main.
         return 1;
      }
   }

   /// <summary>
   /// Writes each table as its name, a tab-separated header and one line per row; string.Join
   /// prints DBNull values as empty fields.
   /// </summary>
   static void Print(DataSet dataSet)
   {
      foreach (DataTable table in dataSet.Tables)
      {
         Console.WriteLine();
         Console.WriteLine(table.TableName);
         string[] names = new string[table.Columns.Count];
         for (int i = 0; i < names.Length; i++)
         {
            names[i] = table.Columns[i].ColumnName;
         }
         Console.WriteLine(string.Join("\t", names));
         foreach (DataRow row in table.Rows)
         {
            Console.WriteLine(string.Join("\t", row.ItemArray));
         }
      }
   }
}
