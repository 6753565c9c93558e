/*
 * Drives the sample-selection dialog through Host.RunDialog, which hands the shown form to a
 * callback and returns what Setup() returned. Each callback acts as a user: it checks analytes,
 * selects grid rows, right-clicks cells and presses buttons found by name. The test then checks
 * what those actions left in the session parameters.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Sherpa.SherpaBSTier;
using Xunit;

namespace IxvaLio.Data.Tests
{
   public class DialogTests
   {
      static void Click(Form dlg, string name)
      {
         Host.Find<Button>(dlg, name).PerformClick();
      }

      /// <summary>
      /// Calls DataGridView's protected OnCellMouseClick by reflection, so the grid's right-click
      /// handler runs without a real mouse. Column and row are view indexes, and row -1 means the
      /// header.
      /// </summary>
      static void RightClick(SampleSelectDBDlg dlg, int column, int row)
      {
         DataGridView view = Host.Find<DataGridView>(dlg.GridRef);
         typeof(DataGridView).GetMethod("OnCellMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(view, new object[] {new DataGridViewCellMouseEventArgs(column, row, 0, 0,
               new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0))});
      }

      [Fact]
      public void GetSelectedTakesTheSelectedRowsAndCheckedAnalytes()
      {
         BSTier bsTier = Host.Connect(Host.MakeVge());
         int rows = 0, analytes = 0;
         bool ok = Host.RunDialog(bsTier, dlg =>
         {
            rows = dlg.GridRowCount;
            CheckedListBox list = Host.Find<CheckedListBox>(dlg);
            analytes = list.CheckedItems.Count;
            // Unchecking 60Ni is expected to put it in DelElementList, and selecting rows 0 and 2
            // is expected to give sample IDs 1 and 3.
            list.SetItemChecked(list.Items.IndexOf("60Ni"), false);
            dlg.GridRef.Rows[0].Selected = true;
            dlg.GridRef.Rows[2].Selected = true;
            Click(dlg, "btnGetAll");
         });

         Assert.True(ok);
         Assert.Equal(3, rows);
         Assert.Equal(3, analytes);
         Assert.Equal(new object[] {1, 3}, Host.Params(bsTier).SampleIDs.ToArray());
         Assert.Equal(new object[] {"60Ni"}, Host.Params(bsTier).DelElementList.ToArray());
      }

      [Fact]
      public void RowButtonsAndTheFilterDecideWhatGetAllTakes()
      {
         BSTier bsTier = Host.Connect(Host.MakeVge());
         string shown = null, afterSelectAll = null, afterFilter = null, button = null;
         bool ok = Host.RunDialog(bsTier, dlg =>
         {
            Label count = Host.Find<Label>(dlg, "lblNumSelected");
            shown = count.Text + "/" + Host.Find<Button>(dlg, "btnGetAll").Text;
            Click(dlg, "btnSelectAll");
            afterSelectAll = count.Text + "/" + dlg.GridRowSelected(2);
            Click(dlg, "btnDeselectAll");
            // Right-clicking column 1 of row 1 keeps only the rows with the same value there: one
            // record is left and row 0 is hidden.
            RightClick(dlg, 1, 1);
            afterFilter = count.Text + "/" + dlg.GridRef.Rows[0].IsFilteredOut;
            button = Host.Find<Button>(dlg, "btnGetAll").Text;
            Click(dlg, "btnGetAll");
         });

         Assert.True(ok);
         Assert.Equal("3 Records/Get All", shown);
         Assert.Equal("3 Selected/True", afterSelectAll);
         Assert.Equal("1 Records/True", afterFilter);
         Assert.Equal("Get All", button);
         // With no row selected, Get All takes only the rows the filter kept, here sample 2.
         Assert.Equal(new object[] {2}, Host.Params(bsTier).SampleIDs.ToArray());
      }

      [Fact]
      public void CancelEndsTheSetup()
      {
         // Cancel makes Setup() return false.
         Assert.False(Host.RunDialog(Host.Connect(Host.MakeVge()), dlg => Click(dlg, "btnCancel")));
         // The form a designer builds has no grid to dispose.
         new SampleSelectElemDlg().Dispose();
      }
   }
}
