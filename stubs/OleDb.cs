// Stand-in for System.Data.OleDb with Access's Jet provider, which Mono lacks: runs the add-in's
// Access SQL on the SQLite file named by "Data Source=" (a .vge made from stubs/plasmalab.sql)
// through Mono.Data.Sqlite. Compiled into IxvaLio.Data, so these types replace the framework's.
using System.Data.Common;
using System.IO;

using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
   public enum OleDbType { Integer, Double }

   public class OleDbConnection
   {
      private string mFile;
      private SqliteConnection mConnection;

      public OleDbConnection(string connectionString)
      {
         DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
         builder.ConnectionString = connectionString;
         mFile = (string)builder["Data Source"];
         mConnection = new SqliteConnection("Data Source=" + mFile);
      }

      internal SqliteConnection Sqlite
      {
         get {return mConnection;}
      }

      public ConnectionState State
      {
         get {return mConnection.State;}
      }

      /// <summary>
      /// Fails, as Jet does, for a missing file or one that is not a database; creates no file.
      /// </summary>
      public void Open()
      {
         if (!File.Exists(mFile))
         {
            throw new FileNotFoundException("Could not find file '" + mFile + "'.", mFile);
         }
         mConnection.Open();
      }

      public void Close()
      {
         mConnection.Close();
      }
   }

   public class OleDbCommand
   {
      private OleDbConnection mConnection;
      private SqliteCommand mCommand;

      public OleDbCommand(string commandText, OleDbConnection connection)
      {
         mConnection = connection;
         mCommand = new SqliteCommand(commandText, connection.Sqlite);
         Parameters = new OleDbParameterCollection(mCommand);
      }

      internal OleDbConnection Connection
      {
         get {return mConnection;}
      }

      internal SqliteCommand Sqlite
      {
         get {return mCommand;}
      }

      public OleDbParameterCollection Parameters { get; private set; }

      public object ExecuteScalar()
      {
         return mCommand.ExecuteScalar();
      }
   }

   public class OleDbParameterCollection
   {
      private SqliteCommand mCommand;

      internal OleDbParameterCollection(SqliteCommand command)
      {
         mCommand = command;
      }

      /// <summary>
      /// The value set on the returned parameter is bound under its name, as the given type.
      /// </summary>
      public SqliteParameter Add(string name, OleDbType type, int size)
      {
         DbType dbType = (type == OleDbType.Double) ? DbType.Double : DbType.Int32;
         SqliteParameter parameter = new SqliteParameter(name, dbType, size);
         mCommand.Parameters.Add(parameter);
         return parameter;
      }
   }

   public class OleDbDataAdapter
   {
      private OleDbCommand mCommand;

      public OleDbDataAdapter(OleDbCommand selectCommand)
      {
         mCommand = selectCommand;
      }

      public int Fill(DataSet dataSet, string srcTable)
      {
         return Fill(delegate(SqliteDataAdapter adapter) { return adapter.Fill(dataSet, srcTable); });
      }

      public int Fill(DataTable dataTable)
      {
         return Fill(delegate(SqliteDataAdapter adapter) { return adapter.Fill(dataTable); });
      }

      /// <summary>
      /// Opens a closed connection for the fill and closes it again, as a data adapter does.
      /// </summary>
      private int Fill(Func<SqliteDataAdapter, int> fill)
      {
         bool wasClosed = mCommand.Connection.State != ConnectionState.Open;
         if (wasClosed)
         {
            mCommand.Connection.Open();
         }
         try
         {
            return fill(new SqliteDataAdapter(mCommand.Sqlite));
         }
         finally
         {
            if (wasClosed)
            {
               mCommand.Connection.Close();
            }
         }
      }
   }
}
