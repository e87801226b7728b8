#pragma warning disable 1591

using System;
using System.Diagnostics;

using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;
using System.Text;
using Jalvinor.CF.IO;

namespace Jalvinor.CF.IO.OTDR.SOR
{
	public abstract class SORUtil
	{
		internal static LossMethodTechnique ConvertLossTechnique(string sTechnique)
		{
			switch( sTechnique )
			{
				case "2P":
					return LossMethodTechnique.TwoPoint;
				case "LS":
					return LossMethodTechnique.LSA;
				case "OT":
					return LossMethodTechnique.Other;
			}
			throw new UnrecognizedFormatException();
		}

		internal static string ConvertLossTechnique(LossMethodTechnique eTechnique)
		{
			switch( eTechnique )
			{
				case LossMethodTechnique.TwoPoint:
					return "2P";
				case LossMethodTechnique.LSA:
					return "LS";
				case LossMethodTechnique.Other:
					return "OT";
			}
			throw new UnrecognizedFormatException();
		}

		internal static string CreateCodeFromEvent(CEvent oEvent)
		{
			string sCode = string.Empty;
			string sManOrSoft = "A";

			if( !oEvent.SoftwareCreated )
			{
				if( oEvent.Type == EventTypes.End )
					sManOrSoft = "D";
			}
			else
			{
				if( oEvent.Type == EventTypes.End )
					sManOrSoft = "E";
				else
					sManOrSoft = "F";
			}

			if( oEvent.Reflectance > oEvent.Trace.ReflThreshold && oEvent.Reflectance != 0.0)
				sCode = "1" + sManOrSoft + "9999";
			else
				sCode = "0" + sManOrSoft + "9999";
			
			return sCode;
		}

		internal static void SetStatesFromEventCode(CEvent oEvent, string sEventCode)
		{
			string sEventType = sEventCode.Substring(1, 1);
			switch( sEventType )
			{
				case "E":
				case "D":
					oEvent.Type = EventTypes.End;
					break;
				case "F":
				case "A":
				case "M":
					if( oEvent.LossMeasurementTech == LossMethodTechnique.TwoPoint )
						oEvent.Type = EventTypes.TwoPoint;
					else
						oEvent.Type = EventTypes.Single;
					break;
				default:
					oEvent.Type = EventTypes.Single;
					break;
			}

			switch( sEventType )
			{
				case "D":
				case "A":
				case "M":
					oEvent.UserEdited = false;
					break;
				case "E":
				case "F":
					oEvent.SoftwareCreated = true;
					oEvent.UserEdited = false;
					break;
				default:
					oEvent.SoftwareCreated = false;
					oEvent.UserEdited = false;
					break;
			}
		}

		internal static CEvent CreateEventFromKeyEvent(CKeyEvent oKeyEvent, CTrace oTrace)
		{
			CEvent oEvent = new CEvent(oTrace);

			oEvent.Comment = oKeyEvent.Comment;
			oEvent.AttenuationCoef = oKeyEvent.AttenuationCoef;
			oEvent.Loss = Convert.ToDouble(oKeyEvent.EventLoss)/1000;
			oEvent.Reflectance = -Math.Abs(Convert.ToDouble(oKeyEvent.EventReflectance)/1000);
			oEvent.LossMeasurementTech = ConvertLossTechnique(oKeyEvent.LossMeasurementTech);
			oEvent.Location.Time = oKeyEvent.PropagationTime;

			SetStatesFromEventCode(oEvent, oKeyEvent.EventCode);

			return oEvent;
		}

		internal static string ParseSORString(byte[] RawData, ref int nIndex)
		{
			int nStringLength = ParseSORStringLength(RawData, ref nIndex);

			string sData = Encoding.UTF8.GetString(RawData, nIndex, nStringLength);
			nIndex += nStringLength + 1;
			if(sData == " " || sData == null || sData == "\0")
				return string.Empty;

			return sData;
		}

		internal static int ParseSORStringLength(byte[] RawData, ref int nIndex)
		{
			int nStringLength = 0;

			// Find the actual length of the string being parsed.  Since we don't know how long it is in advance
			// we have to find the 0 at the end of the string.  Once we find the 0 we'll return our results.
			for(int nNullIndex = nIndex; nNullIndex < RawData.Length; nNullIndex++)
			{
				if(RawData[nNullIndex] == 0)
				{
					/* Works around the case where a blank SOR string (" " + null terminator)
					 * is missing the normal space character.  A valid null character shouldn't
					 * be missing the space character, but this can happen due to bugs/deviations
					 * from the SOR specification in other OTDR manufacturer's equipment and
					 * in some legacy SOR files.
					 */
					if( nStringLength == 0 && nNullIndex + 1 < RawData.Length && RawData[nNullIndex + 1] == 0 )
						return 1;

					break;
				}

				nStringLength++;
			}
			return nStringLength;
		}

		/// <summary>
		/// Fills RawData starting at nIndex with sData in V2 SOR String data format.
		/// </summary>
		/// <param name="sData">String to place in RawData.</param>
		/// <param name="RawData">Raw array to be filled.</param>
		/// <param name="nIndex">Index in RawData to fill at.  This is an in/out param where argument is index
		/// to fill RawData, and after the function return is the new index value.</param>
		internal static void BuildSORString(string sData, byte[] RawData, ref int nIndex)
		{ 
			if(sData == null || sData.Length == 0)
				sData = " ";

			Encoding.UTF8.GetBytes(sData, 0, sData.Length, RawData, nIndex);
			nIndex += SORStringLength(sData);
		}

		internal static int SORStringLength(string sData)
		{
			if(sData == null || sData.Length == 0)
				sData = " ";

			return Encoding.UTF8.GetByteCount(sData) + 1;
		}
	}
}
#pragma warning restore 1591
