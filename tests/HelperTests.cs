/*
 * Unit checks of three helpers: MakeDataTbl filling a table record by record, VirtualSample
 * holding per-element repeats, and AddInUtils formatting SQL IN lists and sample type names.
 */
using System.Collections;
using System.Data;

using Topos.TPDataTier;
using Xunit;

namespace IxvaLio.Data.Tests
{
   public class HelperTests
   {
      [Fact]
      public void MakeDataTblBuildsRecordsAndRefusesExtraValuesOrNullNames()
      {
         DataTable table = new DataTable();
         MakeDataTbl maker = new MakeDataTbl(table);
         // The key column takes no AddData call; each record gets two values and the key numbers
         // itself, giving 2 for the second record.
         maker.AddPrimKeyCol("ID", true, true);
         maker.AddCol("Name", "System.String", true);
         maker.AddCol("Conc", "System.Double", true);
         foreach (string name in new[] {"Cu", "Zn"})
         {
            maker.NewRecord();
            maker.AddData(name);
            maker.AddData(1.5);
            maker.NewRecordEnd();
         }

         Assert.Equal(new object[] {2, "Zn", 1.5}, table.Rows[1].ItemArray);
         Assert.Equal(new[] {table.Columns["ID"]}, table.PrimaryKey);
         // The last record is already ended, so one more value is refused with a
         // DataTierException.
         Assert.Throws<DataTierException>(() => maker.AddData((object)2.0));
         Assert.Throws<DataTierException>(() => maker.AddCol(null, "System.String", true));
      }

      [Fact]
      public void VirtualSampleHoldsRepeatsUntilReset()
      {
         VirtualSample sample = new VirtualSample();
         sample.EleNameList.Add("Cu");
         sample.EleAvgConcList.Add("10");
         sample.AddEleRep(1, "09:10", new ArrayList {"10.1"});
         sample.AddEleRep(2, "09:11", new ArrayList {"9.9"});

         Assert.Equal(2, sample.GetNumRepeats());
         Assert.Equal(2, sample.GetRepNumber(1));
         Assert.Equal("9.9", sample.GetRepConc(1, 0));
         // ResetData drops the repeats and average concentrations but keeps the element names.
         sample.ResetData();
         Assert.Equal(0, sample.GetNumRepeats());
         Assert.Empty(sample.EleAvgConcList);
         Assert.Equal("Cu", sample.EleNameList[0]);
      }

      [Fact]
      public void WhereListsAndSampleTypes()
      {
         Assert.Equal("(1,2) ", AddInUtils.BuildWhereList(new ArrayList {1, 2}));
         Assert.Null(AddInUtils.BuildWhereList(new ArrayList()));
         // Single quotes inside strings are doubled, SQL style; an empty list gives null rather
         // than "() ".
         Assert.Equal("('O''Brien','Cu') ", AddInUtils.BuildWhereListStr(new ArrayList {"O'Brien", "Cu"}));
         Assert.Equal(new[] {"Calib Standard", "Unknown", "7"},
            new[] {AddInUtils.ConvertSampleType(2), AddInUtils.ConvertSampleType(4), AddInUtils.ConvertSampleType(7)});
      }
   }
}
