/*
 * Reads PlasmaLab Access data and turns it into related Samples, Analytes and Repeats tables.
 * GetData asks the provider for sample rows, then for wide temporary element and repeat tables
 * with one column per analyte. It links these to Samples by SampleNumber and resolves which
 * columns are analytes, dropping excluded ones. It then turns each wide row into one Analytes or
 * Repeats row per analyte, and removes the temporary tables. The methods share state through the
 * table, ordinal and field-list members. EstablishProvider and one of the EstablishSetupParams
 * overloads must run before GetData or GetBrowserData, since both use mProviderDB and
 * mISetupParams.
 */
using System;
using System.Collections;
using System.IO;
using System.Data;
using System.Globalization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Sherpa.DataTierInterface;
using Sherpa.BSTierInterface;

using Sherpa.SherpaBSTier;

using Topos.ToposExceptions;
using Topos.TPDataTier;
using Topos.DatabaseTypes;
using Topos.TPDBConnection;



namespace IxvaLio.Data
{
   public class BSTPlasmaLabDB : BSTier
   {
      /// <summary>
      /// Set by EstablishProvider; every data-access object below is taken from it.
      /// </summary>
      ProviderLabAccess		mProviderDB;
      IGetData				mIGetSample;
      IGetData				mIGetElem;
      IGetData				mIGetRpt;
      ISetupParams			mISetupParams;

      /// <summary>
      /// Analyte columns found in ElementsTmp, after excluded names are filtered out; each entry
      /// pairs a column ordinal with its analyte name, mass, element code and integral mass.
      /// </summary>
      private ArrayList		mDbFldList;

      /// <summary>
      /// The *Tmp tables are the wide per-sample tables read from the provider; mElemTbl and
      /// mRptTbl are the per-analyte tables built from them.
      /// </summary>
      DataTable		mSplTbl;
      DataTable		mElemTbl;
      DataTable		mRptTbl;
      DataTable		mElemTblTmp;
      DataTable		mRptTblTmp;
      
      /// <summary>
      /// Index of the first sample row added by the current GetData call; rows before it were
      /// pivoted by an earlier call and are skipped.
      /// </summary>
      int				mStartSplRow;
      /// <summary>
      /// Column ordinals in the Analytes table, set at the start of BuildElemRptTables and used by
      /// AddElement; -1 until then.
      /// </summary>
      int				mEleIDOrd=-1;
      int				mEleNameOrd=-1;
      int				mEleMassOrd=-1;
      int				mEleConcOrd=-1;
      int				mEleStdDevOrd=-1;
      int				mEleRSDOrd=-1;
      int				mEleSmplIDOrd=-1;
      int				mEleSmplNumOrd=-1;
      int				mEleAnalyteOrd=-1;
      int				mEleIntgMassOrd=-1;


      public BSTPlasmaLabDB()
      {
         // These inherited flags declare that this tier supports re-querying and appending to an
         // existing data set.
         mRequeryEnable = true;
         mAppendEnable = true;
      }


      protected override Provider ProviderRef
      {
         get {return mProviderDB;}
      }



      /// <summary>
      /// Skips leading non-letters and returns the rest, for example "55Mn" gives "Mn" and "Mn55"
      /// stays "Mn55"; a name with no letter gives an empty string.
      /// </summary>
      private string GetAnalytePart(string analyteName)
      {
         int				i=0;

         for (i=0; i<analyteName.Length; i++)
         {
            if (Char.IsLetter(analyteName[i])) break;
         }
         return analyteName.Substring(i, analyteName.Length-i);
      }



      #region Private Methods to Create Data Tables

