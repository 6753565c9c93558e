/*
 * Loads rows from the dilution-corrected concentration table into a caller's DataSet for an
 * element view, using the base LoadDataSet on the connection given at construction. The session
 * read limits the calibration styles to a sample list supplied by the caller, while the browser
 * read takes every sample. Both also fetch the single element row and sort by calculation order,
 * then style. The delete methods do nothing.
 */
using System.Data;
using System.Data.OleDb;
using System.Text;
using Topos.TPDataTier;
using Sherpa.DataTierInterface;
using Sherpa.BSTierInterface;

namespace IxvaLio.Data
{
	/// <summary>
	/// Summary description for AccessElement.
	/// </summary>
	public class AccessElement: MSAccessOLE, IGetData
	{
        public AccessElement(OleDbConnection connection)
            : base(connection)
		{
			TableName = "ElementsTmp";
			PrimaryKey = "PrimeKey";
		}

		public void GetSessionData(DataSet dataSet, ISetupParams brParam)
		{
            SampleSelectParam parms = (SampleSelectParam)brParam;
			// With a null or empty list no query runs, and the DataSet is left as it was passed
			// in.
			if(parms.ManualWhereList != null && parms.ManualWhereList.Length > 0)
			{
				// Styles 2, 3 and 4 select the calibration concentrations.
                // Style 0 is for the element version.

				StringBuilder sql = new StringBuilder("SELECT  * ");
				sql.Append(" FROM t_NRDilutionCorrectedConcentrationPerAnalyte S");
                // The list is pasted in verbatim after IN, so it must already be a parenthesized
                // SQL list such as (12,15).
                sql.Append(" WHERE (S.SampleNumber IN " + parms.ManualWhereList);
                // Because of the grouping, the element row (PrimeKey 3, Style 0) matches whichever
                // samples are listed.
                sql.Append(" AND (S.Style = 2 OR S.Style = 3 OR S.Style = 4)) OR (S.PrimeKey = 3 AND S.Style = 0) ");
				sql.Append(" ORDER BY S.CalcOrder, S.Style");

				OleDbCommand command = new OleDbCommand(sql.ToString(),
					base.Connection );
			
				try
				{
					this.LoadDataSet(dataSet, command);
				}
                catch (DataTierException e)
                {
                    throw new DataTierException("Failed Loading Sample Data", e);
                }
			}

		}
		public void GetBrowserData(DataSet dataSet, ISetupParams brParam)
        {
            SampleSelectParam parms = (SampleSelectParam)brParam;

            //
            // The below chunk selects the element version for here
            //
				StringBuilder sql = new StringBuilder("SELECT  * ");
				sql.Append(" FROM t_NRDilutionCorrectedConcentrationPerAnalyte S");
                // Unlike the session read, no sample filter is applied, so styles 2 to 4 come back
                // for every sample.
                sql.Append(" WHERE ((S.Style = 2 OR S.Style = 3 OR S.Style = 4) OR (S.PrimeKey = 3 AND S.Style = 0)) ");
				sql.Append(" ORDER BY S.CalcOrder, S.Style");

				OleDbCommand command = new OleDbCommand(sql.ToString(),
				Connection );
			
				try
				{
					this.LoadDataSet(dataSet, command);
				}
				catch(DataTierException e)
				{
                    throw new DataTierException("Failed Loading Element Data", e);
				}

		}

		public void DeleteBrowser(DataSet dataSet, ISetupParams brParam)
        {
		}

		public void DeleteData(DataSet dataSet, ISetupParams brParam)
        {
        }
    }
}
