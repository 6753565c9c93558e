// Stand-in for the host application's Topos framework (Topos.ToposExceptions, Topos.TPDataTier,
// Topos.TPDBConnection, Topos.DatabaseTypes, Topos.Utility): exceptions, the Access data-tier base
// classes over OleDb, the Access connection settings and provider, and the message box helpers.
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

using Sherpa.DataTierInterface;
using Sherpa.SherpaBSTier;
using Topos.ToposExceptions;

namespace Topos.ToposExceptions
{
   public class ToposException : ApplicationException
   {
      public ToposException(string message) : base(message) { }

      public ToposException(string message, Exception inner) : base(message, inner) { }
   }

   public class BSTierException : ToposException
   {
      public BSTierException(string message) : base(message) { }

      /// <summary>
      /// isError false marks a stop the user asked for, such as a cancelled dialog.
      /// </summary>
      public BSTierException(string message, bool isError) : base(message) { }

      public BSTierException(string message, Exception inner) : base(message, inner) { }

      public BSTierException(string title, string message, Exception inner)
         : base(title + ": " + message, inner) { }
   }
}

namespace Topos.TPDataTier
{
   public class DataTierException : ToposException
   {
      public DataTierException(string message) : base(message) { }

      public DataTierException(string message, Exception inner) : base(message, inner) { }
   }

   /// <summary>
   /// Base of the Access data tiers: loads query results into the table TableName; provider
   /// failures become DataTierExceptions and the connection is closed afterwards.
   /// </summary>
   public class MSAccessOLE
   {
      private OleDbConnection mConnection;

      public MSAccessOLE(OleDbConnection connection)
      {
         mConnection = connection;
      }

      public OleDbConnection Connection
      {
         get {return mConnection;}
      }

      public string TableName { get; set; }

      public string PrimaryKey { get; set; }

      public bool RestrictConnectionErrorMsg { get; set; }

      public void OpenConnection()
      {
         try
         {
            mConnection.Open();
         }
         catch (SystemException e)
         {
            throw new DataTierException("Failed opening the database: " + e.Message, e);
         }
      }

      public void LoadDataSet(DataSet dataSet, OleDbCommand command)
      {
         Load(delegate { new OleDbDataAdapter(command).Fill(dataSet, TableName); });
      }

      public void LoadDataTable(DataTable table, OleDbCommand command)
      {
         Load(delegate { new OleDbDataAdapter(command).Fill(table); });
      }

      private void Load(Action fill)
      {
         try
         {
            fill();
         }
         catch (SystemException e)
         {
            throw new DataTierException("Failed loading " + TableName + ": " + e.Message, e);
         }
         finally
         {
            mConnection.Close();
         }
      }
   }

   public class GenPurposeAccess : MSAccessOLE, IGenPurpose
   {
      public GenPurposeAccess(OleDbConnection connection) : base(connection) { }

      public void TestConnection()
      {
         try
         {
            OpenConnection();
         }
         finally
         {
            Connection.Close();
         }
      }
   }
}

namespace Topos.TPDBConnection
{
   public class DBConnection { }

   /// <summary>
   /// Where the Access file is; the user's path and file name apply where overridden.
   /// </summary>
   public class DBConAccess : DBConnection
   {
      public string Path { get; set; }
      public string Filename { get; set; }
      public bool IsPathUserOverride { get; set; }
      public bool IsFilenameUserOverride { get; set; }
      public string PathUser { get; set; }
      public string FilenameUser { get; set; }
   }

   public class ProviderAccess : Provider
   {
      private OleDbConnection mConnection;

      public OleDbConnection Connection
      {
         get {return mConnection;}
      }

      public bool IsCriticalEncryption
      {
         get {return false;}
      }

      public override void Connect(DBConnection dbCon)
      {
         DBConAccess dbConAccess = (DBConAccess)dbCon;
         string path = dbConAccess.IsPathUserOverride ? dbConAccess.PathUser : dbConAccess.Path;
         string filename = dbConAccess.IsFilenameUserOverride ? dbConAccess.FilenameUser : dbConAccess.Filename;
         mConnection = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source="
            + System.IO.Path.Combine(path, filename));
      }
   }
}

namespace Topos.DatabaseTypes
{
   public enum ProviderType { PlasmaLabAccess }
}

namespace Topos.Utility
{
   public class Utils
   {
      public const string DateTimeFormatString = "yyyy-MM-dd HH:mm:ss";
   }

   public class ExceptionMessageBox
   {
      public static void Show(string title, ToposException exception)
      {
         MessageBox.Show(exception.Message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

      public static void Show(string title, string message, Exception exception)
      {
         MessageBox.Show(message + "\n\n" + exception.Message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
   }
}

namespace Topos.Utilities { }

namespace Topos.ToposApplication { }

namespace Topos.ToposDBConnection { }