      private DataTable CreateSampleTable(DataSet ds)
      {
         // Throws if the data set already has a Samples table; GetData only calls this when there
         // is none.
         DataTable splTbl = ds.Tables.Add("Samples");

         // SmplID counts up from 1 inside this table and is the key the Analytes rows point back
         // to.
         DataColumn splColumn = new DataColumn("SmplID", Type.GetType("System.Int32"));
         splColumn.AutoIncrement = true;
         splColumn.AutoIncrementStep = 1;
         splColumn.AutoIncrementSeed = 1;
         splTbl.Columns.Add(splColumn);

         splColumn = new DataColumn("SampleName", Type.GetType("System.String"));
         splTbl.Columns.Add(splColumn);

         splColumn = new DataColumn("TimeStamp", Type.GetType("System.DateTime"));
         splTbl.Columns.Add(splColumn);

         splColumn = new DataColumn("Dilution", Type.GetType("System.Double"));
         splTbl.Columns.Add(splColumn);

         splColumn = new DataColumn("SampleType", Type.GetType("System.String"));
         splTbl.Columns.Add(splColumn);

         return splTbl;
      }


      private DataTable CreateElemTable(DataSet ds)
      {
         DataColumn eleColumn;

         // An existing Analytes table is reused, so when data is appended its AnalyteID numbering
         // continues from the rows already there.
         DataTable elemTbl = ds.Tables["Analytes"];

         if (elemTbl == null)
         {
            elemTbl = ds.Tables.Add("Analytes");

            eleColumn = new DataColumn("AnalyteID", Type.GetType("System.Int32"));
            eleColumn.AutoIncrement = true;
            eleColumn.AutoIncrementStep = 1;
            eleColumn.AutoIncrementSeed = 1;
            elemTbl.Columns.Add(eleColumn);

            eleColumn = new DataColumn("AnalyteName", Type.GetType("System.String"));
            elemTbl.Columns.Add(eleColumn);

            eleColumn = new DataColumn("Analyte", Type.GetType("System.String"));
            elemTbl.Columns.Add(eleColumn);

            eleColumn = new DataColumn("IntegralMass", Type.GetType("System.Int32"));
            elemTbl.Columns.Add(eleColumn);

            eleColumn = new DataColumn("Mass", Type.GetType("System.Double"));
            elemTbl.Columns.Add(eleColumn);

            eleColumn = new DataColumn("Conc", Type.GetType("System.Double"));
            elemTbl.Columns.Add(eleColumn);

            eleColumn = new DataColumn("StdDev", Type.GetType("System.Double"));
            elemTbl.Columns.Add(eleColumn);

            eleColumn = new DataColumn("RSD", Type.GetType("System.Double"));
            elemTbl.Columns.Add(eleColumn);

            eleColumn = new DataColumn("SmplNum", Type.GetType("System.Int32"));
            elemTbl.Columns.Add(eleColumn);

            eleColumn = new DataColumn("SmplID", Type.GetType("System.Int32"));
            elemTbl.Columns.Add(eleColumn);
         }

         return elemTbl;
      }


      private DataTable CreateRepeatTable(DataSet ds)
      {
         DataColumn rptColumn;

         // Reused when it already exists, for the same reason as the Analytes table.
         DataTable rptTbl = ds.Tables["Repeats"];

         if (rptTbl == null)
         {
            rptTbl = ds.Tables.Add("Repeats");

            rptColumn = new DataColumn("RepID", Type.GetType("System.Int32"));
            rptColumn.AutoIncrement = true;
            rptColumn.AutoIncrementStep = 1;
            rptColumn.AutoIncrementSeed = 1;
            rptTbl.Columns.Add(rptColumn);

            rptColumn = new DataColumn("RunNumber", Type.GetType("System.Int32"));
            rptTbl.Columns.Add(rptColumn);

            rptColumn = new DataColumn("AnalyteName", Type.GetType("System.String"));
            rptTbl.Columns.Add(rptColumn);

            rptColumn = new DataColumn("Analyte", Type.GetType("System.String"));
            rptTbl.Columns.Add(rptColumn);

            rptColumn = new DataColumn("IntegralMass", Type.GetType("System.Int32"));
            rptTbl.Columns.Add(rptColumn);

            rptColumn = new DataColumn("Mass", Type.GetType("System.Double"));
            rptTbl.Columns.Add(rptColumn);

            rptColumn = new DataColumn("Conc", Type.GetType("System.Double"));
            rptTbl.Columns.Add(rptColumn);

            rptColumn = new DataColumn("SmplNum", Type.GetType("System.Int32"));
            rptTbl.Columns.Add(rptColumn);

            rptColumn = new DataColumn("SmplID", Type.GetType("System.Int32"));
            rptTbl.Columns.Add(rptColumn);

            rptColumn = new DataColumn("AnalyteID", Type.GetType("System.Int32"));
            rptTbl.Columns.Add(rptColumn);
         }
         return rptTbl;
      }

