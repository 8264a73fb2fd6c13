/*
 * Drives the prerequisite-check form through reflection: each test creates and shows its own form,
 * calls the private timer tick handler or updateUI with a transcoder availability state, then
 * reads private controls to check icons, link visibility, the note and layout. One test sets the
 * private _gpuTranscoder field to ATI before calling updateUI again. Another test toggles the
 * startup checkbox and reads the result from the current-user registry.
 */
using System.Windows.Forms;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Utils;
using DVDVideoSoft.VideoFileToIPOD_EXTERN;
using Microsoft.Win32;
using PrerequisiteCheck.Properties;
using Xunit;
using State = DVDVideoSoft.Utils.SystemHelper.ETranscoderAvailability;

namespace Tests.PrerequisiteCheck
{
    public class PrerequisiteCheckTests
    {
        /// <summary>
        /// Reads a private control field of the form by name and casts it to T.
        /// </summary>
        static T Get<T>(Form f, string name) => Private.Field<T>(f, name);

        [Fact]
        public void StartupCheckShowsNoGpuStateOfThisMachine()
        {
            using (var form = new global::PrerequisiteCheck.Main())
            {
                form.Show();
                // Invokes the tick handler directly, with a null sender and empty args, so the
                // test does not wait for the timer.
                Private.Call(form, "timerStartup_Tick", null, System.EventArgs.Empty);

                Label accel = Get<Label>(form, "lblAcceleration");
                // Depends on the machine running the test: the test expects this machine to report
                // no GPU acceleration.
                Assert.Contains(global::PrerequisiteCheck.StringResources.GpuAccelerationNotSupported, accel.Text);
                Assert.Same(Resources.Warning, Get<PictureBox>(form, "picAcceleration").Image);
                Assert.False(Get<LinkLabel>(form, "lnkDrivers").Visible);
                // The form height is expected to end 118 pixels below the bottom of the
                // acceleration label after the startup check.
                Assert.Equal(accel.Bottom + 118, form.Height);
            }
        }

        /// <summary>
        /// Each row gives a state, the link expected to be visible, the icon expected to show a
        /// warning, and whether the note label is visible; only kNoKLite32 expects the note.
        /// </summary>
        [Theory]
        [InlineData(State.kNoDriverFound, "lnkDrivers", "picDrivers", false)]
        [InlineData(State.kNoAmdCodecs, "lnkCodecPack32", "picCodecPack32", false)]
        [InlineData(State.kNoKLite, "lnkCodecPack64", "picCodecPack64", false)]
        [InlineData(State.kNoKLite32, "lnkCodecPack64", "picCodecPack64", true)]
        public void EachMissingPartShowsItsWarningAndLink(State state, string link, string icon, bool note)
        {
            using (var form = new global::PrerequisiteCheck.Main())
            {
                form.Show();
                Private.Call(form, "updateUI", state);

                // For these states the acceleration row is expected to show Ok, unlike the startup
                // check on this machine.
                Assert.Same(Resources.Ok, Get<PictureBox>(form, "picAcceleration").Image);
                Assert.Same(Resources.Warning, Get<PictureBox>(form, icon).Image);
                Assert.True(Get<LinkLabel>(form, link).Visible);
                Assert.Equal(note, Get<Label>(form, "lblNote").Visible);
            }
        }

        [Fact]
        public void ReadyShowsCodecRowsOnlyForAti()
        {
            using (var form = new global::PrerequisiteCheck.Main())
            {
                form.Show();
                Private.Call(form, "updateUI", State.kReady);
                Assert.False(Get<Label>(form, "lblCodecPack64").Visible);
                Assert.False(Get<LinkLabel>(form, "lnkDrivers").Visible);

                // Private.Field only reads a field, so the GPU transcoder is written here through
                // reflection; updateUI must then run again to show the codec rows.
                form.GetType().GetField("_gpuTranscoder", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .SetValue(form, EGpuTranscoder.kGpu_ATI);
                Private.Call(form, "updateUI", State.kReady);
                Assert.True(Get<Label>(form, "lblCodecPack64").Visible);
                Assert.Same(Resources.Ok, Get<PictureBox>(form, "picCodecPack64").Image);
            }
        }

        [Fact]
        public void CheckboxWritesTheStartupSetting()
        {
            using (var form = new global::PrerequisiteCheck.Main())
            {
                CheckBox box = Get<CheckBox>(form, "chkShowOnStartup");
                string key = Programs.GetRegKey(Programs.ID.Manager);
                string name = Defs.PN.ShowPrerequisiteForm.ToString();

                // The value is read back right after each change, so the checkbox handler must
                // write 1 or 0 to the registry at once; the test leaves the value at 0.
                box.Checked = true;
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(key))
                    Assert.Equal(1, k.GetValue(name));
                box.Checked = false;
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(key))
                    Assert.Equal(0, k.GetValue(name));
            }
        }
    }
}
