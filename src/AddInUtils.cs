/*
 * Helpers for building SQL text and display labels: two methods turn an ArrayList into a
 * parenthesized IN list, numbers as they are and strings single-quoted with inner quotes doubled,
 * a lookup turns sample type codes into text, and a struct carries one analyte column's ordinal
 * and name with optional mass details and a tag.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Text;

using Topos.ToposApplication;
using Topos.TPDataTier;
using Topos.ToposDBConnection;
using Topos.ToposExceptions;

namespace IxvaLio.Data {
	public class AddInUtils {

		//build sample part of Where clause in sql
		public static string BuildWhereList(ArrayList list) {
			StringBuilder sb = new StringBuilder();
			// An empty list yields null rather than "()", so callers must handle null or check
			// Count first, as AccessSample.GetSessionData does; for example [3, 7] gives "(3,7) "
			// with a trailing space.
			if (list.Count > 0) {
				sb.Append("(");
				sb.AppendFormat("{0}", list[0]);
				for (int i = 1; i < list.Count; i++) {
					sb.AppendFormat(",{0}", list[i]);
				}
				sb.Append(") ");
				return sb.ToString();
			}
			return null;
		}

		//build sample part of Where clause in sql 
		public static string BuildWhereListStr(ArrayList list) {
			StringBuilder sb = new StringBuilder();
			if (list.Count > 0) {
				sb.Append("(");
				// Each value is wrapped in single quotes after any quote inside it is doubled, so
				// ["a'b", "c"] gives "('a''b','c') "; a null element becomes ''.
				sb.AppendFormat("'{0}'", EscapeQuotes(list[0]));
				for (int i = 1; i < list.Count; i++) {
					sb.AppendFormat(",'{0}'", EscapeQuotes(list[i]));
				}
				sb.Append(") ");
				return sb.ToString();
			}
			return null;
		}

		private static string EscapeQuotes(object value) {
			if (value == null) {
				return null;
			}
			return value.ToString().Replace("'", "''");
		}

		// convert SampleType to text
		public static string ConvertSampleType(int sTypeIdx) {
			string sampleType;
			// Only codes 2 and 4 get labels; any other code, for example 5, comes back as its
			// digits "5".
			switch (sTypeIdx) {
				case 2: 
					sampleType = "Calib Standard";
					break;
				case 4:
					sampleType = "Unknown";
					break;
				default:
					sampleType = sTypeIdx.ToString();
					break;
			}
			return sampleType;
		}
	}

	public struct AnalyteDBField {

		private int mOrdinal;
		private string mAnalyteName;

		private string mMass;
		private string mAnalyte;
		private string mIntegralMass;

		private object mTag;

		public AnalyteDBField(int ordinal, string analyteName)	{
			mOrdinal = ordinal;
			mAnalyteName = analyteName;

			mMass = null;
			mAnalyte = null;
			mIntegralMass = null;

			mTag = null;
		}

		public AnalyteDBField(int ordinal, string analyteName, string mass, string analyte, string integralMass)	{
			mOrdinal = ordinal;
			mAnalyteName = analyteName;

			mMass = mass;
			mAnalyte = analyte;
			mIntegralMass = integralMass;

			mTag = null;
		}

		public int GetOrdinal {
			get {return mOrdinal;}
		}
		public string GetAnalyteName {
			get {return mAnalyteName;}
		}
		public string Mass {
			get {return mMass;}
			set {mMass = value;}
		}
		public string Analyte {
			get {return mAnalyte;}
			set {mAnalyte = value;}
		}
		public string IntegralMass {
			get {return mIntegralMass;}
			set {mIntegralMass = value;}
		}
		public object Tag {
			get {return mTag;}
			set {mTag = value;}
		}
	}//end struct
} //end namespace
