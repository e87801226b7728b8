/*
 * Holds test data for an instrument that carries a JobClass. The job is created empty with each
 * instance, and Key is rebuilt by MakeKey on every read rather than stored.
 */
using System;
using System.Xml.Serialization; // needed for Serializable
using System.Xml;
using System.Security.Cryptography;

using Jalvinor.CF.Hardware;
using Jalvinor.CF.IO;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;

namespace Jalvinor.CF.Instrument.Logic
{
	public class InstrumentData : TestDataBase
	{
    #region Properties (2)

		public JobClass Job
		{
			get { return mJob; }
			set { mJob = value; }
		}

    public override string Key
    {
      get
      {
        return MakeKey();
      }
    }


    #endregion Properties 

    #region Member Variables (1)

    /// <summary>
    /// Starts as a new JobClass, so Job is non-null until a caller assigns null.
    /// </summary>
    protected JobClass mJob = new JobClass(); 

    #endregion Member Variables 

    #region Constructors (1)

    public InstrumentData()
    {
		}

    #endregion Constructors 

  }
}
