using System.Collections;

using Topos.ToposExceptions;
using Topos.TPDataTier;
using Sherpa.BSTierInterface;
using Sherpa.DataTierInterface;

// this virtual sample is temporary used to replace real sample data for Access database.
namespace IxvaLio.Data {
	/// <summary>
	/// Holds one sample's results: the element lists are kept parallel, so index i in the name,
	/// units, average, std-dev and RSD lists must all refer to the same element.
	/// </summary>
	public class VirtualSample {

		private string mName; //sample name

		private string mDate; //for another addin, used as SaveTime in seconds
		private string mStatus; //for another addin, used as KeyInst
		private string mComment;//for another addin, used as comment
		private string mSampleType;

		private ArrayList mEleNameList; //of type string
		private ArrayList mEleUnitsList; //of type string
		private ArrayList mEleAvgConcList; //of type string
		private ArrayList mEleStdDevList; //of type string
		private ArrayList mEleRSDList; //of type string

		private ArrayList mEleRepList; //of type struct Reading.

		public VirtualSample() {
			mEleNameList = new ArrayList();
			mEleUnitsList = new ArrayList();
			mEleAvgConcList = new ArrayList();
			mEleStdDevList = new ArrayList();
			mEleRSDList = new ArrayList();

			mEleRepList = new ArrayList();
		}

		public string SampleName	{
			get {return mName;}
			set {mName = value;}
		}
		public string Date	{
			get {return mDate;}
			set {mDate = value;}
		}
		public string Status	{
			get {return mStatus;}
			set {mStatus = value;}
		}
		public string Comment	{
			get {return mComment;}
			set {mComment = value;}
		}
		public string SampleType	{
			get {return mSampleType;}
			set {mSampleType = value;}
		}
		public ArrayList EleNameList {
			get {return mEleNameList;}
		}
		public ArrayList EleUnitsList {
			get {return mEleUnitsList;}
		}
		public ArrayList EleAvgConcList {
			get {return mEleAvgConcList;}
		}
		public ArrayList EleStdDevList {
			get {return mEleStdDevList;}
		}
		public ArrayList EleRSDList {
			get {return mEleRSDList;}
		}
		/// <summary>
		/// Each call adds one repeat; repList should hold one concentration string per element, in
		/// the same order as EleNameList, because GetRepConc indexes it by element index.
		/// </summary>
		public void AddEleRep(int repNum, string time, ArrayList repList) {
			Reading r = new Reading();
			r.RepNum = repNum;
			r.Time = time;
			r.RepeatList = repList;
			mEleRepList.Add(r);
		}
		public ArrayList GetEleRepList(int index) {
			Reading r = (Reading)mEleRepList[index];
			return r.RepeatList;
		}
		public int GetNumRepeats() {
			return mEleRepList.Count;
		}
		public int GetRepNumber(int index) {
			Reading r = (Reading)mEleRepList[index];
			return r.RepNum;
		}
		public string GetRepTime(int index) {
			Reading r = (Reading)mEleRepList[index];
			return r.Time;
		}
		/// <summary>
		/// Throws if repIdx is past GetNumRepeats() or eleIdx is past that repeat's list.
		/// </summary>
		public string GetRepConc(int repIdx, int eleIdx) {
			Reading r = (Reading)mEleRepList[repIdx];
			return (string)r.RepeatList[eleIdx];
		}
		/// <summary>
		/// Clears results and repeats but keeps names, units and the header fields, so a sample can
		/// be reloaded with the same element layout.
		/// </summary>
		public void ResetData() {
			mEleAvgConcList.Clear();
			mEleStdDevList.Clear();
			mEleRSDList.Clear();
			mEleRepList.Clear();
		}

		//help struct
		public struct Reading {			
			public int RepNum;
			public string Time;
			/// <summary>
			/// Not copied: the caller's list is stored as given, so later edits to it show up here.
			/// </summary>
			public ArrayList RepeatList;//of type string represents Concentration
		}
	}//end class
} //end namespace
