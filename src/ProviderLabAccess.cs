/*
 * Creates the data-access objects for the PlasmaLab Access database over the inherited Connection.
 * Each getter builds a new object bound to the current connection and passes on the provider's
 * IsCriticalEncryption setting as RestrictConnectionErrorMsg. Each getter returns null when there
 * is no connection, so a connection must be established before use. The journal, user and 21 CFR
 * getters always return null.
 */
using Sherpa.DataTierInterface;
using Sherpa.SherpaBSTier;

using Topos.TPDBConnection;
using Topos.TPDataTier;



namespace IxvaLio.Data
{
   public class ProviderLabAccess : ProviderAccess, ITopos
   {
      /// <summary>
      /// Holds the IGetData created most recently; each of the three getters below overwrites it.
      /// </summary>
      private IGetData  iGetData;

      public ProviderLabAccess()
      {
      }

      /// <summary>
      /// GetSample
      /// </summary>
      /// <returns></returns>
      public IGetData GetSample()
      {
         if (Connection != null)
         {
            iGetData = new AccessSample(Connection);
            // Passes the provider's encryption setting to the data object, which uses it to
            // restrict its connection error messages.
            iGetData.RestrictConnectionErrorMsg = IsCriticalEncryption;
            return iGetData;
         }

         return null;
      }


      public IGetData GetElements()
      {
         if (Connection != null)
         {
            iGetData = new AccessElement(Connection);
            iGetData.RestrictConnectionErrorMsg = IsCriticalEncryption;
            return iGetData;
         }
         
         return null;
      }


      public IGetData GetRepeats()
      {
         if (Connection != null)
         {
            iGetData = new AccessRepeat(Connection);
            iGetData.RestrictConnectionErrorMsg = IsCriticalEncryption;
            return iGetData;
         }
         
         return null;
      }


      public AccessGetElemInfo GetElemInfo()
      {
         if (Connection != null)
         {
            AccessGetElemInfo elemInfo = new AccessGetElemInfo(Connection);
            elemInfo.RestrictConnectionErrorMsg = IsCriticalEncryption;
            return elemInfo;
         }

         return null;
      }


      // Not applicable to this database.
      public IGetData GetData21CFR() {return null;}

      public ICFR21 Get21CFR() {return null;}

      public IGetData GetDataJournal() {return null;}

      public IJournal GetJournal() {return null;}

      public IUser GetUser() {return null;}

      /// <summary>
      /// Used by BSTPlasmaLabDB.TestConnection; follows the same pattern as the data getters.
      /// </summary>
      public IGenPurpose GetGenPurpose() 
      {
         if (Connection != null)
         {
            IGenPurpose genPurpose = new GenPurposeAccess(Connection);
            genPurpose.RestrictConnectionErrorMsg = IsCriticalEncryption;
            return genPurpose;
         }
         
         return null;
      }
   }
}