      #endregion Private Methods to Create Data Tables


      #region Private Methods for Building Sample, Element and Repeat Tables

      /// <summary>
      /// Reads the first row of the table, so it needs at least one row. Every column after
      /// "TimeStamp" is taken as an analyte column. An underscore in its name gives the mass
      /// string, so "55_935" becomes "55.935", mass 55.935, integral mass 56. The row value and the
      /// mass string are passed to GetElemName, and columns whose name comes back null are skipped.
      /// Without a TimeStamp column the list is empty.
      /// </summary>
      private ArrayList ResolveElemName(DataTable elemTbl)
      {
         int				i=0;

         ArrayList dbFields = new ArrayList();
         DataRow row = elemTbl.Rows[0];
         AnalyteDBField dbElement;

         int index;
         string name, elemCode, analyteName, eleMass;
         int intMass;
         double mass;

         // The connection must already be open; the provider returns null otherwise.
         AccessGetElemInfo elemInfo = mProviderDB.GetElemInfo();

         for (i=0; i<elemTbl.Columns.Count; i++)
         {
            if (elemTbl.Columns[i].ColumnName == "TimeStamp")
            {
               ++i;
               while(i<elemTbl.Columns.Count)
               {
                  index = elemTbl.Columns[i].Ordinal;
                  name = elemTbl.Columns[i].ColumnName;
                  // Parsed with the invariant culture, so the dot works whatever the current
                  // culture uses for decimals.
                  eleMass = name.Replace("_", ".");
                  analyteName = elemInfo.GetElemName(Convert.ToInt32(row[i]), eleMass);
                  if (analyteName != null)
                  {
                     elemCode = GetAnalytePart(analyteName);
                     mass = Convert.ToDouble(eleMass, CultureInfo.InvariantCulture);
                     // Math.Round rounds to even, so a mass of 10.5 gives 10, not 11.
                     intMass = (int)Math.Round(mass);
                     dbElement = new AnalyteDBField(index, analyteName, eleMass, elemCode, (intMass).ToString());
                     dbFields.Add(dbElement);
                  }
                  i++;
               }
               // The inner loop has consumed every remaining column, so the outer loop ends here.
               break;
            }
         }
         return dbFields;
      }

     

      /// <summary>
      /// Matches by analyte name. It walks backwards so RemoveAt never shifts an entry that has not
      /// been checked yet.
      /// </summary>
      private void FilterElements(ArrayList excludeElemList)
      {
         if (excludeElemList.Count > 0)
         {
            AnalyteDBField dbField;
            for (int i=mDbFldList.Count-1; i>=0; i--)
            {
               dbField = (AnalyteDBField)mDbFldList[i];
               if (excludeElemList.Contains(dbField.GetAnalyteName))
               {
                  mDbFldList.RemoveAt(i);
               }
            }
         }
      }



