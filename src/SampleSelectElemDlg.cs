/*
 * A dialog that loads browser data from the BSTier into a grid and lets the user pick samples and
 * elements, then writes the choices back into the SampleSelectParam it was given. The constructor
 * loads the data right away through btnApply_Click, and InitSelectionParam fills the element
 * checklist from ElementList with every item checked. Grid selection events, the bulk select
 * buttons and filter changes keep the button states, the count label and GetAllState in step. On
 * accept, btnGetAll_Click needs at least one checked element. It stores the unchecked elements,
 * fills SampleIDs either from all visible rows or from the selected rows, and closes with OK.
 * Derived dialogs change the behaviour through the virtual hooks.
 */
using System;
using Sherpa.SherpaBSTier;
using Sherpa.BSTierInterface;
using Topos.Utility;
using ToposUtilities = Topos.Utility.Utils;
using Topos.ToposExceptions;
using System.Data;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxvaLio.Data {
	public class SampleSelectElemDlg : System.Windows.Forms.Form,Sherpa.SherpaBSTier.IBSTierSetup {
		/// <summary>
		/// Source of the grid data; only GetBrowserData reads from it.
		/// </summary>
		protected BSTier mBSTier;
		/// <summary>
		/// Used both ways: ElementList is read to build the checklist, and DelElementList and
		/// SampleIDs are rewritten on accept.
		/// </summary>
		SampleSelectParam mSelParam;
		DataSet mDs;
		/// <summary>
		/// True means accept collects every row that is not filtered out. Set it through
		/// GetAllState so the button label follows.
		/// </summary>
		bool mGetAllState = true;
		/// <summary>
		/// Column key whose cell values become SampleIDs. When null, manual selection is off, the
		/// select buttons are hidden and no IDs are collected.
		/// </summary>
		string mManualSelectKey = "SplID";
		/// <summary>
		/// Raised during bulk select or deselect so ultraGrid1_AfterSelectChange does not recount
		/// after every single row change.
		/// </summary>
		bool mSelectInitialize = false;
		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Panel panelData;
		private System.Windows.Forms.Button btnCancel;
		private Infragistics.Win.UltraWinGrid.UltraGrid ultraGrid1;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button btnSelectAll;
		private System.Windows.Forms.Button btnDeselectAll;
		protected System.Windows.Forms.Button btnGetAll;
		private System.Windows.Forms.Button btnDone;
		private System.Windows.Forms.Label lblNumSelected;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnSelectAllElements;
		private System.Windows.Forms.Button btnDeselectAllElements;
		private System.Windows.Forms.CheckedListBox clbElements;
		private System.Windows.Forms.Label label10;

		//// CONSTRUCTORS ////
		public SampleSelectElemDlg() {
			// For the resource editor
		}

		/// <summary>
		/// InitializeComponent must run before any control is touched. The data load comes last so
		/// the delete-browser and manual-key button changes are already in place when the grid is
		/// bound.
		/// </summary>
		public SampleSelectElemDlg(BSTier	bsTier,
								   ISetupParams selParam)
    {
			mBSTier = bsTier;
			// An explicit cast, so any other parameter type throws InvalidCastException here.
			mSelParam = (SampleSelectParam)selParam;
			InitializeComponent();
			if (IsDeleteBrowser()) {
				this.btnCancel.Visible = false;
				this.btnGetAll.Visible = false;
				this.btnSelectAll.Visible = true;
				this.btnDeselectAll.Visible = true;
				this.btnDone.Visible = true;
				this.Text = "File Manager - Deleting Samples";
			}
			// Disabled before loading; binding the grid raises InitializeLayout, and that handler
			// and UpdateNumRecords set these again from the row count.
			this.btnGetAll.Enabled = false;
			this.btnSelectAll.Enabled = false; 
			this.btnDeselectAll.Enabled = false;
			// A derived override may return null, which hides both grid select buttons below.
			mManualSelectKey = DefineManualSelectKey();
			if (mManualSelectKey == null) {
				this.btnSelectAll.Visible = false;
				this.btnDeselectAll.Visible = false;
			}
			this.ultraGrid1.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this.lblNumSelected.Visible = false;
			// Drops the designer's placeholder items. If the load finds no rows,
			// InitSelectionParam is never called and the list stays empty, so accepting then stops
			// at the zero-analytes message.
			clbElements.Items.Clear();
			btnApply_Click(this,null);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The grid is disposed and set to null here, so no grid member may be used after
				// Dispose. It is null already when the form was built without InitializeComponent.
				if (this.ultraGrid1 != null)
				{
					this.ultraGrid1.Dispose();
				}
				this.ultraGrid1 = null;
			}
			base.Dispose( disposing );
		}

		//// Properties ////
		public string ManualSelectKey {
			get { return mManualSelectKey; }
			set { mManualSelectKey = value; }
		}
		public DataSet DataSetRef{ 
			get { return mDs; }
		}
		public BSTier BSTierRef{ 
			get { return mBSTier; }
		}
		public Infragistics.Win.UltraWinGrid.UltraGrid GridRef{ 
			get { return this.ultraGrid1; }
		}
		public int GridRowCount { 
			get { return ultraGrid1.Rows.Count; }
		}
		//// Methods ////
		private void InitCellActivation(Infragistics.Win.UltraWinGrid.Activation activationType) {
			for (int i = 0; i < this.ultraGrid1.DisplayLayout.Bands.Count; i++) {
				for (int j = 0; j < this.ultraGrid1.DisplayLayout.Bands[i].Columns.Count; j++) {
					this.ultraGrid1.DisplayLayout.Bands[i].Columns[j].CellActivation = activationType;
				}
			}
		}

		/// <summary>
		/// The derived hook runs first, then DelElementList is rebuilt from the unchecked items.
		/// Example: items Cu, Ni and Zn with only Ni unchecked give DelElementList = [Ni].
		/// </summary>
		void InitBrowserParam() {
			InitDerivedBrowserParam();
			mSelParam.DelElementList.Clear();
			for (int i = 0; i < clbElements.Items.Count; i++) {
				if (clbElements.GetItemChecked(i) == false) {
					mSelParam.DelElementList.Add(clbElements.Items[i]);
				}
			}
		}

		void InitSelectionParam() {
			InitDerivedSelectionParam();
			//First initialize the checklist box so that it is unchecked
			//for  non-level 1 and checked for level 1
			this.clbElements.Items.Clear();
			// Sorting stays off while adding so that index i still points at the item just added
			// when it is checked.
			this.clbElements.Sorted = false;
			if (mSelParam != null) {
				ArrayList l1List = mSelParam.ElementList;
				for (int i=0; i < l1List.Count; i++) {
					clbElements.Items.Add(l1List[i]);
					clbElements.SetItemChecked(i,true);
				}
				clbElements.Sorted = true;
			}
		}

		/// <summary>
		/// Finds the key column in band 0, clears SampleIDs and adds the key value of each selected
		/// row, sorting when there are two or more. If the column is missing, SampleIDs is left
		/// empty. On any exception a message is shown and the list keeps what was added before the
		/// failure.
		/// </summary>
		private void InitializeManualSelections() {
			if (mManualSelectKey == null) {
				return;
			}
			int colIdx = -1;
			Infragistics.Win.UltraWinGrid.UltraGridBand gridBand = this.ultraGrid1.DisplayLayout.Bands[0];
			for (int i = 0; i < this.ultraGrid1.DisplayLayout.Bands[0].Columns.Count; i++) {
				if (gridBand.Columns[i].Key == mManualSelectKey) {
					colIdx= i;
					break;
				}
			}
			try {
				//Clear out Query Id list
				mSelParam.SampleIDs.Clear();
				//Add query Ids of selected rows to query Id list
				if (colIdx != -1) {
					for (int i = 0; i < this.ultraGrid1.Rows.Count; i++) {
						if (this.ultraGrid1.Rows[i].Selected ) {
							mSelParam.SampleIDs.Add(this.ultraGrid1.Rows[i].Cells[colIdx].Value);
						}
					}
					if (mSelParam.SampleIDs.Count > 1 ) {
						mSelParam.SampleIDs.Sort();
					}
				}
			}
			catch {
				System.Windows.Forms.MessageBox.Show("A Failure occurred finding the manual selections");
			}
		}

		/// <summary>
		/// Adds the key value of every row not hidden by a filter, in grid order and unsorted.
		/// Example: 10 rows with 3 filtered out give 7 IDs.
		/// </summary>
		private void InitializeGetAllSampleIDs() {
			if (mManualSelectKey == null) {
				return;
			}
			int colIdx = this.ultraGrid1.DisplayLayout.Bands[0].Columns.IndexOf(mManualSelectKey);
			try {
				//Clear out SplID list
				mSelParam.SampleIDs.Clear();
				//Add SplID of selected rows to query Id list
				if (colIdx != -1) {
					for (int i = 0; i < this.ultraGrid1.Rows.Count; i++) {
						if (!this.ultraGrid1.Rows[i].IsFilteredOut) {
							mSelParam.SampleIDs.Add(this.ultraGrid1.Rows[i].Cells[colIdx].Value);
						}
					}
				}
			}
			catch {
				System.Windows.Forms.MessageBox.Show("A Failure occurred building query Id list");
			}
		}

		/// <summary>
		/// A count of zero falls back to the visible record count. Example: 3 gives "3 Selected"; 0
		/// with 40 visible rows gives "40 Records".
		/// </summary>
		void UpdateNumSelected(int numsel) {
			if (numsel == 0) {
				UpdateNumRecords(this.ultraGrid1.Rows.FilteredInRowCount);
			}
			else {
				this.lblNumSelected.Text = numsel.ToString() + " Selected";
				this.lblNumSelected.Visible = true;
			}
		}

		/// <summary>
		/// Also enables Get All only when at least one record is visible.
		/// </summary>
		void UpdateNumRecords(int numrec) { 
			this.lblNumSelected.Text = numrec.ToString() + " Records";
			this.lblNumSelected.Visible = true;
			this.btnGetAll.Enabled = (numrec > 0);
		}

		/// <summary>
		/// A derived dialog returning false makes accept always use the manual selections, even
		/// when the button reads Get All.
		/// </summary>
		virtual protected bool AllowGetAllSampleIDList {
			get {
				return true;
			}
		}

		virtual protected void InitDerivedBrowserParam() {
		}

		virtual protected void InitDerivedSelectionParam() {
		}

		virtual protected DataTable SelectTable(DataSet dataSet) { 
			// A file with no samples gives a DataSet with no table; the grid then shows none.
			return (dataSet.Tables.Count > 0) ? dataSet.Tables[0] : new DataTable();
		}

		/// <summary>
		/// The DataTableCollection name indexer returns null when no table has that name.
		/// </summary>
		protected DataTable GetTable(string tableName) { 
			return mDs.Tables[tableName];
		}

		protected bool GetAllState { 
			set { 
				mGetAllState = value;
				if (mGetAllState) { 
					this.btnGetAll.Text = "Get All";
				}
				else { 
					this.btnGetAll.Text = "Get Selected";
				}
			}
			get { return mGetAllState; }
		}

		virtual protected string DefineManualSelectKey(){
			return mManualSelectKey;
		}

		virtual protected bool IsDeleteBrowser() {
			return false;
		}

		virtual protected bool DeleteSelectedRecords() { 
			return false;
		}

		/// <summary>
		/// Applies the format only to columns whose DataType is System.DateTime, in every band.
		/// </summary>
		protected void SetDateTimeFormat(string  dtFormat) {
			for (int i = 0; i < this.ultraGrid1.DisplayLayout.Bands.Count; i++) {
				for (int j = 0; j < this.ultraGrid1.DisplayLayout.Bands[i].Columns.Count; j++) {
					if (this.ultraGrid1.DisplayLayout.Bands[i].Columns[j].DataType == Type.GetType("System.DateTime")) {
						this.ultraGrid1.DisplayLayout.Bands[i].Columns[j].Format = dtFormat;
					}
				}
			}
		}

		/// <summary>
		/// Shows an error and returns null on failure; btnApply_Click treats null as no data and
		/// binds an empty table. The specific DataTierException catch must come before the general
		/// one.
		/// </summary>
		protected virtual DataSet GetBrowserData () { 
			DataSet tDs=null;
			try {
				tDs = mBSTier.GetBrowserData();
			}
			catch (Topos.TPDataTier.DataTierException dae) {
				ExceptionMessageBox.Show("Failure reading the file to retrieve the Browser Data",dae);
				//return as tDs is null. This will initialize the data grid.
			}
			catch (Exception ex) {
				string msg1 = "Failure reading the file to retrieve the Browser Data";
				string msg2 = "Possible inappropriate file format or incorrect file type";
				ExceptionMessageBox.Show(msg1,msg2,ex);
			}
			return tDs;
		}

		protected void SetDateTimeFormat(int band, int column, string dtFormat) {
			this.ultraGrid1.DisplayLayout.Bands[band].Columns[column].Format = dtFormat;
		}

		protected void SetDateTimeFormat(int band, string columnName, string dtFormat) {
			this.ultraGrid1.DisplayLayout.Bands[band].Columns[columnName].Format = dtFormat;
		}

		protected void SetColumnWidth(int band, string columnName, int width) {
			this.ultraGrid1.DisplayLayout.Bands[band].Columns[columnName].Width = width;
		}

		protected void SetColumnWidth(int band, int column, int width) {
			this.ultraGrid1.DisplayLayout.Bands[band].Columns[column].Width = width;
		}

		protected void HideColumn(int band, string columnName) {
			this.ultraGrid1.DisplayLayout.Bands[band].Columns[columnName].Hidden = true;
		}

		protected void HideColumn(int band, int columnIndex) {
			this.ultraGrid1.DisplayLayout.Bands[band].Columns[columnIndex].Hidden = true;
		}

		/// <summary>
		/// The index is into Rows, which also holds filtered-out rows.
		/// </summary>
		public bool GridRowSelected(int rowIndex) {
			return this.ultraGrid1.Rows[rowIndex].Selected;
		}

		public virtual void Execute() {
			ShowDialog();
		}

		/// <summary>
		/// True only for OK, which btnGetAll_Click and the Done button set; Cancel and closing the
		/// window leave it false.
		/// </summary>
		public virtual bool GetStatus() {
			bool status = false;
			if (this.DialogResult == DialogResult.OK) {
				status = true;
			}
			return status;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SampleSelectElemDlg));
			this.panelButtons = new System.Windows.Forms.Panel();
			this.btnDone = new System.Windows.Forms.Button();
			this.btnGetAll = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnDeselectAll = new System.Windows.Forms.Button();
			this.btnSelectAll = new System.Windows.Forms.Button();
			this.panelData = new System.Windows.Forms.Panel();
			this.lblNumSelected = new System.Windows.Forms.Label();
			this.ultraGrid1 = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnSelectAllElements = new System.Windows.Forms.Button();
			this.btnDeselectAllElements = new System.Windows.Forms.Button();
			this.clbElements = new System.Windows.Forms.CheckedListBox();
			this.label10 = new System.Windows.Forms.Label();
			this.panelButtons.SuspendLayout();
			this.panelData.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraGrid1)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelButtons
			// 
			this.panelButtons.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.panelButtons.BackColor = System.Drawing.SystemColors.Control;
			this.panelButtons.Controls.Add(this.btnDone);
			this.panelButtons.Controls.Add(this.btnGetAll);
			this.panelButtons.Controls.Add(this.btnCancel);
			this.panelButtons.Location = new System.Drawing.Point(0, 592);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(792, 72);
			this.panelButtons.TabIndex = 0;
			// 
			// btnDone
			// 
			this.btnDone.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnDone.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnDone.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnDone.Location = new System.Drawing.Point(624, 24);
			this.btnDone.Name = "btnDone";
			this.btnDone.Size = new System.Drawing.Size(144, 32);
			this.btnDone.TabIndex = 7;
			this.btnDone.Text = "Done";
			this.btnDone.Visible = false;
			// 
			// btnGetAll
			// 
			this.btnGetAll.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnGetAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnGetAll.Location = new System.Drawing.Point(128, 24);
			this.btnGetAll.Name = "btnGetAll";
			this.btnGetAll.Size = new System.Drawing.Size(128, 32);
			this.btnGetAll.TabIndex = 5;
			this.btnGetAll.Tag = "1";
			this.btnGetAll.Text = "Get All";
			this.btnGetAll.Click += new System.EventHandler(this.btnGetAll_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(16, 24);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(96, 32);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnDeselectAll
			// 
			this.btnDeselectAll.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnDeselectAll.BackColor = System.Drawing.SystemColors.Control;
			this.btnDeselectAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnDeselectAll.Location = new System.Drawing.Point(680, 552);
			this.btnDeselectAll.Name = "btnDeselectAll";
			this.btnDeselectAll.Size = new System.Drawing.Size(104, 24);
			this.btnDeselectAll.TabIndex = 4;
			this.btnDeselectAll.Text = "Deselect All";
			this.btnDeselectAll.Click += new System.EventHandler(this.btnDeselectAll_Click);
			// 
			// btnSelectAll
			// 
			this.btnSelectAll.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnSelectAll.BackColor = System.Drawing.SystemColors.Control;
			this.btnSelectAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnSelectAll.Location = new System.Drawing.Point(560, 552);
			this.btnSelectAll.Name = "btnSelectAll";
			this.btnSelectAll.Size = new System.Drawing.Size(104, 24);
			this.btnSelectAll.TabIndex = 3;
			this.btnSelectAll.Text = "Select All";
			this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
			// 
			// panelData
			// 
			this.panelData.BackColor = System.Drawing.Color.White;
			this.panelData.Controls.Add(this.lblNumSelected);
			this.panelData.Controls.Add(this.ultraGrid1);
			this.panelData.Controls.Add(this.btnSelectAll);
			this.panelData.Controls.Add(this.btnDeselectAll);
			this.panelData.Controls.Add(this.panelButtons);
			this.panelData.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelData.Location = new System.Drawing.Point(0, 0);
			this.panelData.Name = "panelData";
			this.panelData.Size = new System.Drawing.Size(792, 662);
			this.panelData.TabIndex = 3;
			// 
			// lblNumSelected
			// 
			this.lblNumSelected.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.lblNumSelected.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNumSelected.Location = new System.Drawing.Point(16, 552);
			this.lblNumSelected.Name = "lblNumSelected";
			this.lblNumSelected.Size = new System.Drawing.Size(160, 24);
			this.lblNumSelected.TabIndex = 5;
			this.lblNumSelected.Text = "0 Selected";
			this.lblNumSelected.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ultraGrid1
			// 
			this.ultraGrid1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.ultraGrid1.Cursor = System.Windows.Forms.Cursors.Default;
			this.ultraGrid1.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Inset;
			this.ultraGrid1.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
			this.ultraGrid1.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			this.ultraGrid1.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Extended;
			this.ultraGrid1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ultraGrid1.Location = new System.Drawing.Point(0, 0);
			this.ultraGrid1.Name = "ultraGrid1";
			this.ultraGrid1.Size = new System.Drawing.Size(792, 544);
			this.ultraGrid1.TabIndex = 0;
			this.ultraGrid1.Text = "Choose Search Parameters and Click [Search]";
			this.ultraGrid1.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ultraGrid1_InitializeLayout);
			this.ultraGrid1.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ultraGrid1_AfterSelectChange);
			this.ultraGrid1.AfterRowFilterChanged += new Infragistics.Win.UltraWinGrid.AfterRowFilterChangedEventHandler(this.ultraGrid1_AfterRowFilterChanged);
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.SystemColors.ControlLight;
			this.splitter1.Location = new System.Drawing.Point(792, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(8, 662);
			this.splitter1.TabIndex = 4;
			this.splitter1.TabStop = false;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.Control;
			this.panel1.Controls.Add(this.btnSelectAllElements);
			this.panel1.Controls.Add(this.btnDeselectAllElements);
			this.panel1.Controls.Add(this.clbElements);
			this.panel1.Controls.Add(this.label10);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(800, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(216, 662);
			this.panel1.TabIndex = 5;
			// 
			// btnSelectAllElements
			// 
			this.btnSelectAllElements.Location = new System.Drawing.Point(24, 472);
			this.btnSelectAllElements.Name = "btnSelectAllElements";
			this.btnSelectAllElements.Size = new System.Drawing.Size(88, 24);
			this.btnSelectAllElements.TabIndex = 35;
			this.btnSelectAllElements.Text = "Select All";
			this.btnSelectAllElements.Click += new System.EventHandler(this.btnSelectAllElements_Click);
			// 
			// btnDeselectAllElements
			// 
			this.btnDeselectAllElements.Location = new System.Drawing.Point(120, 472);
			this.btnDeselectAllElements.Name = "btnDeselectAllElements";
			this.btnDeselectAllElements.Size = new System.Drawing.Size(80, 24);
			this.btnDeselectAllElements.TabIndex = 34;
			this.btnDeselectAllElements.Text = "Deselect All";
			this.btnDeselectAllElements.Click += new System.EventHandler(this.btnDeselectAllElements_Click);
			// 
			// clbElements
			// 
			this.clbElements.BackColor = System.Drawing.SystemColors.ControlLight;
			this.clbElements.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.clbElements.CheckOnClick = true;
			this.clbElements.Items.AddRange(new object[] {
															 "Cu2345",
															 "Ni2144",
															 "Ni4567",
															 "Zn8977"});
			this.clbElements.Location = new System.Drawing.Point(24, 48);
			this.clbElements.MultiColumn = true;
			this.clbElements.Name = "clbElements";
			this.clbElements.Size = new System.Drawing.Size(176, 422);
			this.clbElements.TabIndex = 33;

			// 
			// label10
			// 
			this.label10.BackColor = System.Drawing.Color.Transparent;
			this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label10.Location = new System.Drawing.Point(16, 8);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(184, 23);
			this.label10.TabIndex = 32;
			this.label10.Text = "Elements";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// SampleSelectElemDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(1016, 662);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panelData);
			this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.Name = "SampleSelectElemDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "File Browser - Selecting Samples";
			this.panelButtons.ResumeLayout(false);
			this.panelData.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ultraGrid1)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e) {
			Close();
		}

		/// <summary>
		/// Runs both from the constructor and with null arguments. The order matters: bind the
		/// table, format dates, and only when rows exist fill the element list and lock the cells
		/// against editing.
		/// </summary>
		private void btnApply_Click(object sender, System.EventArgs e) {
			mDs = GetBrowserData();
			if (mDs != null) {
				//Put the information into the grid and allow
				//selection on a click basis.
				this.ultraGrid1.DataSource = SelectTable(mDs);
				SetDateTimeFormat(ToposUtilities.DateTimeFormatString);
				if (ultraGrid1.Rows.Count > 0) {
					if (IsDeleteBrowser()) {
						this.ultraGrid1.Text = "Select One or More of the Displayed Samples to Delete";
					}
					else {
						this.ultraGrid1.Text = "Click [Get All] or Select One or More of the Displayed Samples to Accept";
					}
					// Shows the visible-row count and enables Get All before the element list is
					// filled.
					UpdateNumRecords(this.ultraGrid1.Rows.FilteredInRowCount);
					InitSelectionParam();
					InitCellActivation(Infragistics.Win.UltraWinGrid.Activation.NoEdit);
				} else {
					this.ultraGrid1.Text = "No Samples Found";
					UpdateNumRecords(0);
					// Set default state of 'Get All' button
					this.GetAllState = true;
				}
			} else {
				// Binding an empty table clears any earlier rows so the grid does not keep stale
				// data.
				this.ultraGrid1.DataSource = new DataTable();
				this.ultraGrid1.Refresh();
				this.ultraGrid1.Text = "Choose Search Parameters and Click [Search]";
			}
		}

		/// <summary>
		/// Fires when a data source is bound, so the button states follow each load; Deselect All
		/// starts off because nothing is selected yet.
		/// </summary>
		private void ultraGrid1_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e) {
			// Set enable state of buttons.
			this.btnGetAll.Enabled =  (this.ultraGrid1.Rows.Count > 0);
			this.btnSelectAll.Enabled =  (this.ultraGrid1.Rows.Count > 0);
			this.btnDeselectAll.Enabled = false;
		}

		/// <summary>
		/// Counts selected rows over all rows. Example: 50 rows with 5 selected enables Select All
		/// and Deselect All, relabels the button to Get Selected and shows "5 Selected". With 0
		/// selected it shows Get All and the record count.
		/// </summary>
		private void ultraGrid1_AfterSelectChange(object sender, Infragistics.Win.UltraWinGrid.AfterSelectChangeEventArgs e) {
			if (!mSelectInitialize) {
				int cnt = 0;
				for (int i = 0; i <  this.ultraGrid1.Rows.Count; i++ ) {
					if (this.ultraGrid1.Rows[i].Selected == true) {
						cnt++;
					}
				}
				// Set enable state of buttons and get all button.
				this.btnSelectAll.Enabled =  (cnt < this.ultraGrid1.Rows.Count);
				this.btnDeselectAll.Enabled =  (cnt > 0);
				if (mManualSelectKey != null) {
					this.GetAllState =  (cnt > 0 ? false : true);
				}
				UpdateNumSelected(cnt);
			}
		}

		/// <summary>
		/// Selects only rows that pass the filter. The flag is held while looping so the handler
		/// does not run once per row, and the state is set once at the end.
		/// </summary>
		private void btnSelectAll_Click(object sender, System.EventArgs e) {
			this.mSelectInitialize = true;
			for (int i = 0; i <  this.ultraGrid1.Rows.Count; i++ ) {
				if (!this.ultraGrid1.Rows[i].IsFilteredOut) {
					this.ultraGrid1.Rows[i].Selected = true;
				}
			}
			this.mSelectInitialize = false;
			this.btnSelectAll.Enabled = false;
			this.btnDeselectAll.Enabled = true;
			this.GetAllState = false;
			UpdateNumSelected(this.ultraGrid1.Rows.FilteredInRowCount);
		}

		/// <summary>
		/// The mirror of select all: it clears visible rows only and returns to Get All with the
		/// record count.
		/// </summary>
		private void btnDeselectAll_Click(object sender, System.EventArgs e) {
			this.mSelectInitialize = true;
			for (int i = 0; i <  this.ultraGrid1.Rows.Count; i++ ) {
				if (!this.ultraGrid1.Rows[i].IsFilteredOut) {
					this.ultraGrid1.Rows[i].Selected = false;
				}
			}
			this.mSelectInitialize = false;
			this.btnSelectAll.Enabled = true;
			this.btnDeselectAll.Enabled = false;
			this.GetAllState = true;
			UpdateNumRecords(this.ultraGrid1.Rows.FilteredInRowCount);
		}


		/// <summary>
		/// The element check comes first, so nothing is written to the parameter when it fails.
		/// </summary>
		private void btnGetAll_Click(object sender, System.EventArgs e) {

			// first check that at least one analyte has been selected to procees with reduction
			if (clbElements.CheckedItems.Count == 0)
			{
				string message = " Zero analytes selected. You must have at least one analyte selected in order to continue";

				MessageBox.Show(message,  "Attention", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			InitBrowserParam();
			// Both conditions must hold to take every visible row; otherwise only the selected
			// rows are used.
			if (this.AllowGetAllSampleIDList && GetAllState) {
				InitializeGetAllSampleIDs();
			}
			else {
				InitializeManualSelections();
			}
			// Makes GetStatus report true once the caller's modal Execute returns.
			this.DialogResult = DialogResult.OK;
			Close();
		}

		private void btnDelete_Click(object sender, System.EventArgs e) {
			if (DeleteSelectedRecords()) {
				this.btnSelectAll.Enabled = false;
				this.btnDeselectAll.Enabled = false;
			}
		}

		private void ultraGrid1_AfterRowFilterChanged(object sender, Infragistics.Win.UltraWinGrid.AfterRowFilterChangedEventArgs e) {
			// Clear all rows to prepare for manually changing row selection
			ultraGrid1.Selected.Rows.Clear();
			UpdateNumRecords(this.ultraGrid1.Rows.FilteredInRowCount);
		}

		/// <summary>
		/// Unchecked elements end up in DelElementList on accept. With all of them unchecked,
		/// accept is refused.
		/// </summary>
		private void btnDeselectAllElements_Click(object sender, System.EventArgs e)
		{
			for (int i = 0; i < clbElements.Items.Count; i++)
			{
				clbElements.SetItemChecked(i, false);
			}
		}

		/// <summary>
		/// Checks every element, so none go into DelElementList on accept.
		/// </summary>
		private void btnSelectAllElements_Click(object sender, System.EventArgs e)
		{
			for (int i = 0; i < clbElements.Items.Count; i++)
			{
				clbElements.SetItemChecked(i, true);
			}
		}

	}
}
