/*
 * A sample browser dialog built on SampleSelectElemDlg that adds only its own size and title and a
 * GetBrowserData override; the override asks the business tier for the browser DataSet and turns
 * any failure into a BSTierException whose message suggests the sample data may not have been
 * saved to the report format.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using Infragistics.Win.UltraWinGrid;
using System.Windows.Forms;
using System.Data;

using Topos.Utilities;
using Topos.ToposExceptions;
using Topos.TPDataTier;
using Sherpa.SherpaBSTier;
using Sherpa.DataTierInterface;
using Sherpa.BSTierInterface;

namespace IxvaLio.Data {
	public class SampleSelectDBDlg : SampleSelectElemDlg, IBSTierSetup { //inherit from SampleSelectElemDlg

		private System.ComponentModel.Container components =null;
		public SampleSelectDBDlg( BSTier bsTier, ISetupParams selParam) : base(bsTier, selParam)  {
			InitializeComponent();//nothing additional
		}

		protected override void Dispose( bool disposing ) {
			if( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		// Description: gets Browser data
		protected override DataSet GetBrowserData ()  {
			DataSet dataSet =null;
			// DataTierException is caught before the general Exception so the data-tier error is
			// kept as the inner exception; both paths throw with the same title and nearly the
			// same text, and nothing is returned on failure.
			try {
				dataSet = mBSTier.GetBrowserData();
			} catch (DataTierException diException) {
				string message = "Possible cause: you may not have saved sample data to the report format. Please select additional details for more information";
				throw new BSTierException("Failure reading the Access database", message, diException);
			} catch (Exception e)  { 
				string message = "Possible cause: you may not have saved sample data to report format. Please select additional details for more information";
				throw new BSTierException("Failure reading the Access database", message, e);
			}
			return dataSet;
		}
 
		private void InitializeComponent () {
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(1016, 662);
			this.Name = "SampleSelectDBDlg";
			this.Text = "Database Browser - Selecting Samples";
		}
	} //end class
} //end namespace
