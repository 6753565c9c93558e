using System;
using System.Data;
using System.Data.OleDb;
using System.Text;

using Sherpa.BSTierInterface;
using Sherpa.DataTierInterface;

using Topos.ToposApplication;
using Topos.TPDataTier;
using Topos.ToposDBConnection;
using Topos.ToposExceptions;

namespace IxvaLio.Data {
	//access dataBase table t_NRDilutionCorrectedConcentrationPerAnalyte
	public class AccessSample: MSAccessOLE, IGetData { //inherit from MSAccessOLE and intereface
		public AccessSample(OleDbConnection connection) : base (connection) {
			TableName = "Samples";
			PrimaryKey= "SampleNumber";
		}
		//implement IGetData method(Select, Update, Create, Delete)
		// Description: get the sessions (analytes) asked for in the param-object and
		// combine them into detail rows; take the brimerel-format into account
		public void GetSessionData (DataSet dataSet, ISetupParams brParam ) {

			SampleSelectParam sampParam = (SampleSelectParam)brParam;
			//dataset from database, depends on eleParam and sampParam
			//first going to sample param and then to element (sample list outer critereon of filtering)
			sampParam.ManualWhereList = null;
			if (sampParam.SampleIDs.Count > 0) {
				// SampleIDs must be numeric, since the list is inserted unquoted into the IN
				// clause.
				sampParam.ManualWhereList = AddInUtils.BuildWhereList(sampParam.SampleIDs);
				StringBuilder strB = new StringBuilder("SELECT  SList.SL_SampleLabel AS [SampleName], `TimeStamp`, LogSpl.LS_Dilution AS [Dilution], LogSpl.LS_SampleType, `CalcOrder`, `Style`, `Run`, `SampleNumber` ");
				strB.Append(" FROM ((t_NRDilutionCorrectedConcentrationPerAnalyte S");
				strB.Append(" INNER JOIN t_SampleList SList ON S.SampleNumber = SList.SL_SampleNumber) ");
				strB.Append(" INNER JOIN t_LogicalSamples LogSpl ON S.SampleNumber = LogSpl.LS_SampleId) ");
				strB.Append(" WHERE S.SampleNumber IN " + sampParam.ManualWhereList);
				// Style 2 rows are averaged concentrations; AccessRepeat reads the Style 1 repeats
				// for the same samples.
				strB.Append(" AND S.Style = 2 "); //conc.
				// CalcOrder keeps the samples in measurement order.
				strB.Append(" ORDER BY S.CalcOrder");
			
				OleDbCommand cmd = new OleDbCommand(strB.ToString(), Connection);
				try {
					LoadDataSet(dataSet, cmd);
				} catch (DataTierException dtie) {
					throw new DataTierException("Failed Loading Sample Data", dtie);
				}
			}
		}
		// Description: gets sample info from t_SampleList and Botler SampleList table
		// We don't filter here, since we can't apply a where clause to the Access Lists table.
		public void GetBrowserData (DataSet dataSet, ISetupParams brParam ) {
			SampleSelectParam sampParam = (SampleSelectParam)brParam;
			// Lists every stored concentration row; brParam does not narrow the result.
			if (GetTableExist()) {
				StringBuilder strB = new StringBuilder("SELECT  `SampleNumber`, SList.SL_SampleLabel AS [SampleName], `TimeStamp`, `CalcOrder`, `Style`, `Run` ");
				strB.Append(" FROM (t_NRDilutionCorrectedConcentrationPerAnalyte S");
				strB.Append(" INNER JOIN t_SampleList SList ON S.SampleNumber = SList.SL_SampleNumber) ");
				strB.Append(" WHERE S.Style = 2 "); //exclude counts
				strB.Append(" ORDER BY S.CalcOrder");
				OleDbCommand cmd = new OleDbCommand(strB.ToString(), Connection);
				try {
					LoadDataSet(dataSet, cmd);
				} catch (DataTierException dtie) {
					throw new DataTierException("Failed Loading Sample Data", dtie);
				}
			}				
		}

		/// <summary>
		/// Probes by reading PrimeKey 1; any result other than -1 counts as existing.
		/// </summary>
		private bool GetTableExist() {
			int number = -1;
			OleDbCommand cmd = new OleDbCommand("SELECT PrimeKey FROM t_NRDilutionCorrectedConcentrationPerAnalyte Where PrimeKey = @Id", Connection);  //because sourse file is changed fro using quotes '' to [], then t_NRDilutionCorrectedConcentrationPerAnalyte
			cmd.Parameters.Add("@Id", OleDbType.Integer, 4).Value = 1;

			try {
				OpenConnection();
				// ExecuteScalar returns null when no row has PrimeKey 1; number then stays -1.
				number = (int) (cmd.ExecuteScalar() ?? number);
			} catch (DataTierException dtie) {
				throw new DataTierException("Failed Loading Sample Data", dtie);
			} catch (SystemException sye) {
				throw new DataTierException("Failed Loading Sample Data", sye);
			} finally {
				// Always closes so the connection is not left open after the probe, even when the
				// query throws.
				Connection.Close();
			}
			if (number != -1) {
				return true;
			}
			return false;
		}

		public void DeleteBrowser (DataSet dataSet, ISetupParams brParam ) {
		}
		public void DeleteData (DataSet dataSet, ISetupParams brParam ) {
		}
	} //end class
} //end namespace
