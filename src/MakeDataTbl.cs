/*
 * Fills a DataTable one record at a time. Columns registered with AddCol become ordered slots.
 * NewRecord starts a detached row, each AddData call fills the next slot in registration order,
 * and NewRecordEnd adds the row to the table. Columns added with AddPrimKeyCol or InsertCol exist
 * in the table but are not slots, so AddData never writes to them. All columns must be set up
 * before records start, and NewRecord must come before AddData.
 */
using System;
using System.Data;
using System.Collections;

using Topos.TPDataTier;
using Topos.DatabaseTypes;


namespace IxvaLio.Data
{
	public class MakeDataTbl
	{
      private DataTable			mDataTbl;
      private ArrayList			mDbFields;
      /// <summary>
      /// Counts the slots filled in the current record; NewRecord resets it to 0.
      /// </summary>
      private int				mDBFieldCnt;
      /// <summary>
      /// The row being built; it stays set after NewRecordEnd until the next NewRecord.
      /// </summary>
      DataRow					mNewRow;

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="dataTbl"></param>
      public MakeDataTbl(DataTable dataTbl)
      {
         mDataTbl = dataTbl;
         mDbFields = new ArrayList();
      }



      /// <summary>
      /// FieldCnt - number of data fields added to the current record
      /// </summary>
      public int FieldCnt
      {
         get	{return mDBFieldCnt;}
      }

      /// <summary>
      /// TotalFieldCnt - number of fields in the list of DataFields
      /// </summary>
      public int TotalFieldCnt
      {
         get	{return mDbFields.Count;}
      }



      /// <summary>
      /// AddPrimKeyCol - adds an Int32 key column, auto-incremented and the primary key on request
      /// </summary>
      /// <param name="field"></param>
      /// <param name="autoInc"></param>
      /// <param name="unique"></param>
      public void AddPrimKeyCol(string field, bool autoInc, bool unique)
      {
         DataColumn column = new DataColumn(field, Type.GetType("System.Int32"));
         if (autoInc)
         {
            column.AutoIncrement = true;
            column.AutoIncrementSeed = 1;
            column.AutoIncrementStep = 1;
         }
         mDataTbl.Columns.Add(column);
         if (unique)
         {
            // Replaces any primary key the table already had. Key values must then be unique, and
            // adding a row with a duplicate key throws.
            mDataTbl.PrimaryKey = new DataColumn[] {column};
         }
      }


      /// <summary>
      /// InsertCol - allows the user to add pre-defined columns like the prime key
      /// </summary>
      /// <param name="colName"></param>
      /// <param name="type"></param>
      public void InsertCol(string colName, string type, bool allowNull)
      {
         // Adding a name that already exists throws, because the column collection rejects
         // duplicates.
         DataColumn column = new DataColumn();
         column.DataType = Type.GetType(type);
         column.AllowDBNull = allowNull;
         if (allowNull)
         {
            column.DefaultValue = null;
         }
         column.ColumnName = colName;
         mDataTbl.Columns.Add(column);
      }


      /// <summary>
      /// AddCol - Add a column using generic types; use the variant functions to add data
      /// </summary>
      /// <param name="colName"></param>
      /// <param name="type"></param>
      public void AddCol(string colName, string type, bool allowNull)
      {
         DataColumn column; 
         int index;

         if (colName == null)
            throw new DataTierException("Can not add a column with a null column name");

         // Contains ignores case, so an existing column named "fe" is reused for "Fe" and keeps
         // its original type.
         if (mDataTbl.Columns.Contains(colName) == false)
         {
            column = new DataColumn();
            column.DataType = Type.GetType(type);
            column.AllowDBNull = allowNull;
            if (allowNull)
            {
               column.DefaultValue = null;
            }
            column.ColumnName = colName;
            mDataTbl.Columns.Add(column);
         }

         // A slot is registered even for an existing column. Registering "Fe" twice gives two
         // slots with the same ordinal, and the second AddData overwrites the first.
         index = mDataTbl.Columns.IndexOf(colName);
         AnalyteDBField dbField = new AnalyteDBField(index, colName);
         mDbFields.Add(dbField);
      }


      /// <summary>
      /// NewRecord
      /// </summary>
      public void NewRecord()
      {
         mDBFieldCnt = 0;
         mNewRow = mDataTbl.NewRow();
      }


      /// <summary>
      /// NewRecordEnd
      /// </summary>
      public void NewRecordEnd()
      {
         // Calling this twice for one NewRecord tries to add the same row again, and the table
         // throws.
         if (mNewRow != null)
         {
            mDataTbl.Rows.Add(mNewRow);
         }
      }

      /// <summary>
      /// AddData overloaded as a string
      /// </summary>
      /// <param name="data"></param>
      public void AddData(string data)
      {
         // Giving fewer values than slots leaves the remaining columns at their defaults. One
         // value too many throws, and the row is left as it was.
         if (mDBFieldCnt < mDbFields.Count)
         {
            AnalyteDBField dbField = (AnalyteDBField)mDbFields[mDBFieldCnt++];
            mNewRow[dbField.GetOrdinal] = data;
         }
         else
         {
            throw new DataTierException("Tried to add a data point past the number of columns supported");
         }

      }


      /// <summary>
      /// AddData overloaded for a double type
      /// </summary>
      /// <param name="data"></param>
      public void AddData(double data)
      {
         if (mDBFieldCnt < mDbFields.Count)
         {
            AnalyteDBField dbField = (AnalyteDBField)mDbFields[mDBFieldCnt++];
            mNewRow[dbField.GetOrdinal] = data;
         }
         else
         {
            throw new DataTierException("Tried to add a data point past the number of columns supported");
         }
      }


      /// <summary>
      /// AddData overloaded for a generic type
      /// </summary>
      /// <param name="data"></param>
      public void AddData(object data)
      {
         // The value must suit the column's type, or the row's indexer throws.
         if (mDBFieldCnt < mDbFields.Count)
         {
            AnalyteDBField dbField = (AnalyteDBField)mDbFields[mDBFieldCnt++];
            mNewRow[dbField.GetOrdinal] = data;
         }
         else
         {
            throw new DataTierException("Tried to add a data point past the number of columns supported");
         }
      }
	}
}
