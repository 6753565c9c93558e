// Stand-in for the Infragistics UltraWinGrid grid (Infragistics.Win, Infragistics.Win.UltraWinGrid),
// which no registry here serves: a working grid over a DataGridView with the members the
// sample-selection dialog uses. Its Text is the caption above the rows. With AllowRowFiltering,
// right-clicking a cell keeps only the rows with that value in its column, and right-clicking a
// column header shows all rows again.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win
{
   /// <summary>
   /// Only the values the dialog uses are declared. UltraWinGrid's DefaultableBoolean also has
   /// False, and its other enums here likewise have more members.
   /// </summary>
   public enum DefaultableBoolean { Default, True }

   public enum UIElementBorderStyle { Default, Inset }
}

namespace Infragistics.Win.UltraWinGrid
{
   public enum HeaderClickAction { Default, SortMulti }

   public enum CellClickAction { Default, RowSelect }

   public enum SelectType { Default, Extended }

   public enum Activation { AllowEdit, NoEdit }

   /// <summary>
   /// These event args carry no data, whereas the library's InitializeLayoutEventArgs gives the
   /// layout through e.Layout.
   /// </summary>
   public class InitializeLayoutEventArgs : EventArgs { }

   public class AfterSelectChangeEventArgs : EventArgs { }

   public class AfterRowFilterChangedEventArgs : EventArgs { }

