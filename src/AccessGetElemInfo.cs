/*
 * Reads element information from the analyte tables. One lookup returns the isotope symbol for a
 * peak id and mass, and another fills a DataTable with the single element row of the concentration
 * table. The symbol lookup opens and closes the connection itself, while the table fill relies on
 * the base LoadDataTable.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Text;
using Topos.TPDataTier;

namespace IxvaLio.Data
{

	/// <summary>
	/// Reads element information from the analysis database.
	/// </summary>
	public class AccessGetElemInfo: MSAccessOLE
	{

		#region Construction

		/// <summary>
		/// Initialize field accessor instance.
		/// </summary>
		public AccessGetElemInfo(OleDbConnection connection): base(connection)
		{
			TableName = "ElemInfo";
			PrimaryKey = "PrimeKey";
		}


		#endregion

		#region Public Target Side Handling Methods

		public string GetElemName(int id, string mass)
		{
            string returnVal=null;
			OleDbCommand command =
				new OleDbCommand("SELECT DSAI_Symbol FROM t_DatabaseSelectableAnalyteIsotopes Where DSAI_PeakId = @PeakId AND DSAI_Mass = @Mass", Connection);
			command.Parameters.Add("@PeakId", OleDbType.Integer, 4).Value = id;
            // Mass is parsed with the invariant culture, so "12.5" means 12.5 under any locale;
            // this parse runs before the try, so a malformed string raises its exception
            // unwrapped.
            command.Parameters.Add("@Mass", OleDbType.Double, 4).Value = Convert.ToDouble(mass, CultureInfo.InvariantCulture);

			try
			{
				this.OpenConnection();
                // ExecuteScalar yields null when no row matches, and that null is returned as is.
                returnVal = (string)command.ExecuteScalar();
			}
			catch(DataTierException e)
			{
				throw new DataTierException("Failed Loading Sample Data", e);
			}
			catch (SystemException e)
			{
                throw new DataTierException("Failed Loading Sample Data", e);
			}
			finally
			{
                Connection.Close();
			}
            return returnVal;
		}

		public void GetElementData(DataTable tbl)
		{
			StringBuilder sql = new StringBuilder("SELECT  * ");
			sql.Append(" FROM t_NRDilutionCorrectedConcentrationPerAnalyte S");
			sql.Append(" WHERE S.PrimeKey = 3 AND S.Style = 0 ");

			OleDbCommand command = new OleDbCommand(sql.ToString(),
				base.Connection );
			
			try
			{
				this.LoadDataTable(tbl, command);
			}
			catch(DataTierException e)
			{
                throw new DataTierException("Failed Loading Element names", e);
			}

		}

		#endregion

	}

}
