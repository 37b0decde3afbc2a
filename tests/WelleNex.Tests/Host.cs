using System;
using System.Linq;
using System.Reflection;
using Corel.Interop.VGCore;
using Xunit;

namespace WelleNex.Tests
{
    // What CorelDRAW and the docker's UserControl_Loaded set up before a job runs.
    static class Host
    {
        /// <summary>
        /// Fails the test if the library won't load. lib is whatever KSSLCP returns, and call is
        /// passed through as KSSLCP's first argument.
        /// </summary>
        public static SCALDLL LoadGreatCut(out IntPtr lib, long call = 27)
        {
            SCALDLL dll = new SCALDLL();
            Assert.True(dll.LoadScalDll());
            lib = dll.KSSLCP(call, 0, IntPtr.Zero, IntPtr.Zero);
            return dll;
        }

        public static Application OpenDocument(double width, double height)
        {
            Application app = new Application();
            app.CreateDocument().ActivePage.SetSize(width, height);
            return app;
        }

        // a bitmap shape over the box (x, y up from the bottom, w, h), made as a host makes one
        public static Shape AddBitmap(Application app, Layer layer, double x, double y, double w, double h)
        {
            Curve curve = app.CreateCurve(app.ActiveDocument);
            // A line from (x, y) to (x + w, y + h) gives the curve exactly that box. For (1, 2, 3,
            // 1.5), the line runs to (4, 3.5).
            curve.CreateSubPath(x, y).AppendLineSegment(x + w, y + h);
            // ConvertToBitmapEx takes cdrImageType, an embedded interop type that the tests can't name
            MethodInfo convert = typeof(Shape).GetMethod("ConvertToBitmapEx");
            object grayscale = Enum.ToObject(convert.GetParameters()[0].ParameterType, 2);
            // The conversion deletes the curve shape, so the layer keeps only the bitmap.
            return (Shape)convert.Invoke(layer.CreateCurve(curve), new object[] { grayscale, false, false, 72, cdrAntiAliasingType.cdrNormalAntiAliasing, true, false, 95 });
        }

        public static Layer FindLayer(Application app, string name)
        {
            // Gives null when no layer has that name. RegMarksTests relies on this to check that
            // no layer was made.
            return app.ActivePage.AllLayers.FirstOrDefault(l => l.Name == name);
        }

        public static Shape FindShape(Layer layer, string name)
        {
            return layer.Shapes.FirstOrDefault(s => s.Name == name);
        }
    }
}
