/*
 * Parses a script, saves it over itself with SaveFile, then parses the saved file again. The
 * per-command Ask, AskMessage and VerboseOverride attributes must still be there after the save.
 */
using System.IO;
using Jalvinor.CF.Instrument.Logic;
using Xunit;

namespace Jalvinor.Tests.P028
{
    public class JalvinorScriptParserTests
    {
        [Fact]
        public void SaveKeepsPerCommandAskAndVerboseOverride()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "<JalvinorScript Title=\"T\" Verbose=\"True\">"
                    + "<Command Arguments=\"1\" Ask=\"True\" AskMessage=\"Is it lit?\" VerboseOverride=\"Lamp\">ON</Command>"
                    + "<Command VerboseOverride=\"NONE\">OFF</Command></JalvinorScript>");
                new JalvinorScriptParser(file).SaveFile(file);

                JalvinorScriptParser p = new JalvinorScriptParser(file);
                Assert.True(p.Commands[0].Ask);
                Assert.Equal("Is it lit?", p.Commands[0].AskMessage);
                Assert.Equal("Lamp", p.Commands[0].VerboseOverride);
                // The root sets Verbose="True". The first command, with override "Lamp", reads
                // Verbose true; the second, with override "NONE", reads false.
                Assert.True(p.Commands[0].Verbose);
                Assert.False(p.Commands[1].Verbose);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
