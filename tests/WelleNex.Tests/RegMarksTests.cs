using System;
using System.Linq;
using Corel.Interop.VGCore;
using Xunit;

namespace WelleNex.Tests
{
    public class RegMarksTests
    {
        static void AssertBox(Shape shape, double x, double y, double w, double h)
        {
            double bx, by, bw, bh;
            shape.GetBoundingBox(out bx, out by, out bw, out bh);
            // Boxes are rounded to 6 decimals, so thirds such as 16.541667 compare exactly.
            Assert.Equal(new[] { x, y, w, h }, new[] { bx, by, bw, bh }.Select(v => Math.Round(v, 6)));
        }

        // DockerUI.OnButtonAddRegMarks on a page of that size, in the docker's default orientation (0, landscape)
        static Layer AddRegMarks(double width, double height)
        {
            IntPtr lib;
            SCALDLL dll = Host.LoadGreatCut(out lib);
            Application app = Host.OpenDocument(width, height);
            CorelDrawExtract dx = new CorelDrawExtract();
            dx.m_MatOrientation = 0;

            Assert.True(dx.AddRegMarks(app, dll, lib));
            return Host.FindLayer(app, "SCAL.REGMARKS");
        }

        [Fact]
        public void AddRegMarksPutsALockedMarkInEachCornerOfThePage()
        {
            Layer marks = AddRegMarks(10, 8);
            Assert.False(marks.Editable);
            // Each corner mark is a 0.25 inch square, 0.5 inch in from both of its edges. So top
            // left sits at y 8 − 0.5 − 0.25 = 7.25, and top right at x 10 − 0.5 − 0.25 = 9.25.
            AssertBox(Host.FindShape(marks, "reg_tl"), 0.5, 7.25, 0.25, 0.25);
            AssertBox(Host.FindShape(marks, "reg_tr"), 9.25, 7.25, 0.25, 0.25);
            AssertBox(Host.FindShape(marks, "reg_bl"), 0.5, 0.5, 0.25, 0.25);
            AssertBox(Host.FindShape(marks, "reg_br"), 9.25, 0.5, 0.25, 0.25);
            Assert.Equal(cdrFillType.cdrUniformFill, Host.FindShape(marks, "reg_tl").Fill.Type);
            Assert.True(Host.FindShape(marks, "reg_tl").Curve.Closed);
            Assert.NotNull(Host.FindShape(marks, "reg1_br"));
            // Neither side of a 10 by 8 page reaches 24 inches, so there are no segment marks.
            Assert.DoesNotContain(marks.Shapes, s => s.Name.StartsWith("reg_seg"));
        }

        [Fact]
        public void EachFull24InchesOfASideGetSegmentMarksAlongIt()
        {
            Layer marks = AddRegMarks(50, 30);
            // A 50 inch side holds two full 24s, so two marks split it into thirds. They sit at 50
            // / 3 − 0.125 = 16.541667 and 100 / 3 − 0.125 = 33.208333, each centred, at the top
            // row y 29.25.
            AssertBox(Host.FindShape(marks, "reg_segx_1_1"), 16.541667, 29.25, 0.25, 0.25);
            AssertBox(Host.FindShape(marks, "reg_segx_2_1"), 33.208333, 29.25, 0.25, 0.25);
            // A 30 inch side holds one full 24, so there is one mark at its middle: 15 − 0.125 =
            // 14.875.
            AssertBox(Host.FindShape(marks, "reg_segy_1_1"), 0.5, 14.875, 0.25, 0.25);
            Assert.Equal(3, marks.Shapes.Count(s => s.Name.StartsWith("reg_seg")));
        }

        [Fact]
        public void AddRegMarksFailsWithNoDocumentOrNoPageSize()
        {
            IntPtr lib;
            SCALDLL dll = Host.LoadGreatCut(out lib);
            CorelDrawExtract dx = new CorelDrawExtract();
            Assert.False(dx.AddRegMarks(new Application(), dll, lib));

            Application app = Host.OpenDocument(0, 0);
            Assert.False(dx.AddRegMarks(app, dll, lib));
            Assert.Equal(CorelDrawExtract.CDE_ERROR.kERROR_NO_REGMARKS, dx.m_LastError);
            Assert.Null(Host.FindLayer(app, "SCAL.REGMARKS"));
        }
    }
}
