/*
 * Checks two settings helpers. SCALPrefs values written under one name must come back from the
 * current user's registry only under that name. SCALDebugLog must write one line per message and
 * report failure when its file can't be created.
 */
using System;
using System.IO;
using Xunit;

namespace WelleNex.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void PrefsWrittenUnderOneNameAreReadBackOnlyUnderThatName()
        {
            // A fresh GUID per run keeps this key apart from real prefs and from earlier runs.
            string name = "GreatCutBridgeCorelDraw_Test_" + Guid.NewGuid().ToString("N");
            SCALPrefs prefs = new SCALPrefs();
            prefs.Init(name);
            prefs.m_bSelectionOnly = true;
            prefs.m_WeldOption = SCALPrefs.WELD_OPTIONS.kWELD_HIDE;
            prefs.m_OrientationOption = 1;
            prefs.WritePrefs();

            SCALPrefs again = new SCALPrefs();
            again.Init(name);
            again.ReadPrefs();
            SCALPrefs other = new SCALPrefs();
            other.Init(name + "_other");
            other.ReadPrefs();
            // The key is removed before any assert, so a failing check still leaves nothing
            // behind.
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree("Software\\" + name);

            Assert.True(again.m_bSelectionOnly);
            Assert.Equal(SCALPrefs.WELD_OPTIONS.kWELD_HIDE, again.m_WeldOption);
            Assert.Equal(1, again.m_OrientationOption);
            // Nothing was stored under the second name, so it must read back as false, kWELD_KEEP
            // and 0.
            Assert.False(other.m_bSelectionOnly);
            Assert.Equal(SCALPrefs.WELD_OPTIONS.kWELD_KEEP, other.m_WeldOption);
            Assert.Equal(0, other.m_OrientationOption);
        }

        [Fact]
        public void DebugLogPutsEachMessageIntoItsFileAndRefusesAPathItCannotWrite()
        {
            string path = Path.GetTempFileName();
            SCALDebugLog log = new SCALDebugLog();
            Assert.True(log.Init(path));
            log.LogMessage("Load DLL");
            log.LogMessage("Create");

            Assert.Equal(new[] { "Load DLL", "Create" }, File.ReadAllLines(path));
            // A folder named after the temp file plus .missing doesn't exist, so Init must return
            // false.
            Assert.False(new SCALDebugLog().Init(Path.Combine(path + ".missing", "SCALBridgeLog.txt")));
        }
    }
}