      /// <summary>
      /// For each new sample row, and for each analyte field, it walks that sample's ElementsTmp
      /// child rows in order. A row with Style 2 adds a new Analytes row holding the concentration
      /// read from the analyte's column. Rows with Style 3 and 4 then fill RSD and StdDev on the
      /// Analytes row added most recently. Every RepeatsTmp child row of the sample then gives one
      /// Repeats row for that analyte. All tables and the "ElemTmpRel" relation must already exist,
      /// as GetData arranges.
      /// </summary>
      private void BuildElemRptTables(DataSet ds)
      {
         DataRelation elemRel = null;
         DataRelation rptRel = null;
         DataRow splRow;
         DataRow[] elemRows = null;
         DataRow[] rptRows = null;


         int runIdx = -1;
         int splId = -1;
         int splNum = -1;
         int anlyId = -1; 
         int recType=-1;
         int splNumIdx = -1;
         int splIdx = -1;
         int anlyNameIdx = -1;
         int massIdx = -1;
         int concIdx = -1;
         int runNumIdx = -1;
         int splNumRptIdx = -1;
         int splIdRptIdx = -1;
         int anlyIdRptIdx = -1;
         int anlyRptIdx = -1;
         int intMassRptIdx = -1;
         int recTypeIdx = -1;
		    bool bReps = false;

         // Repeats are built only when both the temporary and the final repeats tables exist.
         if (mRptTbl != null && mRptTblTmp != null)
         {
            bReps = true;
         }

         if (mSplTbl != null && mElemTblTmp != null && mElemTbl != null && mDbFldList != null) 
         {
            splIdx = mSplTbl.Columns.IndexOf("SmplID");
			
            mEleIDOrd = mElemTbl.Columns.IndexOf("AnalyteID");
            mEleNameOrd = mElemTbl.Columns.IndexOf("AnalyteName");
            mEleMassOrd = mElemTbl.Columns.IndexOf("Mass");
            mEleConcOrd = mElemTbl.Columns.IndexOf("Conc");
            mEleStdDevOrd = mElemTbl.Columns.IndexOf("StdDev");
            mEleRSDOrd = mElemTbl.Columns.IndexOf("RSD");
            mEleSmplNumOrd = mElemTbl.Columns.IndexOf("SmplNum");
            mEleSmplIDOrd = mElemTbl.Columns.IndexOf("SmplID");
            mEleAnalyteOrd = mElemTbl.Columns.IndexOf("Analyte");
            mEleIntgMassOrd = mElemTbl.Columns.IndexOf("IntegralMass");

            splNumIdx = mElemTblTmp.Columns.IndexOf("SampleNumber");
            recTypeIdx = mElemTblTmp.Columns.IndexOf("Style");
            
            // Get data relations
            elemRel = ds.Relations["ElemTmpRel"];
           
            if (bReps)
            {
               anlyNameIdx = mRptTbl.Columns.IndexOf("AnalyteName");
               massIdx = mRptTbl.Columns.IndexOf("Mass");
               concIdx = mRptTbl.Columns.IndexOf("Conc");
               runNumIdx = mRptTbl.Columns.IndexOf("RunNumber");
               splNumRptIdx = mRptTbl.Columns.IndexOf("SmplNum");
               splIdRptIdx = mRptTbl.Columns.IndexOf("SmplID");
               anlyIdRptIdx = mRptTbl.Columns.IndexOf("AnalyteID");
               anlyRptIdx = mRptTbl.Columns.IndexOf("Analyte");
               intMassRptIdx = mRptTbl.Columns.IndexOf("IntegralMass");

               runIdx = mRptTblTmp.Columns.IndexOf("Run");

               rptRel = ds.Relations["RepTmpRel"];
            }
            
            // Build element and repeat tables from sample table
            for (int k=mStartSplRow; k<mSplTbl.Rows.Count; k++)
            {   
               splRow = mSplTbl.Rows[k];
               splId = (int)splRow[splIdx];
               elemRows = splRow.GetChildRows(elemRel);
               if (bReps)
               {
                  rptRows = splRow.GetChildRows(rptRel);
               }              

               DataRow eleRow, rptRow;
               AnalyteDBField dbElement;
               for (int i=0; i<mDbFldList.Count; i++)
               {
                  dbElement = (AnalyteDBField)mDbFldList[i];
                  // Reset for each analyte, so a Style 3 or 4 row seen before any Style 2 row for
                  // that analyte is ignored.
                  eleRow = null;
                  foreach(DataRow elemRowIn in elemRows)
                  {
                     // These direct casts need non-null Int32 values; a DBNull cell throws
                     // InvalidCastException.
                     splNum = (int)elemRowIn[splNumIdx];
                     recType = (int)elemRowIn[recTypeIdx];
                  
                     if (recType == 2)
                     {
                        eleRow = AddElement(splId, splNum, dbElement);
                        if (eleRow != null)
                        {
                           // GetOrdinal is this analyte's column in the temporary table, so the
                           // same wide row yields a separate value for each analyte.
                           eleRow[mEleConcOrd] = (double)elemRowIn[dbElement.GetOrdinal];
                           // The auto-increment ID is kept so that repeat rows can point to their
                           // analyte row.
                           anlyId = (int)eleRow[mEleIDOrd];
                        }
                     }
                     else if (recType==3 && eleRow != null)
                     {
                        eleRow[mEleRSDOrd] = (double)elemRowIn[dbElement.GetOrdinal];
                     }
                     else if (recType==4 && eleRow != null)
                     {
                        eleRow[mEleStdDevOrd] = (double)elemRowIn[dbElement.GetOrdinal];
                     }                      
                  }

                  // Add Repeats
                  if (bReps)
                  {
                     // Repeats are added only for analytes that got an Analytes row for this
                     // sample.
                     if (eleRow != null)
                     {
                        foreach(DataRow rptRowIn in rptRows)
                        {
                           rptRow = mRptTbl.NewRow();
                           rptRow[anlyNameIdx]= dbElement.GetAnalyteName;
                           rptRow[massIdx] = Convert.ToDouble(dbElement.Mass, CultureInfo.InvariantCulture);
                           rptRow[anlyRptIdx]= dbElement.Analyte;
                           rptRow[intMassRptIdx]= dbElement.IntegralMass;
                           rptRow[concIdx] = (double)rptRowIn[dbElement.GetOrdinal];
                           rptRow[runNumIdx] = (int)rptRowIn[runIdx];
                           // The sample number and AnalyteID are those of the last element row
                           // handled for this analyte.
                           rptRow[splNumRptIdx] = splNum;
                           rptRow[splIdRptIdx] = splId;
                           rptRow[anlyIdRptIdx] = anlyId;

                           mRptTbl.Rows.Add(rptRow);
                        }
                     }
                  }
               }
            }
         }
      }




