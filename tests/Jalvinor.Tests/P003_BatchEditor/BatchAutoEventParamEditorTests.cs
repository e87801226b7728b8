/*
 * Drives the batch auto-event parameter editor the way a user would: it loads per-wavelength and
 * general parameters, changes controls found by name, and reads the values back through the
 * getters. StateChanged must stay silent while values are loaded and fire once the user edits. The
 * test also checks that cable type and cable length stay consistent, and that a cable type the
 * combo does not list survives a load followed by a read.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Windows.BatchEditor.AutoEvents;
using Jalvinor.Windows.BatchEditor.AutoEvents.Editor;
using Xunit;

namespace Jalvinor.Tests.P003
{
    public class BatchAutoEventParamEditorTests
    {
        /// <summary>
        /// Searches all nested controls by name and takes the first match; if no control has that
        /// name, the index throws, so a renamed designer control fails the test at once.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        [Fact]
        public void EditsComeBackThroughGetters()
        {
            using (BatchAutoEventParamEditor editor = new BatchAutoEventParamEditor())
            {
                int changes = 0;
                editor.StateChanged += (s, e) => changes++;
                editor.SetWavelengths(
                    new[]
                    {
                        new AutoEventWaveParams { Wavelength = 1310, BackscatterCoef = -79.4f, GroupIndex = 1.4677f },
                        new AutoEventWaveParams { Wavelength = 1550, BackscatterCoef = -81.7f, GroupIndex = 1.4682f },
                    },
                    new AutoEventParams
                    {
                        EndThreshold = 3f, LossThreshold = 0.2f, ReflThresh = -45f,
                        LaunchCableLen = 200f, LaunchCableType = TestCableTypes.JalvinorRing500m,
                        ReceiveCableLen = 0f, ReceiveCableType = TestCableTypes.None,
                    });
                // A load through SetWavelengths is not a user edit, so no StateChanged event may
                // have fired yet.
                Assert.Equal(0, changes);

                // the user unlocks the fields, edits one grid cell, a threshold and types a receive length
                Find<UltraCheckEditor>(editor, "chkUseDefaults").Checked = false;
                UltraGrid grid = Find<UltraGrid>(editor, "ultraGrid1");
                // Row 0 holds the backscatter coefficients, with one column per wavelength named
                // by its number, so this cell changes only the 1550 value.
                grid.Rows[0].Cells[grid.DisplayLayout.Bands[0].Columns["1550"]].Value = -80.5f;
                Find<UltraNumericEditor>(editor, "txtEventLoss").Value = 0.35;
                Find<UltraNumericEditor>(editor, "txtReceiveCable").Value = 320.0;
                Assert.True(changes > 0);

                Dictionary<int, AutoEventWaveParams> waves = editor.GetWaveParameterValues();
                // The keys are compared as an ordered array, so they must come back in load order,
                // 1310 before 1550.
                Assert.Equal(new[] { 1310, 1550 }, new List<int>(waves.Keys).ToArray());
                Assert.Equal(-79.4f, waves[1310].BackscatterCoef);
                Assert.Equal(-80.5f, waves[1550].BackscatterCoef);
                // The group index was not edited, so 1550 keeps the 1.4682 it was loaded with.
                Assert.Equal(1.4682f, waves[1550].GroupIndex);

                AutoEventParams general = editor.GetGeneralParamValues();
                Assert.Equal(new[] { 3f, 0.35f, -45f }, new[] { general.EndThreshold, general.LossThreshold, general.ReflThresh });
                // a fixed cable type writes its own length; a typed length switches the combo to User
                Assert.Equal(TestCableTypes.JalvinorRing500m, general.LaunchCableType);
                // The launch length was loaded as 200 but comes back as 500, the length that the
                // selected ring type carries.
                Assert.Equal(500f, general.LaunchCableLen);
                Assert.Equal(TestCableTypes.User, general.ReceiveCableType);
                Assert.Equal(320f, general.ReceiveCableLen);

                // a stored cable type the combo does not list (test reel) loads and comes back unchanged
                editor.SetWavelengths(new AutoEventWaveParams[0], new AutoEventParams { LaunchCableType = TestCableTypes.TRType1 });
                Assert.Equal(TestCableTypes.TRType1, editor.GetGeneralParamValues().LaunchCableType);
            }
        }
    }
}
