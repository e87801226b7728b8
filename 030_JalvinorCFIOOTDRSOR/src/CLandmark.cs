using System;

namespace Jalvinor.CF.IO.OTDR.SOR
{
	/// <summary>
	/// A Landmark from a landmark block from a SOR file.
	/// </summary>
	public class CLandmark : Jalvinor.CF.IsDirtyObject
	{
		private short msnNumber;
		private string msCode;
		private int mnLocation;
		private short msnEventNumber;
		private int mnGPSLongitude;
		private int mnGPSLatitude;
		private short msnFiberCorrection;
		private int mnMarkerEntering;
		private int mnMarkerLeaving;
		private string msLeavingUnits;
		private short msnModeFieldDiaLeaving;
		private string msComment;


		public CLandmark()
		{
		}


		/// <summary>
		/// Normalized Index Number of Reference Location Landmark
		/// </summary>
		public short Number
		{
			get{ return this.msnNumber; }
			set{ 
				if (value != this.msnNumber)
				{
					this.msnNumber = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Originally assigned according to location, current code communicates to
		/// human readers what landmark is at current location
		/// </summary>
		public string Code
		{
			get{ return this.msCode; }
			set{ if (value != this.msCode)
				{
					this.msCode = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Distance from the launch end of the fiber to the center of the fault, if the
		/// fault is on that end with no event dead zone, or to the beginning of the
		/// fault if the fault is on that end and is beyond the event equipment dead
		/// zone.  No fault measured from far end
		/// </summary>
		public int Location
		{
			get{ return this.mnLocation; }
			set{ if (value != this.mnLocation)
				{
					this.mnLocation = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Index into Key Events Block (mapblock no. 3)
		/// </summary>
		public short EventNumber
		{
			get{ return this.msnEventNumber; }
			set{ if (value != this.msnEventNumber)
				{
					this.msnEventNumber = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// GPS Longitude Marker Entering Event
		/// </summary>
		public int GPSLongitude
		{
			get{ return this.mnGPSLongitude; }
			set{ if (value != this.mnGPSLongitude)
				{
					this.mnGPSLongitude = value;
					this.IsDirty = true;
				}
			}
		}
		
		/// <summary>
		/// GPS Latitude Marker Entering Event
		/// </summary>
		public int GPSLatitude
		{
			get{ return this.mnGPSLatitude; }
			set{ if (value != this.mnGPSLatitude)
				{
					this.mnGPSLatitude = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Fiber Length Correction Offset at readout landmark in meters
		/// </summary>
		public short FiberCorrection
		{
			get{ return this.msnFiberCorrection; }
			set{ if (value != this.msnFiberCorrection)
				{
					this.msnFiberCorrection = value;
					this.IsDirty = true;
				}
			}
		}
		
		/// <summary>
		/// Marker position index (km ECL) of fault on entering side
		/// </summary>
		public int MarkerEntering
		{
			get{ return this.mnMarkerEntering; }
			set{ if (value != this.mnMarkerEntering)
				{
					this.mnMarkerEntering = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Marker position index (km ECL) of fault on leaving side
		/// </summary>
		public int MarkerLeaving
		{
			get{ return this.mnMarkerLeaving; }
			set{ if (value != this.mnMarkerLeaving)
				{
					this.mnMarkerLeaving = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Distance measurement units of leaving side loss measurements 
		/// "mt" for meters, "ft" for feet (ANSI standard)
		/// </summary>
		public string LeavingUnits
		{
			get{ return this.msLeavingUnits; }
			set{ if (value == null)
					throw new ArgumentException("LeavingUnits cannot be null.", "LeavingUnits");
				if (value != this.msLeavingUnits)
				{
					this.msLeavingUnits = value;
					this.IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Measured mode field diameter at leaving light level in um at reference
		/// wavelength (supplies with separate mode field block)
		/// </summary>
		public short ModeFieldDiaLeaving
		{
			get{ return this.msnModeFieldDiaLeaving; }
			set{ if (value != this.msnModeFieldDiaLeaving)
				{
					this.msnModeFieldDiaLeaving = value;
					this.IsDirty = true;
				}
			}
		}
		
		/// <summary>
		/// User defined comment
		/// </summary>
		public string Comment
		{
			get{ return this.msComment; }
			set{ if (value != this.msComment)
				{
					this.msComment = value;
					this.IsDirty = true;
				}
			}
		}
	}

	/// <summary>
	/// Collection of CLandmark objects.
	/// </summary>
	public class CLandmarks : Jalvinor.CF.IsDirtyObjectCollectionBase
	{
		public CLandmarks()
		{
		}

		public CLandmark this[int index] 
		{
			get { return (CLandmark)this.List[index]; }
		}

		public int Add(CLandmark oLandmark)
		{
			return base.Add(oLandmark);
		}

		public void Remove(CLandmark oLandmark)
		{
			base.Remove(oLandmark);
		}

		/// <summary>
		/// Returns the type of object stored in the collection.
		/// </summary>
		/// <returns>The type of object stored in the collection.</returns>
		public override System.Type GetElementType() 
		{
			return typeof(CLandmark);
		}
	}
}