      /// <summary>
      /// Replaces the contents of the parameter object's existing list rather than assigning a new
      /// list, so anyone holding that list sees the new names.
      /// </summary>
      private void BuildElementList(ArrayList dbFields, SampleSelectParam splSelectParams)
      {
         ArrayList eleNames = splSelectParams.ElementList;
         eleNames.Clear();
         foreach(AnalyteDBField dbele in dbFields)
         {
            eleNames.Add(dbele.GetAnalyteName);
         }
      }


      private DataRow AddElement(int splId, int smplNumber, AnalyteDBField dbElement)
      {
         // mEle*Ord must already be set by BuildElemRptTables; before that they are -1 and
         // indexing the row would throw.
         DataRow eleRow = mElemTbl.NewRow();

         eleRow[mEleNameOrd] = dbElement.GetAnalyteName;
         eleRow[mEleMassOrd] = Convert.ToDouble(dbElement.Mass, CultureInfo.InvariantCulture);
         eleRow[mEleAnalyteOrd] = dbElement.Analyte;
         eleRow[mEleIntgMassOrd] = dbElement.IntegralMass;

         eleRow[mEleSmplIDOrd] = splId;
         eleRow[mEleSmplNumOrd] = smplNumber;

         // The row is added before Conc, RSD and StdDev are known; the caller fills them in
         // afterwards through the returned row.
         mElemTbl.Rows.Add(eleRow);

         return eleRow;
      }


