// Stand-in for the host application's Sherpa framework (Sherpa.SherpaBSTier,
// Sherpa.BSTierInterface, Sherpa.DataTierInterface): the types the add-in uses, and the host's
// entry points on BSTier (Connect, Setup, Acquire) that drive an add-in's tier in the host's order.
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.Serialization;

using Sherpa.BSTierInterface;
using Topos.DatabaseTypes;
using Topos.TPDBConnection;

namespace Sherpa.BSTierInterface
{
   public interface ISetupParams
   {
      void Save(Stream stream);
   }
}

namespace Sherpa.DataTierInterface
{
   public interface IGetData
   {
      bool RestrictConnectionErrorMsg { get; set; }
      void GetSessionData(DataSet dataSet, ISetupParams brParam);
      void GetBrowserData(DataSet dataSet, ISetupParams brParam);
      void DeleteBrowser(DataSet dataSet, ISetupParams brParam);
      void DeleteData(DataSet dataSet, ISetupParams brParam);
   }

   public interface IGenPurpose
   {
      bool RestrictConnectionErrorMsg { get; set; }
      void TestConnection();
   }

   public interface ICFR21 { }

   public interface IJournal { }

   public interface IUser { }

   /// <summary>
   /// What the host asks a provider for.
   /// </summary>
   public interface ITopos
   {
      IGetData GetSample();
      IGetData GetElements();
      IGetData GetRepeats();
      IGetData GetData21CFR();
      ICFR21 Get21CFR();
      IGetData GetDataJournal();
      IJournal GetJournal();
      IUser GetUser();
      IGenPurpose GetGenPurpose();
   }

   /// <summary>
   /// Query parameters the host can save; SampleIDs is written and read back.
   /// </summary>
   [Serializable]
   public abstract class BrowserParam : ISetupParams, ISerializable
   {
      private ArrayList mSampleIDs;

      protected BrowserParam()
      {
         mSampleIDs = new ArrayList();
      }

      protected BrowserParam(SerializationInfo info, StreamingContext ctxt)
      {
         mSampleIDs = (ArrayList)info.GetValue("SampleIDs", typeof(ArrayList));
      }

      public ArrayList SampleIDs
      {
         get {return mSampleIDs;}
      }

      public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt)
      {
         info.AddValue("SampleIDs", mSampleIDs);
      }

      public abstract void Save(Stream stream);
   }
}

namespace Sherpa.SherpaBSTier
{
   public interface IAddInMgr
   {
      BSTier GetBSTier(BSTierInfo bsTierInfo);
      ArrayList GetDataTypeList();
      byte[] GetWhat();
   }

   public class BSTierInfo
   {
      public BSTierInfo(string dataTypeName)
      {
         DataTypeName = dataTypeName;
      }

      public string DataTypeName { get; set; }
   }

   public interface IBSTierSetup
   {
      void Execute();
      bool GetStatus();
   }

   public interface IUserConOverride { }

   public enum AcquisitionType { eNowData, eFetchWithAppend, eFetch, eNewSample }

   public abstract class Provider
   {
      public abstract void Connect(DBConnection dbCon);
   }

   public abstract class BSTier
   {
      protected bool mRequeryEnable;
      protected bool mAppendEnable;
      protected AcquisitionType mAcquisitionType;
      protected DataSet mDataSet;

      protected abstract Provider ProviderRef { get; }
      protected abstract void EstablishDataTiers();
      protected abstract void EstablishDepSessionObjects();
      protected abstract IBSTierSetup InvokeBSTierSetup();
      protected abstract ISetupParams EstablishSetupParams();
      protected abstract ISetupParams EstablishSetupParams(Stream stream);
      protected abstract DataSet GetData();
      public abstract bool EstablishUserOverride(IUserConOverride iUserConOverride, DBConnection dbCon);
      public abstract DataSet GetBrowserData();
      public abstract void EstablishProvider(DBConnection dbCon);
      public abstract ProviderType[] GetProviderList();
      public abstract void TestConnection();
      public abstract object GetDepSessionObject();

      /// <summary>
      /// Host entry: lets the user override the connection, then connects the tier's provider.
      /// </summary>
      public void Connect(IUserConOverride iUserConOverride, DBConnection dbCon)
      {
         EstablishUserOverride(iUserConOverride, dbCon);
         EstablishProvider(dbCon);
         ProviderRef.Connect(dbCon);
         EstablishDataTiers();
      }

      /// <summary>
      /// Host entry: sets up a new query through the tier's dialog; false when the user cancels.
      /// </summary>
      public bool Setup()
      {
         EstablishSetupParams();
         EstablishDepSessionObjects();
         IBSTierSetup setup = InvokeBSTierSetup();
         setup.Execute();
         return setup.GetStatus();
      }

      /// <summary>
      /// Host entry: sets up a query saved earlier through ISetupParams.Save.
      /// </summary>
      public void Setup(Stream stream)
      {
         EstablishSetupParams(stream);
         EstablishDepSessionObjects();
      }

      /// <summary>
      /// Host entry: acquires the session data; the result is kept for later appends.
      /// </summary>
      public DataSet Acquire(AcquisitionType acquisitionType)
      {
         mAcquisitionType = acquisitionType;
         mDataSet = GetData();
         return mDataSet;
      }

      protected void AddRelation(DataSet ds, string parentTable, string parentCol, string childTable,
         string childCol, string name, bool createConstraints)
      {
         if (!ds.Relations.Contains(name))
         {
            ds.Relations.Add(name, ds.Tables[parentTable].Columns[parentCol],
               ds.Tables[childTable].Columns[childCol], createConstraints);
         }
      }
   }
}
