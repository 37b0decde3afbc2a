/*
 * Moves ScalStaticLib.dll away from the test assembly so that LoadScalDll fails. It then checks
 * that the members called here answer zero, false or nothing rather than throwing.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace WelleNex.Tests
{
    public class NoLibraryTests
    {
        [Fact]
        public void WithNoGreatCutLibraryTheMembersAnswerZero()
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(SCALDLL).Assembly.Location), "ScalStaticLib.dll");
            SCALDLL dll = new SCALDLL();
            File.Move(path, path + ".away");
            try
            {
                Assert.False(dll.LoadScalDll());
            }
            finally
            {
                // The file is moved back in finally, even when the assert fails, so the other
                // tests can still load the library.
                File.Move(path + ".away", path);
            }

            IntPtr lib = dll.KSSLCP(27, 0, IntPtr.Zero, IntPtr.Zero);
            Assert.Equal(IntPtr.Zero, lib);
            Assert.Equal(0, dll.KSSLGTC(lib));
            dll.KSSLSCNI(lib, 0, new StringBuilder(128));
            double x = 0, y = 0, lw = 0;
            long flag = 0;
            Assert.False(dll.KSSLGRMS(lib, ref lw, ref x, ref y));
            Assert.Equal(0, dll.KSSLLDRWTOGP(lib, ref x, ref y, ref flag));
            dll.KSSLLSDRWTOCLL(lib, dll._ScalStaticLib_DrawTempObjectsCallback);
            Assert.False(new CorelDrawExtract().DrawTempObjects(Host.OpenDocument(10, 8), dll, lib, 0));
        }
    }
}
