/*
 * Draws a print-report table of optical loss results for the fiber that an OTDR trace belongs to.
 * Render finds the loss record by the trace's fiber number, builds one row per linked measurement
 * (wavelength plus loss in each direction), and draws it through TableEx, saving the drawn height
 * in mnRenderedHeight.
 */
using System;
using System.Drawing;
using Jalvinor.CF.OPM.Logic;
using Jalvinor.CF.OTDR.Logic;

namespace Trace_Net
{
	public class OLTSDataTableElement : Jalvinor.Reporting.FixedVerticalFlowElement
	{
		public OLTSDataTableElement( CTrace otdrData, COPMDataReport oltsData )
		{
			mOLTSData = oltsData;
			mTrace = otdrData;
		}
		public override bool Render( System.Drawing.Point location, int MaxWidth, int MaxHeight, System.Drawing.Graphics gfx, bool preRender )
		{
			int index = 0;
			// With no loss data or no matching record, nothing is drawn and mnRenderedHeight keeps
			// its previous value, yet Render still returns true.
			if( mOLTSData != null )
			{
				CRecord record = mOLTSData.Records.GetRecord( (int)mTrace.FiberNumber, out index );
				if( record != null )
				{
					string[] headers = new string[3];
					string[,] data = new string[record.LinkedMeasurements.Count, 3];
					headers[0] = Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_OLTS_Header_Wavelength;
					headers[1] = string.Format( Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_OLTS_Header_Loss, mTrace.EndOneSite, mTrace.EndTwoSite );
					// The second loss column reverses the site order, matching ZToAValue in the
					// rows below.
					headers[2] = string.Format( Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_OLTS_Header_Loss, mTrace.EndTwoSite, mTrace.EndOneSite );
					for( int i = 0; i < record.LinkedMeasurements.Count; i++ )
					{
						data[i, 0] = string.Format( Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Format_DistAndUnit, record.LinkedMeasurements[i].Wavelength, Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Unit_Nanometer );
						data[i, 1] = FormatDisplayMeasurement( record.LinkedMeasurements[i].AToZValue );
						data[i, 2] = FormatDisplayMeasurement( record.LinkedMeasurements[i].ZToAValue );
					}
					Jalvinor.Reporting.TableEx newTable = new Jalvinor.Reporting.TableEx( data );
					newTable.Header = headers;
					newTable.RightAlignValues = false;
					newTable.CenterAlignValues = true;
					// Inset by 50 pixels on each side: a MaxWidth of 600 gives a 500-wide table
					// starting at X + 50.
					Rectangle newLocation = new Rectangle( location.X + 50, location.Y, MaxWidth - 100, 30 );
					mnRenderedHeight = newTable.DrawTable( newLocation, gfx, Jalvinor.Reporting.TableEx.Modes.Render );
				}
			}
			return true;
		}
		public static string FormatDisplayMeasurement( DisplayMeasurement oMeasurment )
		{
			string unit = string.Empty;
			// The unit text is only added for no-reference readings; otherwise the value is
			// followed by a single trailing space.
			if( oMeasurment.NoReference )
			{
				unit = string.Format( Jalvinor.Reporting.FiberOpticSummary.Properties.Resources.Print_OLTS_Units_dBm_NoRef, oMeasurment.Units );
			}
			return string.Format( "{0} {1}", oMeasurment.Value, unit );
		}
		private COPMDataReport mOLTSData;
		private CTrace mTrace;
	}
}