      /// <summary>
      /// Turns the provider's numeric LS_SampleType into the SampleType column through
      /// AddInUtils.ConvertSampleType. Null or DBNull values leave SampleType unset. It goes over
      /// every row, including rows from earlier fetches.
      /// </summary>
      private void ResolveSampleTypes(DataTable splTbl)
      {
         int lsSampleTypIdx = splTbl.Columns.IndexOf("LS_SampleType");
         int sampleTypIdx = splTbl.Columns.IndexOf("SampleType");

         object smplType;
         int smplTypeVal;
         foreach(DataRow row in splTbl.Rows)
         {
            smplType = row[lsSampleTypIdx];
            if (smplType != null && smplType != DBNull.Value)
            {
               smplTypeVal= Convert.ToInt32(smplType);
               row[sampleTypIdx] = AddInUtils.ConvertSampleType(smplTypeVal);
            }
         }
      }

      /// <summary>
      /// Binds the types of a saved query, SampleSelectParam and its ArrayList, and refuses any other.
      /// </summary>
      private class SetupParamBinder : SerializationBinder
      {
         /// <summary>
         /// Only the type name is compared, not the assembly name. Any type besides the two listed
         /// throws SerializationException, which ends deserialization.
         /// </summary>
         public override Type BindToType(string assemblyName, string typeName)
         {
            if (typeName == typeof(SampleSelectParam).FullName)
            {
               return typeof(SampleSelectParam);
            }
            if (typeName == typeof(ArrayList).FullName)
            {
               return typeof(ArrayList);
            }
            throw new SerializationException("Unexpected type in Query Parameters: " + typeName);
         }
      }

      #endregion // Private Methods


      protected override void EstablishDataTiers()
      {
      }


      protected override void EstablishDepSessionObjects()
      {
      }


      public override bool EstablishUserOverride(IUserConOverride iUserConOverride, DBConnection dbCon)
      {
         // Always true: when the dialog is cancelled the method throws instead of returning false.
         bool filenameSupplied = true;
         DBConAccess dbConAccess = (DBConAccess)dbCon;
         // The dialog opens only when the connection marks its file name or path as
         // user-overridable; otherwise the stored values are used unchanged.
         if (dbConAccess.IsFilenameUserOverride || dbConAccess.IsPathUserOverride)
         {
            // Establish a valid filename and path
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "PlasmaLab Data Files (*.vge) | *.vge";
            fileDialog.FileName = dbConAccess.Filename;

            // Falls back to the root of drive C when the stored path does not exist.
            if (System.IO.Directory.Exists(dbConAccess.Path) == true)
            {
               fileDialog.InitialDirectory = dbConAccess.Path;
            }
            else
            {
               fileDialog.InitialDirectory = "C:\\";
            }
            fileDialog.Title = "Select a PlasmaLab Data File";
            if( fileDialog.ShowDialog() == DialogResult.OK)
            {
               string filename = fileDialog.FileName;
               if (filename != null)
               {
                  dbConAccess.IsFilenameUserOverride = true;
                  dbConAccess.IsPathUserOverride = true;

                  // The chosen file is split into a file name and a directory, and both
                  // user-override flags are set.
                  dbConAccess.FilenameUser = System.IO.Path.GetFileName(filename);
                  dbConAccess.PathUser = System.IO.Path.GetDirectoryName(filename);
                  // Processes pending window messages before the connection work that follows.
                  Application.DoEvents();
               }
            }
            else
            {
               throw new BSTierException("Establishment of the database connection parameters was cancelled", false);
            }
         }
         return filenameSupplied;
      }


      protected override IBSTierSetup InvokeBSTierSetup()
      {
         // The dialog edits the current parameter object directly, so an EstablishSetupParams
         // overload must have run first.
         SampleSelectDBDlg setupDlg = new SampleSelectDBDlg(this, mISetupParams);
         // Manual selection keys on SampleNumber, the same column used to link the temporary
         // tables.
         setupDlg.ManualSelectKey = "SampleNumber";
         return setupDlg;
      }


      protected override ISetupParams EstablishSetupParams()
      {
         // Replaces any earlier parameters with a fresh object whose element lists are empty.
         mISetupParams = new SampleSelectParam();

         return mISetupParams;
      }



