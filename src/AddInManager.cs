/*
 * Maps a data-type name to the business-tier object that serves it. GetDataTypeList offers the
 * single supported name, "PlasmaLabAccessDB", and GetBSTier returns a new BSTPlasmaLabDB for that
 * name and null for any other.
 */
using System;
using Sherpa.SherpaBSTier;


namespace IxvaLio.Data
{
	/// <summary>
	/// Interface called by specific plot addins to retrieve a handle to the specific BSTier
	/// </summary>
   public class AddInManager : IAddInMgr
	{
      /// <summary>
      /// construct an AddInManager object
      /// </summary>
      public AddInManager()
      {
      }

      public BSTier GetBSTier(BSTierInfo bsTierInfo)
      {
         BSTier bsTier = null;
         // String.CompareTo is a case-sensitive, culture-aware comparison, so a name that differs
         // only in case gets null back; a null DataTypeName throws here.
         if (bsTierInfo.DataTypeName.CompareTo("PlasmaLabAccessDB") == 0)
         {
            bsTier = new BSTPlasmaLabDB();
         }
         return bsTier;
      }
   
      public System.Collections.ArrayList GetDataTypeList()
      {
         // A new list is built on every call, so a caller may change it freely; it holds the same
         // name GetBSTier matches.
         System.Collections.ArrayList list = new System.Collections.ArrayList();
         list.Add("PlasmaLabAccessDB");
      
         return list;
      }

      public byte[] GetWhat()
      {
         // A new 48-byte array is built on each call, so callers cannot change what later calls
         // return.
         byte[] addInSignature =		{0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
											 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
											 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
											 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
											 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
											 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};
         return addInSignature;
      }

	}
}
