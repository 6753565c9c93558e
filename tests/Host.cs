/*
 * Sets up each test by building a new SQLite file with a .vge name from the SQL script. It then
 * connects the add-in's tier to that file as the host would, and either feeds the tier a saved
 * query or runs its dialog. Every MakeVge call makes its own file in the temp folder, so one
 * test's changeSql never reaches another. Parallel test runs are switched off for the whole
 * assembly, since RunDialog finds the dialog among all of the process's open forms.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using IxvaLio.Data;
using Mono.Data.Sqlite;
using Sherpa.SherpaBSTier;
using Topos.TPDBConnection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxvaLio.Data.Tests
{
   /// <summary>
   /// Plays the host: a .vge made from stubs/plasmalab.sql, the add-in's tier connected to it.
   /// </summary>
   static class Host
   {
      public static string MakeVge(string changeSql = "")
      {
         string dir = AppDomain.CurrentDomain.BaseDirectory;
         // Climbs from the test binaries' folder until a parent holds the script. At a root folder
         // GetDirectoryName returns null, and Path.Combine then throws.
         while (!File.Exists(Path.Combine(dir, "stubs", "plasmalab.sql")))
         {
            dir = Path.GetDirectoryName(dir);
         }
         string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vge");
         using (SqliteConnection connection = new SqliteConnection("Data Source=" + file))
         {
            connection.Open();
            // changeSql is appended to the script, so a test can delete or alter rows right after
            // they are created.
            string sql = File.ReadAllText(Path.Combine(dir, "stubs", "plasmalab.sql")) + changeSql;
            new SqliteCommand(sql, connection).ExecuteNonQuery();
         }
         return file;
      }

      public static BSTier Connect(string file)
      {
         IAddInMgr addInMgr = new AddInManager();
         BSTier bsTier = addInMgr.GetBSTier(new BSTierInfo("PlasmaLabAccessDB"));
         DBConAccess dbCon = new DBConAccess();
         dbCon.Path = Path.GetDirectoryName(file);
         dbCon.Filename = Path.GetFileName(file);
         bsTier.Connect(null, dbCon);
         return bsTier;
      }

      /// <summary>
      /// A tier set up from a saved query for the given samples.
      /// </summary>
      public static BSTier SetUp(params int[] sampleIDs)
      {
         BSTier bsTier = Connect(MakeVge());
         bsTier.Setup(Query(sampleIDs));
         return bsTier;
      }

      public static Stream Query(params int[] sampleIDs)
      {
         SampleSelectParam param = new SampleSelectParam();
         param.SampleIDs.AddRange(sampleIDs);
         MemoryStream stream = new MemoryStream();
         param.Save(stream);
         // Rewound so that Setup reads the query from its start.
         stream.Position = 0;
         return stream;
      }

      public static SampleSelectParam Params(BSTier bsTier)
      {
         return (SampleSelectParam)bsTier.GetDepSessionObject();
      }

      /// <summary>
      /// Runs the tier's sample-selection dialog, handing it to the user's part once it is shown.
      /// </summary>
      public static bool RunDialog(BSTier bsTier, Action<SampleSelectDBDlg> user)
      {
         // Setup() does not return until the dialog closes, so the user's part runs from a
         // WinForms timer on the same UI thread, polling every 50 ms until the dialog is visible.
         Timer timer = new Timer();
         timer.Interval = 50;
         timer.Tick += delegate
         {
            SampleSelectDBDlg dlg = Application.OpenForms.OfType<SampleSelectDBDlg>().FirstOrDefault();
            if (dlg != null && dlg.Visible)
            {
               // Stopped first, so that a callback that outlasts one tick is not started again.
               timer.Stop();
               try
               {
                  user(dlg);
               }
               finally
               {
                  // If the callback threw or pressed no button that sets DialogResult, closing the
                  // form still lets Setup return, so the test does not hang.
                  if (dlg.DialogResult == DialogResult.None)
                  {
                     dlg.Close();
                  }
               }
            }
         };
         timer.Start();
         return bsTier.Setup();
      }

      /// <summary>
      /// Depth-first search through the child controls; the first match wins, and a null name
      /// matches any control of type T.
      /// </summary>
      public static T Find<T>(Control parent, string name = null) where T : Control
      {
         foreach (Control control in parent.Controls)
         {
            if (control is T && (name == null || control.Name == name))
            {
               return (T)control;
            }
            T found = Find<T>(control, name);
            if (found != null)
            {
               return found;
            }
         }
         return null;
      }
   }
}