      /// <summary>
      /// Loads parameters saved by SampleSelectParam.Save. The binder admits only SampleSelectParam
      /// and ArrayList. Every read failure is re-raised as BSTierException with the cause attached.
      /// On failure mISetupParams keeps its earlier value.
      /// </summary>
      protected override ISetupParams EstablishSetupParams(Stream stream)
      {
         SampleSelectParam setupParam = null;
         
         try
         {
            // use binary format serializer to deserialize param list from stream; it may bring
            // back only the types a saved query holds
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new SetupParamBinder();
            setupParam = ((SampleSelectParam)formatter.Deserialize(stream));

            if (setupParam != null)
            {
               mISetupParams = setupParam;
            }
            else
            {
               throw new BSTierException("Failed reading Query Parameters");
            }
         }
         catch (SerializationException se)
         {
            throw new BSTierException("Failed reading Query Parameters", se);
         }
         catch (System.Reflection.TargetInvocationException te)
         {
            throw new BSTierException("Failed reading Query Parameters", te);
         }
         catch (SystemException se)
         {
            throw new BSTierException("Failed reading Query Parameters", se);
         }

         return mISetupParams;
      }



      protected override DataSet GetData()
      {
         // Reset on each call so that a temporary table from an earlier call is never reused.
         mStartSplRow = 0;
         mElemTblTmp = null;
         mRptTblTmp = null;

         DataSet ds;
         // mAcquisitionType and mDataSet come from the base class. A fresh data set starts a new
         // result. eFetch and eNewSample append to the existing one, and fail when there is none.
         if (mAcquisitionType == AcquisitionType.eNowData || mAcquisitionType == AcquisitionType.eFetchWithAppend)
         {
            ds = new DataSet();
         }
         else if (mAcquisitionType == AcquisitionType.eFetch || mAcquisitionType == AcquisitionType.eNewSample)
         {
            if (mDataSet != null)
               ds = mDataSet;
            else
               throw new BSTierException("Invalid or unsupported Data acquisition request for current Session");
         }
         else
         {
            throw new BSTierException("Invalid or unsupported Data acquisition request for current Session");
         }

         try
         {
            //Try to get Sample Table
            mSplTbl = ds.Tables["Samples"];

            if (mSplTbl == null)
            {
               mSplTbl = CreateSampleTable(ds);   
            }
            else
            {
               // Example: an existing Samples table with 5 rows gives mStartSplRow 5; if the
               // provider then adds 3 rows, rows 5 to 7 are processed.
               mStartSplRow = mSplTbl.Rows.Count;
            }
            mIGetSample = mProviderDB.GetSample();
            mIGetSample.GetSessionData(ds, mISetupParams);

            mSplTbl = ds.Tables["Samples"];
            // When no new samples arrived, no element or repeat data is fetched and the data set
            // is returned as it is.
            if (mSplTbl != null && mSplTbl.Rows.Count > mStartSplRow)
            {
               ResolveSampleTypes(mSplTbl);

               mIGetElem = mProviderDB.GetElements();
               mIGetElem.GetSessionData(ds, mISetupParams);

               mElemTblTmp = ds.Tables["ElementsTmp"];
               if (mElemTblTmp != null && mElemTblTmp.Rows.Count > 0)
               {
                  AddRelation(ds, "Samples", "SampleNumber", "ElementsTmp", "SampleNumber",
                     "ElemTmpRel", false);

                  mIGetRpt = mProviderDB.GetRepeats();
                  mIGetRpt.GetSessionData(ds, mISetupParams);

                  mRptTblTmp = ds.Tables["RepeatsTmp"];
                  if (mRptTblTmp != null && mRptTblTmp.Rows.Count > 0)
                  {
                     AddRelation(ds, "Samples", "SampleNumber", "RepeatsTmp", "SampleNumber",
                        "RepTmpRel", false);
                  }

                  // Cleared so BuildElemRptTables skips repeats when this fetch created no repeats
                  // table.
                  mElemTbl = null;
                  mRptTbl = null;
                  mDbFldList = ResolveElemName(mElemTblTmp);
                  // Fails if mISetupParams is not a SampleSelectParam.
                  FilterElements(((SampleSelectParam)mISetupParams).DelElementList);

                  // When every analyte column was excluded or unresolved, no Analytes or Repeats
                  // rows are built.
                  if (mDbFldList != null && mDbFldList.Count > 0)
                  {
                     mElemTbl = CreateElemTable(ds);

                     if (mRptTblTmp != null && mRptTblTmp.Rows.Count > 0)
                     {
                        mRptTbl = CreateRepeatTable(ds);
                     }
               
                     // Build element and repeat tables from sample table
                     BuildElemRptTables(ds);
               
                     // add relationships for the element and repeats tables
                     if (mElemTbl != null && mElemTbl.Rows.Count > 0)
                     {
                        AddRelation(ds, "Samples", "SmplID", "Analytes", "SmplID",
                           "Analytes", false);
                     }

                     if (mRptTbl != null && mRptTbl.Rows.Count > 0)
                     {
                        AddRelation(ds, "Analytes", "AnalyteID", "Repeats", "AnalyteID",
                           "Repeats", false);
                     }
                  }
               }

               // Remove the Temp elements and repeats tables and relations, no longer needed
               if (mElemTblTmp != null)
               {
                  // The relation is removed first because a DataSet will not remove a table that a
                  // relation still uses.
                  if (ds.Relations.Contains("ElemTmpRel"))
                  {
                     ds.Relations.Remove("ElemTmpRel");
                  }
                  ds.Tables.Remove(mElemTblTmp);
               }

               if (mRptTblTmp != null)
               {
                  if (ds.Relations.Contains("RepTmpRel"))
                  {
                     ds.Relations.Remove("RepTmpRel");
                  }
                  ds.Tables.Remove(mRptTblTmp);
               }
               // Marks every row as unchanged, so the rows built here do not appear as pending
               // additions.
               ds.AcceptChanges();
            }
         }
         catch (DataTierException dte)
         {
            // Only DataTierException is wrapped; other exceptions pass through unchanged.
            throw new BSTierException("Failed getting Session Data", dte);
         }
         
         return (ds);
      }



