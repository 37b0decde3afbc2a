// Stand-in for CorelDRAW's VGCore shapes (the host program): curve and bitmap shapes on a layer, their fill,
// outline and colours. Only the members the docker calls. Units: inches, y up from the page bottom.
using System;
using System.Collections.Generic;
using System.IO;

namespace Corel.Interop.VGCore
{
    public class Shape
    {
        private readonly Layer m_Layer;
        private readonly double[] m_Box;

        internal Shape(Layer layer, Curve curve, double[] box = null)
        {
            m_Layer = layer;
            Curve = curve;
            m_Box = box;
            Name = "";
            layer.m_Shapes.Add(this);
        }

        public cdrShapeType Type { get { return Curve != null ? cdrShapeType.cdrCurveShape : cdrShapeType.cdrBitmapShape; } }
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public bool Selected { get; set; }
        public Fill Fill { get; } = new Fill();
        public Outline Outline { get; } = new Outline();
        public Curve Curve { get; private set; }
        public Curve DisplayCurve { get { return Curve; } }
        /// <summary>
        /// Always empty here. In CorelDRAW, a group shape lists its member shapes.
        /// </summary>
        public ItemList<Shape> Shapes { get { return new ItemList<Shape>(new List<Shape>()); } }
        public Bitmap Bitmap { get { return Curve == null ? new Bitmap() : null; } }

        public TransformationMatrix TransformationMatrix
        {
            get
            {
                if (!m_Layer.m_Shapes.Contains(this))
                {
                    throw new InvalidOperationException("The shape has been deleted"); // as CorelDRAW, a deleted shape can't be read
                }
                double x, y, w, h;
                GetBoundingBox(out x, out y, out w, out h);
                return new TransformationMatrix { d11 = 1, d22 = 1, TranslationX = x, TranslationY = y };
            }
        }

        public Shape Duplicate(double OffsetX = 0, double OffsetY = 0)
        {
            if (Curve != null)
            {
                return new Shape(m_Layer, Curve.Copy(OffsetX, OffsetY)) { Name = Name };
            }
            return new Shape(m_Layer, null, new double[] { m_Box[0] + OffsetX, m_Box[1] + OffsetY, m_Box[2], m_Box[3] }) { Name = Name };
        }

        public void ConvertToCurves()
        {
            // curves are curves already; a bitmap has no outline to become one
        }

        public void Delete()
        {
            m_Layer.m_Shapes.Remove(this);
        }

        public Shape ConvertToBitmapEx(cdrImageType Mode, bool Dithered, bool Transparent, int Resolution, cdrAntiAliasingType AntiAliasing,
            bool UseColorProfile, bool AlwaysOverprintBlack, int OverprintBlackLimit)
        {
            // Mode, resolution, anti-aliasing and the other settings are ignored. The result is a
            // bitmap shape with no pixels over the old bounding box.
            double x, y, w, h;
            GetBoundingBox(out x, out y, out w, out h);
            Delete();
            return new Shape(m_Layer, null, new double[] { x, y, w, h }) { Name = Name };
        }

        /// <summary>
        /// UseOutline is ignored here, and the control points of curve segments are counted too. So
        /// the box can be larger than the drawn curve, unlike CorelDRAW's box, which fits the curve
        /// itself.
        /// </summary>
        public void GetBoundingBox(out double x, out double y, out double w, out double h, bool UseOutline = false)
        {
            if (Curve == null)
            {
                x = m_Box[0];
                y = m_Box[1];
                w = m_Box[2];
                h = m_Box[3];
                return;
            }
            double x2 = double.MinValue, y2 = double.MinValue;
            x = y = double.MaxValue;
            foreach (SubPath subPath in Curve.SubPaths)
            {
                foreach (double[] p in subPath.Points())
                {
                    x = Math.Min(x, p[0]);
                    y = Math.Min(y, p[1]);
                    x2 = Math.Max(x2, p[0]);
                    y2 = Math.Max(y2, p[1]);
                }
            }
            w = x2 - x;
            h = y2 - y;
        }

        // the stand-in welds by putting both outlines into one curve
        public Shape Weld(Shape TargetShape, bool LeaveSource = false, bool LeaveTarget = false)
        {
            Curve curve = TargetShape.Curve.Copy(0, 0);
            curve.m_SubPaths.AddRange(Curve.Copy(0, 0).m_SubPaths);
            if (!LeaveSource)
            {
                Delete();
            }
            if (!LeaveTarget)
            {
                TargetShape.Delete();
            }
            return new Shape(TargetShape.m_Layer, curve);
        }
    }

    public class TransformationMatrix
    {
        public double d11, d12, d21, d22, TranslationX, TranslationY;
    }

    // the stand-in keeps no pixels: SaveAs writes a blank 1x1 grey PNG in their place
    public class Bitmap
    {
        private static readonly byte[] s_BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAG7buVgAAAABJRU5ErkJggg==");

        public ExportFilter SaveAs(string FileName, cdrFilter Filter, cdrCompressionType Compression)
        {
            return new ExportFilter(delegate { File.WriteAllBytes(FileName, s_BlankPng); });
        }
    }

    public class Fill
    {
        public cdrFillType Type { get; private set; }
        public Color UniformColor { get; private set; } = new Color(0, 0, 0);

        public void ApplyNoFill()
        {
            Type = cdrFillType.cdrNoFill;
        }

        public void ApplyUniformFill(Color Color)
        {
            Type = cdrFillType.cdrUniformFill;
            UniformColor = Color.GetCopy();
        }
    }

    public class Outline
    {
        public cdrOutlineType Type { get; set; } = cdrOutlineType.cdrOutline;
        public Color Color { get; set; } = new Color(0, 0, 0);
        public double PenWidth { get; set; }
        public double Width { get; set; }
    }

    // the stand-in's colours are RGB (IsCMYK is false), so the CMYK values are never read
    public class Color
    {
        public Color(int red, int green, int blue)
        {
            RGBRed = red;
            RGBGreen = green;
            RGBBlue = blue;
        }

        public int RGBRed { get; private set; }
        public int RGBGreen { get; private set; }
        public int RGBBlue { get; private set; }
        public bool IsCMYK { get { return false; } }
        public int CMYKCyan { get { return 0; } }
        public int CMYKMagenta { get { return 0; } }
        public int CMYKYellow { get { return 0; } }
        public int CMYKBlack { get { return 0; } }

        public Color GetCopy()
        {
            return new Color(RGBRed, RGBGreen, RGBBlue);
        }

        public void ConvertToRGB()
        {
        }
    }
}
