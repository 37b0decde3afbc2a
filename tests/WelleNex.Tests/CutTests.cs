using System;
using System.IO;
using System.Linq;
using Corel.Interop.VGCore;
using Xunit;

namespace WelleNex.Tests
{
    public class CutTests
    {
        // DockerUI.DoCut without the GreatCut window
        static string DoCut(CorelDrawExtract dx, Application app, SCALDLL dll, IntPtr lib, bool bDirect)
        {
            if (!dx.ExtractArtwork(app, dll, lib))
            {
                return null;
            }
            string path = Path.GetTempPath() + dx.m_DocName + string.Format("_{0}.spl5", Environment.TickCount);
            // DockerUI's kWRITEPROJ_DIRECTCUT and kWRITEPROJ_REGMARKS (DockerUI itself can't load without WPF)
            long flags = (bDirect ? 1 : 0) | (dx.m_bHasRegMarks ? 2 : 0);
            dx.WriteProjectFile(app, dll, lib, path, flags);
            dll.KSSLLSPL(lib, path);
            return File.ReadAllText(path);
        }

        [Fact]
        public void CutWritesTheArtworkIntoAGreatCutProject()
        {
            IntPtr lib;
            SCALDLL dll = Host.LoadGreatCut(out lib);
            Application app = Host.OpenDocument(10, 8);
            // This layer holds a bitmap over the box AddRegMarks gives its bottom-left mark. The
            // test expects ExtractArtwork to set m_bHasRegMarks from it, so flag 2 is written.
            Host.AddBitmap(app, app.ActivePage.CreateLayer("SCAL.REGMARKS"), 0.5, 0.5, 0.25, 0.25);
            Host.AddBitmap(app, Host.FindLayer(app, "Layer 1"), 1, 2, 3, 1.5);
            CorelDrawExtract dx = new CorelDrawExtract();
            dx.m_MatOrientation = 1;

            string project = DoCut(dx, app, dll, lib, true);

            Assert.Contains("flags direct-cut reg-marks\n", project);
            Assert.Contains("document " + app.ActiveDocument.Name + "\n", project);
            // A 10 by 8 inch page is expected as 720 by 576, 72 per inch.
            Assert.Contains("size 720 576\n", project);
            // For the box at x 1 and y 2, 3 wide and 1.5 high, on an 8 inch page: 1 × 72 = 72, (8
            // − 2 − 1.5) × 72 = 324 from the top, 3 × 72 = 216 and 1.5 × 72 = 108. The rest of the
            // line is the image file's path, which must exist.
            string image = project.Split('\n').Last(l => l.StartsWith("image 72 324 216 108 "));
            Assert.True(File.Exists(image.Substring("image 72 324 216 108 ".Length)));
            // After the cut, Layer 1 holds just the one bitmap it started with.
            Assert.Single(Host.FindLayer(app, "Layer 1").Shapes);
        }

        [Fact]
        public void CutRefusesNoDocumentNoSizeAndNothingToCut()
        {
            IntPtr lib;
            SCALDLL dll = Host.LoadGreatCut(out lib);
            CorelDrawExtract dx = new CorelDrawExtract();

            // One CorelDrawExtract is reused through three cases, and each case leaves its own
            // code in m_LastError. The first has no document, the second a 0 by 0 page that does
            // hold a shape, and the third a sized page with nothing on it.
            Assert.Null(DoCut(dx, new Application(), dll, lib, false));
            Assert.Equal(CorelDrawExtract.CDE_ERROR.kERROR_NO_DOC, dx.m_LastError);

            Application app = Host.OpenDocument(0, 0);
            Host.AddBitmap(app, Host.FindLayer(app, "Layer 1"), 1, 1, 1, 1);
            Assert.Null(DoCut(dx, app, dll, lib, false));
            Assert.Equal(CorelDrawExtract.CDE_ERROR.kERROR_DOC_SIZE_INVALID, dx.m_LastError);

            Assert.Null(DoCut(dx, Host.OpenDocument(10, 8), dll, lib, false));
            Assert.Equal(CorelDrawExtract.CDE_ERROR.kERROR_NO_SHAPES, dx.m_LastError);
        }

        [Fact]
        public void CutLeavesOutHiddenShapesAndUnselectedOnesWhenUsingTheSelection()
        {
            IntPtr lib;
            SCALDLL dll = Host.LoadGreatCut(out lib);
            Application app = Host.OpenDocument(10, 8);
            Layer layer = Host.FindLayer(app, "Layer 1");
            Host.AddBitmap(app, layer, 1, 1, 1, 1).Visible = false;
            Shape unselected = Host.AddBitmap(app, layer, 2, 2, 1, 1);
            CorelDrawExtract dx = new CorelDrawExtract();
            dx.m_bUseSelection = true;

            // The hidden shape is left out, and the other one isn't selected, so nothing is left
            // to cut.
            Assert.Null(DoCut(dx, app, dll, lib, false));
            Assert.Equal(CorelDrawExtract.CDE_ERROR.kERROR_NO_SHAPES, dx.m_LastError);

            unselected.Selected = true;
            string project = DoCut(dx, app, dll, lib, false);
            // With bDirect false and no SCAL.REGMARKS layer, the flags line carries no words.
            Assert.Contains("flags\n", project);
            Assert.Single(project.Split('\n'), l => l.StartsWith("image "));
        }
    }
}
