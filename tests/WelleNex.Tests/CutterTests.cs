/*
 * Checks the cutter and model lists the docker reads from the GreatCut library, and that the
 * chosen cutter and model carry over from one library instance to another. Names reads a list as
 * the docker does: one index at a time into a 128-character buffer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xunit;

namespace WelleNex.Tests
{
    public class CutterTests
    {
        // as DockerUI.UpdateCutterList and UpdateCutterModelList read them
        static List<string> Names(Func<long> count, Action<long, StringBuilder> name)
        {
            List<string> names = new List<string>();
            // count() is called again before each pass, not once.
            for (long i = 0; i < count(); i++)
            {
                StringBuilder vsb = new StringBuilder(128);
                name(i, vsb);
                names.Add(vsb.ToString());
            }
            return names;
        }

        [Fact]
        public void CutterListShowsTheCuttersAndModelsOfGreatCut()
        {
            IntPtr lib;
            SCALDLL dll = Host.LoadGreatCut(out lib);

            Assert.NotEqual(IntPtr.Zero, lib);
            Assert.Equal(1, dll.KSSLVVV(lib));
            // Two cutters are listed and index 0 is current; the next check lists that cutter's
            // two models.
            Assert.Equal(new[] { "GCC Jaguar V", "GCC Expert II" }, Names(() => dll.KSSLGTC(lib), (i, sb) => dll.KSSLSCNI(lib, i, sb)));
            Assert.Equal(0, dll.KSSLGCCI(lib));
            Assert.Equal(new[] { "J5-61", "J5-101" }, Names(() => dll.KSSLGTM(lib), (i, sb) => dll.KSSLGMNI(lib, i, sb)));
        }

        [Fact]
        public void ChosenCutterAndModelAreSavedAndReadByAnotherInstance()
        {
            IntPtr lib;
            // Both instances are opened with the same call value, 9001, rather than the default
            // 27. The second instance then reads what the first wrote with KSSLLPRFWCC.
            SCALDLL dll = Host.LoadGreatCut(out lib, 9001);
            // as ComboBoxCutter_SelectionChanged and ComboBoxModel_SelectionChanged
            dll.KSSLSCCI(lib, 0);
            dll.KSSLSCMI(lib, 1);
            dll.KSSLLPRFWCC(lib);

            // the docker opening again: KSSLCP, then UpdateCutterList choosing the cutter it reports
            IntPtr lib2;
            SCALDLL dll2 = Host.LoadGreatCut(out lib2, 9001);
            dll2.KSSLSCCI(lib2, (int)dll2.KSSLGCCI(lib2));
            dll2.KSSLLPRFWCC(lib2);
            Assert.Equal(0, dll2.KSSLGCCI(lib2));
            Assert.Equal(1, dll2.KSSLGCMI(lib2));

            // another cutter chosen, then the bridge's cutter-change event in WndProcHook
            dll.KSSLSCCI(lib, 1);
            dll.KSSLLPRFWCC(lib);
            // The second instance sees the new cutter only after KSSLLPRFRCC, and its model list
            // then follows that cutter.
            dll2.KSSLLPRFRCC(lib2);

            Assert.Equal(1, dll2.KSSLGCCI(lib2));
            Assert.Equal(new[] { "E2-24" }, Names(() => dll2.KSSLGTM(lib2), (i, sb) => dll2.KSSLGMNI(lib2, i, sb)));
        }

        [Fact]
        public void CutterSettingsFlagOnlyForACutterWithSettings()
        {
            IntPtr lib;
            SCALDLL dll = Host.LoadGreatCut(out lib);
            int cutFlags = 0, modFlags = 0;
            dll.KSSLGCCAC(lib, ref cutFlags, ref modFlags);
            // 262144 is the single bit 1 << 18 of cutFlags. It is set for cutter 0 and cleared
            // once cutter 1 is chosen.
            Assert.NotEqual(0, cutFlags & 262144);

            dll.KSSLSCCI(lib, 1);
            dll.KSSLGCCAC(lib, ref cutFlags, ref modFlags);
            Assert.Equal(0, cutFlags & 262144);
        }
    }
}