      /// <summary>
      /// Fills a new data set with browser sample data, and fills the parameter object's
      /// ElementList with the analyte names found in the element data. The list is emptied when
      /// there is no element data.
      /// </summary>
      public override DataSet GetBrowserData()
      {
         DataSet ds = new DataSet();

         mIGetSample = mProviderDB.GetSample();
         mIGetSample.GetBrowserData(ds, mISetupParams);

         DataTable table = new DataTable();
         AccessGetElemInfo elemInfo = mProviderDB.GetElemInfo();
         elemInfo.GetElementData(table);
         // The check matters because ResolveElemName reads the first row.
         if (table.Rows.Count > 0)
         {
            ArrayList dbFields = ResolveElemName(table);
            BuildElementList(dbFields, (SampleSelectParam)mISetupParams);
         }
         else
         {
            ((SampleSelectParam)mISetupParams).ElementList.Clear();
         }

         return ds;
      }


      public override void EstablishProvider(DBConnection dbCon)
      {
         // Creates a new provider on each call and replaces the previous one; every later data
         // call goes through it.
         mProviderDB = new ProviderLabAccess();
         if (mProviderDB == null)
         {
            throw new BSTierException("Failed to get a valid file provider"); 
         }
      }


      public override ProviderType[] GetProviderList()
      {
         ProviderType[] provTypes = new ProviderType[1];
         provTypes[0] = ProviderType.PlasmaLabAccess;
         return provTypes;
      }


      public override void TestConnection()
      {
         IGenPurpose iGenPurpose = mProviderDB.GetGenPurpose();
         try
         {
            iGenPurpose.TestConnection();
         }
         catch (DataTierException dte)
         {
            // Only the message is carried over; the original exception is not attached.
            throw new BSTierException(dte.Message);
         }
      }


      public override object GetDepSessionObject()
      {
         // Returns the live parameter object, so the caller shares the instance this tier uses.
         return mISetupParams;
      }
   }
}
