using System.Data;
using System.Data.OleDb;
using System.Text;

using Sherpa.BSTierInterface;
using Sherpa.DataTierInterface;

using Topos.TPDataTier;
using Topos.ToposDBConnection;
using Topos.ToposExceptions;

namespace IxvaLio.Data {
	//access dataBase table t_NRDilutionCorrectedConcentrationPerAnalyte
	public class AccessRepeat:  MSAccessOLE, IGetData { //inherit from MSAccessOLE and intereface
		/// <summary>
		/// TableName is the DataSet table that LoadDataSet fills, not the Access source table
		/// queried below.
		/// </summary>
		public AccessRepeat(OleDbConnection connection) : base (connection) {
			TableName = "RepeatsTmp";
			PrimaryKey= "PrimeKey";
		}
		//implement IGetData method(Select, Update, Create, Delete)
		// Description: get the sessions (analytes) asked for in the param-object and
		// combine them into detail rows; take the brimerel-format into account
		public void GetSessionData (DataSet dataSet, ISetupParams brParam ) {
			SampleSelectParam sampParam = (SampleSelectParam)brParam;
			// Description: concentration is supplied in mValue!
			// But all detail rows share the same PrimeKey (one row for each Analyte!)
			if (sampParam.ManualWhereList != null && sampParam.ManualWhereList.Length > 0) {
				StringBuilder strB = new StringBuilder("SELECT  * ");
				strB.Append(" FROM t_NRDilutionCorrectedConcentrationPerAnalyte S");
				strB.Append(" WHERE S.SampleNumber IN " + sampParam.ManualWhereList);
				// Style 1 rows are the individual repeat readings; AccessSample reads Style 2 for
				// averaged concentrations.
				strB.Append(" AND S.Style = 1 ");
				// Ordering by PrimeKey keeps each repeat's per-analyte rows together.
				strB.Append(" ORDER BY S.PrimeKey");
				OleDbCommand cmd = new OleDbCommand(strB.ToString(), Connection);
				try {
					LoadDataSet(dataSet, cmd);
				} catch (DataTierException dtie) {
					throw new DataTierException("Failed Loading Sample Data", dtie);
				}
			}
		}

		public void GetBrowserData (DataSet dataSet, ISetupParams brParam ) {
		}
		public void DeleteBrowser (DataSet dataSet, ISetupParams brParam ) {
		}
		public void DeleteData (DataSet dataSet, ISetupParams brParam ) {
		}
	} //end class
} //end namespace
