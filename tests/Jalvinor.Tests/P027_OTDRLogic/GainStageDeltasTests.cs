using System;
using System.IO;
using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;
using Xunit;

namespace Jalvinor.Tests.P027
{
	public class GainStageDeltasTests
	{
		[Fact]
		public void SetDeltasReadsSettingsFileNextToAssembly()
		{
			string name = "P027_GainStageDeltasTest.ini";
			// The test bin, where the 027 assembly is loaded from (Location may be a shadow copy).
			string bin = Path.GetDirectoryName(new Uri(typeof(GainStageDeltas).Assembly.CodeBase).LocalPath);
			string path = Path.Combine(bin, name);
			File.WriteAllText(path, "[MTI]\nGainDelta1_2 = 1234\n");
			try
			{
				GainStageDeltas d = new GainStageDeltas(name, CFAppSettings.FileTypes.INI);
				Assert.Equal(7079, d.GetDelta(1, 2));
				d.SetDeltas();
				Assert.Equal(1234, d.GetDelta(1, 2));
			}
			finally
			{
				File.Delete(path);
			}
		}
	}
}
