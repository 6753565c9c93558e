/*
 * Holds the query parameters of a PlasmaLab session and writes them to a stream. Through
 * ISerializable it stores the base BrowserParam state, a format version and the manual where list.
 * The element lists are not written because GetObjectData leaves them out; they are recreated
 * empty on load. Loading must go through BSTPlasmaLabDB's binder, which admits this type and
 * ArrayList.
 */
using	System;
using   System.Collections;
using	System.Data;
using   System.IO;
using	System.Runtime.Serialization.Formatters.Binary;
using   System.Runtime.Serialization;
using	System.Windows.Forms;

using Sherpa.DataTierInterface;

using Topos.DatabaseTypes;
using Topos.ToposExceptions;



namespace IxvaLio.Data
{
	/// <summary>
	/// File Query Parameter class
	/// </summary>
	[Serializable]
	public class SampleSelectParam : BrowserParam, ISerializable
	{
      string			mManualWhereList;
      /// <summary>
      /// The field initializer also runs when the deserialization constructor is used, so an object
      /// loaded from version 1 is saved back as version 2.
      /// </summary>
      int				mVersion=2;

      [NonSerialized]
      private ArrayList       mElementNames;
      [NonSerialized]
      private ArrayList       mDelElementNames;
      

      public SampleSelectParam()
      {
         mElementNames = new ArrayList();
         mDelElementNames = new ArrayList();
      }
    
      /// <summary>
      /// The formatter calls this constructor through reflection when loading. Streams of version 1
      /// carry no ManualWhereList, so that field stays null for them.
      /// </summary>
      private SampleSelectParam(SerializationInfo info, StreamingContext ctxt): base(info, ctxt)
      {
         int version = (int)info.GetValue("FileSelectVersion", typeof(int));
         if (version > 1)
         {
            mManualWhereList = info.GetString("ManualWhereList");
         }

         mElementNames = new ArrayList();
         mDelElementNames = new ArrayList();
      }

      public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
      {
         base.GetObjectData(info, ctxt);
         info.AddValue("FileSelectVersion", mVersion);
         // A null where list is written as null and read back as null.
         info.AddValue("ManualWhereList", mManualWhereList);
      }

      /// <summary>
      /// Get/set the list of Elements from the data.
      /// </summary>
      public ArrayList ElementList
      {
         // Filled by BSTPlasmaLabDB.GetBrowserData, which clears and refills it in place.
         get {return mElementNames;}
         set {mElementNames = value;}
      }

      /// <summary>
      /// Get/set the list of Elements to exclude from the data.
      /// </summary>
      public ArrayList DelElementList
      {
         // Names listed here are removed from the analyte columns in BSTPlasmaLabDB.GetData; they
         // are not saved with the query.
         get {return mDelElementNames;}
         set {mDelElementNames = value;}
      }



		/// <summary>
      /// ManualWhereList - Get/Set the list of selected samples obtained from the manual select dialog
      /// </summary>
      public string ManualWhereList
      {
         get {return mManualWhereList;}
         set {mManualWhereList = value;}
      }

      /// <summary>
      /// Write out the file parameters.
      /// </summary>
      public override void Save(Stream stream)
      {
         try
         {
            // use binary format serializer to serialize object to stream
            BinaryFormatter formatter = new BinaryFormatter();
            // Writes the object through GetObjectData; every serialization failure is re-raised as
            // BSTierException with the cause attached.
            formatter.Serialize(stream, this);
         }
         catch(SerializationException se)
         {
            throw new BSTierException("Failed Saving Session Query params", se);
         }
         catch(System.Reflection.TargetInvocationException te)
         {
            throw new BSTierException("Failed Saving Session Query params",  te);
         }
         catch(SystemException se)
         {
            throw new BSTierException("Failed Saving Session Query Params",  se);
         }
      }
	}
}