   public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);

   public delegate void AfterSelectChangeEventHandler(object sender, AfterSelectChangeEventArgs e);

   public delegate void AfterRowFilterChangedEventHandler(object sender, AfterRowFilterChangedEventArgs e);

   public class UltraGridOverride
   {
      public HeaderClickAction HeaderClickAction { get; set; }
      public DefaultableBoolean AllowRowFiltering { get; set; }
      public CellClickAction CellClickAction { get; set; }
      public SelectType SelectTypeCell { get; set; }
   }

   public class UltraGridLayout
   {
      public UltraGridLayout()
      {
         Override = new UltraGridOverride();
         Bands = new List<UltraGridBand>();
      }

      public UltraGridOverride Override { get; private set; }
      public UIElementBorderStyle BorderStyle { get; set; }
      public List<UltraGridBand> Bands { get; private set; }
   }

   public class UltraGridBand
   {
      public UltraGridBand()
      {
         Columns = new ColumnsCollection();
      }

      public ColumnsCollection Columns { get; private set; }
   }

   public class ColumnsCollection : List<UltraGridColumn>
   {
      public UltraGridColumn this[string key]
      {
         get {return Find(delegate(UltraGridColumn column) { return column.Key == key; });}
      }

      public int IndexOf(string key)
      {
         return FindIndex(delegate(UltraGridColumn column) { return column.Key == key; });
      }
   }

   public class UltraGridColumn
   {
      private DataGridViewColumn mColumn;

      public UltraGridColumn(DataGridViewColumn column)
      {
         mColumn = column;
      }

      public string Key
      {
         get {return mColumn.DataPropertyName;}
      }

      public Type DataType
      {
         get {return mColumn.ValueType;}
      }

      public string Format
      {
         get {return mColumn.DefaultCellStyle.Format;}
         set {mColumn.DefaultCellStyle.Format = value;}
      }

      public int Width
      {
         get {return mColumn.Width;}
         set {mColumn.Width = value;}
      }

      public bool Hidden
      {
         get {return !mColumn.Visible;}
         set {mColumn.Visible = !value;}
      }

      public Activation CellActivation
      {
         get {return mColumn.ReadOnly ? Activation.NoEdit : Activation.AllowEdit;}
         set {mColumn.ReadOnly = (value == Activation.NoEdit);}
      }
   }

   public class UltraGridRow
   {
      private DataGridViewRow mRow;

      public UltraGridRow(DataGridViewRow row)
      {
         mRow = row;
      }

      public bool Selected
      {
         get {return mRow.Selected;}
         set {mRow.Selected = value;}
      }

      public bool IsFilteredOut
      {
         get {return !mRow.Visible;}
      }

      public DataGridViewCellCollection Cells
      {
         get {return mRow.Cells;}
      }
   }

   public class RowsCollection
   {
      private DataGridView mView;

      public RowsCollection(DataGridView view)
      {
         mView = view;
      }

      public int Count
      {
         get {return mView.Rows.Count;}
      }

      public int FilteredInRowCount
      {
         get {return mView.Rows.GetRowCount(DataGridViewElementStates.Visible);}
      }

      /// <summary>
      /// Each read wraps the view row in a new UltraGridRow, so two reads of one index give
      /// different objects, unlike UltraWinGrid, which keeps one row object per row.
      /// </summary>
      public UltraGridRow this[int index]
      {
         get {return new UltraGridRow(mView.Rows[index]);}
      }
   }

   public class SelectedRowsCollection
   {
      private DataGridView mView;

      public SelectedRowsCollection(DataGridView view)
      {
         mView = view;
      }

      public void Clear()
      {
         mView.ClearSelection();
      }
   }

   public class Selected
   {
      public Selected(DataGridView view)
      {
         Rows = new SelectedRowsCollection(view);
      }

      public SelectedRowsCollection Rows { get; private set; }
   }

   public class UltraGrid : Control, ISupportInitialize
   {
      /// <summary>
      /// Mono's DataGridView drops the selection on Ctrl+click; here Ctrl+click toggles the row.
      /// </summary>
      private class GridView : DataGridView
      {
         protected override void OnMouseDown(MouseEventArgs e)
         {
            int rowIndex = HitTest(e.X, e.Y).RowIndex;
            if (ModifierKeys == Keys.Control && e.Button == MouseButtons.Left && rowIndex >= 0)
            {
               Rows[rowIndex].Selected = !Rows[rowIndex].Selected;
               return;
            }
            base.OnMouseDown(e);
         }
      }

      private DataGridView mView;
      private Label mCaption;
      private int mFilterColumn = -1;
      private object mFilterValue;

      public event InitializeLayoutEventHandler InitializeLayout;
      public event AfterSelectChangeEventHandler AfterSelectChange;
      public event AfterRowFilterChangedEventHandler AfterRowFilterChanged;

      public UltraGrid()
      {
         mView = new GridView();
         mView.Dock = DockStyle.Fill;
         // Its own binding context fills the rows as soon as DataSource is set, before the grid is shown.
         mView.BindingContext = new BindingContext();
         mView.AllowUserToAddRows = false;
         mView.AllowUserToDeleteRows = false;
         mView.SelectionChanged += delegate { if (AfterSelectChange != null) AfterSelectChange(this, new AfterSelectChangeEventArgs()); };
         mView.CellMouseClick += new DataGridViewCellMouseEventHandler(View_CellMouseClick);
         // Sorting binds the rows again: keep the filter, and leave no row selected.
         mView.Sorted += delegate { ApplyFilter(); mView.ClearSelection(); };
         // Binding selects the first row once the grid is shown; no row starts out selected.
         mView.VisibleChanged += delegate { if (mView.Visible) mView.ClearSelection(); };
         mCaption = new Label();
         mCaption.Dock = DockStyle.Top;
         Controls.Add(mView);
         Controls.Add(mCaption);
         DisplayLayout = new UltraGridLayout();
         Rows = new RowsCollection(mView);
         Selected = new Selected(mView);
      }

      public UltraGridLayout DisplayLayout { get; private set; }
      public RowsCollection Rows { get; private set; }
      public Selected Selected { get; private set; }

      /// <summary>
      /// Binds the rows with the layout's settings, clears the filter and any selection, and
      /// raises InitializeLayout.
      /// </summary>
      public object DataSource
      {
         get {return mView.DataSource;}
         set
         {
            // The Override and border settings are read only when DataSource is set, so changing
            // them later has no effect until the next binding, whereas UltraWinGrid applies layout
            // changes as they are made.
            UltraGridOverride settings = DisplayLayout.Override;
            mView.SelectionMode = (settings.CellClickAction == CellClickAction.RowSelect)
               ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.CellSelect;
            mView.MultiSelect = (settings.SelectTypeCell == SelectType.Extended);
            mView.BorderStyle = (DisplayLayout.BorderStyle == UIElementBorderStyle.Inset)
               ? BorderStyle.Fixed3D : BorderStyle.FixedSingle;
            mFilterColumn = -1;

            // The columns are made here, so that binding again when the grid is shown keeps them.
            UltraGridBand band = new UltraGridBand();
            mView.AutoGenerateColumns = false;
            mView.Columns.Clear();
            foreach (PropertyDescriptor property in ListBindingHelper.GetListItemProperties(value))
            {
               DataGridViewColumn column = new DataGridViewTextBoxColumn();
               column.Name = column.HeaderText = column.DataPropertyName = property.Name;
               column.ValueType = property.PropertyType;
               // SortMulti here only makes each column sortable on its own, whereas UltraWinGrid
               // then sorts by several columns at once.
               column.SortMode = (settings.HeaderClickAction == HeaderClickAction.SortMulti)
                  ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
               mView.Columns.Add(column);
               band.Columns.Add(new UltraGridColumn(column));
            }
            mView.DataSource = value;
            DisplayLayout.Bands.Clear();
            DisplayLayout.Bands.Add(band);
            mView.ClearSelection();
            if (InitializeLayout != null)
            {
               InitializeLayout(this, new InitializeLayoutEventArgs());
            }
         }
      }

      protected override void OnTextChanged(EventArgs e)
      {
         mCaption.Text = Text;
         base.OnTextChanged(e);
      }

      public void BeginInit()
      {
         ((ISupportInitialize)mView).BeginInit();
      }

      public void EndInit()
      {
         ((ISupportInitialize)mView).EndInit();
      }

      private void View_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
      {
         if (e.Button != MouseButtons.Right || e.ColumnIndex < 0
            || DisplayLayout.Override.AllowRowFiltering != DefaultableBoolean.True)
         {
            return;
         }
         mFilterColumn = (e.RowIndex < 0) ? -1 : e.ColumnIndex;
         mFilterValue = (e.RowIndex < 0) ? null : mView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
         ApplyFilter();
         if (AfterRowFilterChanged != null)
         {
            AfterRowFilterChanged(this, new AfterRowFilterChangedEventArgs());
         }
      }

      private void ApplyFilter()
      {
         // The row at the binding's position can't be hidden: move the position to a kept row.
         CurrencyManager manager = (CurrencyManager)mView.BindingContext[mView.DataSource, mView.DataMember];
         DataGridViewRow first = mView.Rows.Cast<DataGridViewRow>().FirstOrDefault(Keeps);
         if (first != null)
         {
            manager.Position = first.Index;
         }
         foreach (DataGridViewRow row in mView.Rows)
         {
            row.Visible = Keeps(row);
         }
      }

      private bool Keeps(DataGridViewRow row)
      {
         return (mFilterColumn < 0) || Equals(row.Cells[mFilterColumn].Value, mFilterValue);
      }
   }
}
