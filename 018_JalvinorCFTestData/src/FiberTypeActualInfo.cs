/*
 * Describes one fiber type with its GIR value per wavelength, plus helpers that map fiber types to
 * rule name suffixes and back. GetGIR falls back to GIRMaxValue for unknown wavelengths, and
 * SetGIR only changes wavelengths already present. The shared GIRDefValues table is filled the
 * first time an instance is built through the name-and-values constructor.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.TestData
{
	public class FiberTypeActualInfo : TestDataBase
	{
		#region Constants

		/// <summary>
		/// Allowed GIR range; GetGIR also returns the upper bound when a wavelength has no value.
		/// </summary>
		public const float GIRMinValue = 1.40f;
		public const float GIRMaxValue = 1.60f;
		public const float GIRDefValue850 = 1.496f;
		public const float GIRDefValue1300 = 1.491f;
		public const float GIRDefValue1310 = 1.4677f;
		public const float GIRDefValue1550 = 1.4682f;
		public const float GIRValue_850_OM2_50 = 1.49f;
		public const float GIRValue1300_OM2_50 = 1.486f;

		#endregion // Constants

		#region Static
		/// <summary>
		/// Shared by all instances and null until the first name-and-values construction fills it
		/// with four default wavelengths; the copy constructor does not fill it.
		/// </summary>
		public static SortedList<int, float> GIRDefValues;
		#endregion // Static

		#region Fields
		private string msName;
		private FiberTypeActual mFiberTypeActual;
		private SortedList<int, float> mGIRValues;
		#endregion // Fields

		#region Construction
		public FiberTypeActualInfo()
			: this(string.Empty, FiberTypeActual.None, new SortedList<int,float>())
		{
		}

		/// <summary>
		/// Copies the given values into a new list, so later changes to the caller's list do not
		/// affect this instance.
		/// </summary>
		public FiberTypeActualInfo(string name, FiberTypeActual fta, SortedList<int, float> values)
		{
			msName = name;
			mFiberTypeActual = fta;
			int nCount = values.Count;
			mGIRValues = new SortedList<int, float>(nCount);

			foreach (KeyValuePair<int, float> kvp in values)
			{
				mGIRValues.Add(kvp.Key, kvp.Value);
			}

			//	build this dictionary list when the first fiber type is created.
			if (FiberTypeActualInfo.GIRDefValues == null)
			{
				GIRDefValues = new SortedList<int,float>();
				GIRDefValues.Add(850, GIRDefValue850);
				GIRDefValues.Add(1300, GIRDefValue1300);
				GIRDefValues.Add(1310, GIRDefValue1310);
				GIRDefValues.Add(1550, GIRDefValue1550);
			}
		}

		/// <summary>
		/// A null GIR list in the source stays null here; otherwise entries are copied pairwise by
		/// index, since SortedList keeps Keys and Values aligned.
		/// </summary>
		public FiberTypeActualInfo(FiberTypeActualInfo fiberTypeInfo)
			: base(fiberTypeInfo)
		{
			msName = fiberTypeInfo.msName;
			mFiberTypeActual = fiberTypeInfo.mFiberTypeActual;
			if (fiberTypeInfo.mGIRValues != null)
			{
				mGIRValues = new SortedList<int, float>(fiberTypeInfo.mGIRValues.Count);
				for (int i = 0; i < fiberTypeInfo.mGIRValues.Count; i++)
				{
					mGIRValues.Add(fiberTypeInfo.mGIRValues.Keys[i], fiberTypeInfo.mGIRValues.Values[i]);
				}
			}
		}
		#endregion // Construction

		#region Properties
		public string Name { get { return msName; } set { msName = value; } }
		public FiberTypeActual FTA { get { return mFiberTypeActual; } set { mFiberTypeActual = value; } }
		public SortedList<int, float> GIRValues { get { return mGIRValues; } set { mGIRValues = value; } }
		/// <summary>
		/// Returns a new list on each call, in ascending wavelength order.
		/// </summary>
		public List<int> Wavelengths { get { return new List<int>(mGIRValues.Keys); } }
		public bool IsUserDefined
		{
			get
			{
				return (mFiberTypeActual == FiberTypeActual.SMUser
					|| mFiberTypeActual == FiberTypeActual.MMUser
					|| mFiberTypeActual == FiberTypeActual.MMUser50_125um
					|| mFiberTypeActual == FiberTypeActual.MMUser62_5_125um);
			}
		}

		#endregion // Proerties
		#region Methods

		/// <summary>
		/// Example: a type with 850 and 1300 values, asked for 1310, returns 1.60 rather than a
		/// default value.
		/// </summary>
		public float GetGIR(int wavelength)
		{
			if (mGIRValues.ContainsKey(wavelength))
			{
				return mGIRValues[wavelength];
			}
			return FiberTypeActualInfo.GIRMaxValue;
		}

		/// <summary>
		/// Unknown wavelengths are ignored, so new wavelengths come only from the constructor or
		/// the GIRValues setter.
		/// </summary>
		public void SetGIR(int wavelength, float gir)
		{
			if (mGIRValues.ContainsKey(wavelength))
			{
				mGIRValues[wavelength] = gir;
			}
		}

		[Obsolete("Use the copy constructor instead")]
		public void CopyTo(FiberTypeActualInfo dest)
		{
			// A null destination is ignored; existing destination values are cleared before
			// copying.
			if (dest == null)
			{
				return;
			}

			dest.msName = this.msName;
			dest.mFiberTypeActual = this.mFiberTypeActual;
			dest.GIRValues.Clear();
			foreach (KeyValuePair<int, float> kvp in mGIRValues)
			{
				dest.GIRValues.Add(kvp.Key, kvp.Value);
			}
		}

		#endregion // Methods

		#region TestDataBase Overrides

		/// <summary>
		/// Key is the fiber type alone, so two entries with the same type share a key.
		/// </summary>
		protected override string MakeKey()
		{
			return FTA.ToString();
		}

		public override string Key { get { return MakeKey(); } }
		#endregion // TestDataBase Overrides

		#region Static Support Methods

		public static bool Is62_5_125um(FiberTypeActual fta)
		{
			return (fta == FiberTypeActual.OM1_62_5_125um || fta == FiberTypeActual.MMUser62_5_125um);
		}

		/// <summary>
		/// Excludes OM3 and OM4, which have their own laser-optimized checks, unlike Rule.Is50um.
		/// </summary>
		public static bool Is50_125um(FiberTypeActual fta)
		{
			return (fta == FiberTypeActual.OM2_50_125um || fta == FiberTypeActual.MMUser50_125um);
		}

		public static bool IsLaserOptimized(FiberTypeActual fta)
		{
			return (fta == FiberTypeActual.OM3_LaserOptimized_50_125um);
		}

		public static bool IsLaserOptimized4(FiberTypeActual fta)
		{
			return (fta == FiberTypeActual.OM4_LaserOptimized_50_125um);
		}

		/// <summary>
		/// Reads the text after the last hyphen. Example: "TIA-568-C-62.5" yields "62.5" and
		/// matches; a name with no hyphen, a hyphen only at the start or a trailing hyphen returns
		/// false.
		/// </summary>
		public static bool Is62_5_125um(string ruleName)
		{
			int nSplit = ruleName.LastIndexOf("-");
			if (nSplit > 0 && nSplit < ruleName.Length - 1)
			{
				string key = ruleName.Substring(nSplit += 1);
				return (key == "62.5");
			}
			return false;
		}

		public static bool Is50_125um(string ruleName)
		{
			int nSplit = ruleName.LastIndexOf("-");
			if (nSplit > 0 && nSplit < ruleName.Length - 1)
			{
				string key = ruleName.Substring(nSplit += 1);
				return (key == "50");
			}
			return false;
		}

		/// <summary>
		/// This suffix match ignores case, so "-lo" and "-LO" both match, while the numeric
		/// suffixes must match exactly.
		/// </summary>
		public static bool IsLaserOptimized(string ruleName)
		{
			int nSplit = ruleName.LastIndexOf("-");
			if (nSplit > 0 && nSplit < ruleName.Length - 1)
			{
				string key = ruleName.Substring(nSplit += 1);
				return (key.ToLower() == "lo");
			}
			return false;
		}

		public static bool IsLaserOptimized4(string ruleName)
		{
			int nSplit = ruleName.LastIndexOf("-");
			if (nSplit > 0 && nSplit < ruleName.Length - 1)
			{
				string key = ruleName.Substring(nSplit += 1);
				return (key.ToLower() == "lo4");
			}
			return false;
		}

		/// <summary>
		/// Produces the suffixes the string checks above recognize. Example: OM3 gives "LO", and
		/// IsLaserOptimized accepts a name ending in "-LO". Other types get an empty string.
		/// </summary>
		public static string GetKeySuffix(FiberTypeActual fta)
		{
			if (Is50_125um(fta))
			{
				return "50";
			}

			if (Is62_5_125um(fta))
			{
				return "62.5";
			}

			if (IsLaserOptimized(fta))
			{
				return "LO";
			}

			if (IsLaserOptimized4(fta))
			{
				return "LO4";
			}

			return string.Empty;
		}

		/// <summary>
		/// Keeps only the 50 um, 62.5 um, OM3 and OM4 types; any other type, such as MMUser or
		/// SMUser, maps to None.
		/// </summary>
		public static FiberTypeActual GetFTASpecial(FiberTypeActual specFibertype)
		{
			if (Is50_125um(specFibertype) ||
				Is62_5_125um(specFibertype) ||
				IsLaserOptimized(specFibertype) ||
				IsLaserOptimized4(specFibertype))
			{
				return specFibertype;
			}

			return FiberTypeActual.None;
		}

		#endregion // Support Methods
	}
}
