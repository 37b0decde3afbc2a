/*
 * Drives a loaded GreatCut library and a fresh CorelDRAW document through CorelDrawExtract.
 * ExtractPath hands the library one fixed path, and each test checks what lands in the drawing
 * afterwards. One test draws the result on the Weld layer. One welds art in hide and delete modes
 * while sparing the SCAL.REGMARKS layer. One lets a registered library callback draw a contour.
 */
using System;
using System.Linq;
using Corel.Interop.VGCore;
using Xunit;

namespace WelleNex.Tests
{
    public class WeldContourTests
    {
        // what ExtractCurves hands GreatCut for a shape (points, y down from the page top); ExtractCurves itself can't run without WPF
        static void ExtractPath(SCALDLL dll, IntPtr lib)
        {
            // The page is 720 by 576. The path starts at 72,72, runs straight to 144,72, curves
            // through controls 144,108 and 108,144 to 72,144, and is then closed.
            dll.KSSLBPE(lib);
            dll.KSSLSDS(lib, 720, 576);
            dll.KSSLMPB(lib, 0, IntPtr.Zero);
            dll.KSSLMPV(lib, 72, 72);
            dll.KSSLMPL(lib, 144, 72);
            dll.KSSLMPZ(lib, 144, 108, 108, 144, 72, 144);
            dll.KSSLMPE(lib, true, 0);
            dll.KSSLMPA(lib);
            dll.KSSLEPE(lib);
        }

        static double[] Box(Shape shape)
        {
            double x, y, w, h;
            shape.GetBoundingBox(out x, out y, out w, out h);
            // Rounding to six places keeps exact equality from failing on floating-point noise
            // from the unit conversion.
            return new[] { x, y, w, h }.Select(v => Math.Round(v, 6)).ToArray();
        }

        [Fact]
        public void WeldResultIsDrawnAsACurveOnItsOwnLayer()
        {
            IntPtr lib;
            SCALDLL dll = Host.LoadGreatCut(out lib);
            Application app = Host.OpenDocument(10, 8);
            ExtractPath(dll, lib);
            dll.KSSLLWLD(lib);

            // The last argument is 0 here and 1 in the contour test, matching the Weld and Contour
            // layers that each test then searches.
            Assert.True(new CorelDrawExtract().DrawTempObjects(app, dll, lib, 0));

            Curve curve = Host.FindLayer(app, "Weld").Shapes.Single().Curve;
            Assert.True(curve.Closed);
            Segment[] segments = curve.Segments.ToArray();
            // Dividing by 72 and measuring y up from the bottom of the 8-high page gives these
            // values: 72,72 becomes 1,7 and 144,72 becomes 2,7.
            Assert.Equal(new[] { 1.0, 7, 2, 7 }, new[] { segments[0].StartNode.PositionX, segments[0].StartNode.PositionY, segments[0].EndNode.PositionX, segments[0].EndNode.PositionY });
            // By the same mapping, the curve's controls 144,108 and 108,144 and its end 72,144
            // become 2,6.5, 1.5,6 and 1,6.
            Assert.Equal(new[] { 2, 6.5, 1.5, 6, 1, 6 }, new[] { segments[1].StartingControlPointX, segments[1].StartingControlPointY,
                segments[1].EndingControlPointX, segments[1].EndingControlPointY, segments[1].EndNode.PositionX, segments[1].EndNode.PositionY });
        }

        [Fact]
        public void WeldHidesOrDeletesTheOriginalsAndLeavesTheRegMarks()
        {
            IntPtr lib;
            SCALDLL dll = Host.LoadGreatCut(out lib);
            SCALPrefs prefs = new SCALPrefs();

            prefs.m_WeldOption = SCALPrefs.WELD_OPTIONS.kWELD_HIDE;
            Application app = Host.OpenDocument(10, 8);
            // The mark sits on a layer named SCAL.REGMARKS, which Weld must leave in place and
            // visible in both modes.
            Shape mark = Host.AddBitmap(app, app.ActivePage.CreateLayer("SCAL.REGMARKS"), 0.5, 0.5, 0.25, 0.25);
            Shape art = Host.AddBitmap(app, Host.FindLayer(app, "Layer 1"), 1, 1, 2, 2);
            Assert.True(new CorelDrawExtract().Weld(app, dll, lib, prefs));
            Assert.False(art.Visible);
            Assert.True(mark.Visible);

            prefs.m_WeldOption = SCALPrefs.WELD_OPTIONS.kWELD_DELETE;
            // A new document keeps the hidden art from the first run out of the delete check.
            app = Host.OpenDocument(10, 8);
            mark = Host.AddBitmap(app, app.ActivePage.CreateLayer("SCAL.REGMARKS"), 0.5, 0.5, 0.25, 0.25);
            Host.AddBitmap(app, Host.FindLayer(app, "Layer 1"), 1, 1, 2, 2);
            Assert.True(new CorelDrawExtract().Weld(app, dll, lib, prefs));
            Assert.Empty(Host.FindLayer(app, "Layer 1").Shapes);
            Assert.Contains(mark, Host.FindLayer(app, "SCAL.REGMARKS").Shapes);
        }

        [Fact]
        public void ContourOutlineCallsBackAndDrawsTheGrownOutline()
        {
            IntPtr lib;
            SCALDLL dll = Host.LoadGreatCut(out lib);
            Application app = Host.OpenDocument(10, 8);
            bool drawn = false;
            // as UserControl_Loaded joins DockerUI.OnDrawTempObjectsCallback
            dll._ScalStaticLib_DrawTempObjectsCallback += plugin => drawn = new CorelDrawExtract().DrawTempObjects(app, dll, plugin, 1);
            // The callback must be registered before the path and the outline call, because drawn
            // is checked right after them and nothing else sets it.
            dll.KSSLLSDRWTOCLL(lib, dll._ScalStaticLib_DrawTempObjectsCallback);
            ExtractPath(dll, lib);

            dll.KSSLLSHLYW(lib, IntPtr.Zero);

            Assert.True(drawn);
            // The path's box runs from 1 to 2 across and from 6 to 7 up. Grown by 0.125 on every
            // side, it starts at 0.875,5.875 and measures 1.25 by 1.25.
            Assert.Equal(new[] { 0.875, 5.875, 1.25, 1.25 }, Box(Host.FindLayer(app, "Contour").Shapes.Single()));
        }
    }
}
