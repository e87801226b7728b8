/*
 * Shared helpers for the block classes. They convert loss-technique codes to and from the enum,
 * build a six-character event code from an event and apply a code back to an event, and create an
 * event from a stored key event. They also read, write and measure the null-terminated UTF-8
 * strings used in every block.
 */
using System;
using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;

namespace Jalvinor.CF.IO.OTDR.SOR
{
	/// <summary>
	/// Contains shared methods and other cruft.
	/// </summary>
	public abstract class SORUtil
	{
		#region Constructor
	
		/// <summary>
		/// Prevents a default instance of the SOR class from being created.
		/// </summary>
		protected SORUtil()
		{
		}
		#endregion
		
		
		#region Methods

		/// <summary>
		/// Maps the two-letter codes to the enum. Any other code, or any other enum value in the
		/// overload below, throws UnrecognizedFormatException.
		/// </summary>
		static internal LossMethodTechnique ConvertLossTechnique (string sTechnique)
		{
			switch(sTechnique)
			{
				case "2P":
					return LossMethodTechnique.TwoPoint;
				case "LS":
					return LossMethodTechnique.LeastSquare;
				case "OT":
					return LossMethodTechnique.OTDR;
				default:
					throw new UnrecognizedFormatException();
			}
		}
		static internal string ConvertLossTechnique (LossMethodTechnique eTechnique)
		{
			switch(eTechnique)
			{
				case LossMethodTechnique.TwoPoint:
					return "2P";
				case LossMethodTechnique.LeastSquare:
					return "LS";
				case LossMethodTechnique.OTDR:
					return "OT";
				default:
					throw new UnrecognizedFormatException();
			}
		}
		/// <summary>
		/// Example: a software-created end-of-fiber event with reflectance -40 on a trace whose
		/// threshold is -50 gives "1E9999", since -40 is above -50 and nonzero. A plain event at or
		/// below the threshold gives "0A9999".
		/// </summary>
		static internal string CreateCodeFromEvent (CEvent oEvent)
		{
            string sCode = String.Empty;

			// Populate Type
			string sType = "A";
			if (oEvent.Type == EventTypes.EndOfFiber && oEvent.SoftwareCreated == false)
				sType = "D";
			else if (oEvent.SoftwareCreated == true)
			{
				if (oEvent.Type == EventTypes.EndOfFiber)
					sType = "E";
				else
					sType = "F";
			}

			if (oEvent.Reflectance > oEvent.Trace.ReflThreshold && oEvent.Reflectance != 0.0)
				sCode = "1" + sType + "9999";
			else
				sCode = "0" + sType + "9999";

			return sCode;


		}

		/// <summary>
		/// Only the second character is read, so the code needs at least two characters or
		/// Substring throws. Example: "1F9999" on a two-point event becomes a splice marked
		/// software-created. Codes D, A and M leave SoftwareCreated as it was.
		/// </summary>
		static internal void SetStatesFromEventCode(CEvent oEvent, string sEventCode)
		{
			string sType = sEventCode.Substring(1,1);
			if(sType == "E" || sType == "D")
				oEvent.Type = EventTypes.EndOfFiber;
			else if((sType == "F" || sType == "A" || sType == "M") && oEvent.LossMeasurementTech == LossMethodTechnique.TwoPoint)
					oEvent.Type = EventTypes.Splice;
			else oEvent.Type = EventTypes.Event;

			if(sType == "D" || sType == "A" || sType == "M")
			{
				oEvent.UserEdited = false;
			}
			else if(sType == "E" || sType == "F")
			{
				oEvent.SoftwareCreated = true;
				oEvent.UserEdited = false;
			}
			else
			{
				oEvent.SoftwareCreated = false;
				oEvent.UserEdited = false;
			}
		}
		
		static internal CEvent CreateEventFromKeyEvent(CKeyEvent oKeyEvent, CTrace oTrace)
		{
            CEvent oEvent = new CEvent(oTrace);
			oEvent.Comment = oKeyEvent.Comment;

			oEvent.AttenuationCoef = oKeyEvent.AttenuationCoef;
			// Stored values are in thousandths: an EventLoss of 350 gives 0.35. A reflectance of
			// 45000 or -45000 both give -45, because the sign is forced negative.
			oEvent.Loss = System.Convert.ToDouble(oKeyEvent.EventLoss) / 1000;
			oEvent.Reflectance = - System.Math.Abs(System.Convert.ToDouble(oKeyEvent.EventReflectance) / 1000);
			oEvent.LossMeasurementTech=  ConvertLossTechnique(oKeyEvent.LossMeasurementTech);
			oEvent.Location.Time = oKeyEvent.PropagationTime;
			// This runs after LossMeasurementTech is set, because the choice between splice and
			// event reads it.
			SetStatesFromEventCode(oEvent, oKeyEvent.EventCode);
			return oEvent;
		}
		
		static internal string ParseSORString(byte[] RawData, ref int nIndex)
		{
			// Counts bytes up to the first zero or the end of the array. The index then skips the
			// string and its terminator.
			int nLength = ParseSORStringLength(RawData, ref nIndex);
			string sData = System.Text.Encoding.UTF8.GetString(RawData, nIndex, nLength);

			// Increment index
			nIndex +=nLength + 1;
			// BuildSORString writes a lone space for an empty string, so this turns it back into
			// an empty string.
			if (sData == " " || sData == null || sData == "\0")
				return String.Empty;
			else
				return sData;
		}
		
		static internal int ParseSORStringLength(byte[] RawData, ref int nIndex)
		{
			int nLength = 0;
			int i = nIndex;
			// Parse String
			for (i = nIndex; i < RawData.Length; i++) 
			{
				if (RawData[i] == 0) 
				{
					break;
				}
				nLength ++;
			}
			return nLength;
		}
		static internal void BuildSORString(string sData, byte[] RawData, ref int nIndex)
		{
			// Empty or null strings become a single space, so every string field takes at least
			// two bytes. Only the text bytes are written, and the index steps over the terminator
			// position without writing to it.
			if (sData == null || sData.Length == 0)
				sData = " ";
			System.Text.Encoding.UTF8.GetBytes(sData, 0, sData.Length, RawData, nIndex);
			nIndex += SORStringLength(sData);
		}
		
		static internal int SORStringLength(string sData)
		{
			if (sData == null || sData.Length == 0)
				sData = " ";
			// Example: "ABC" needs 4 bytes, an empty string needs 2, and a two-byte UTF-8
			// character counts as 2.
			return System.Text.Encoding.UTF8.GetByteCount(sData) + 1;
		}
		#endregion
	}
}
