// Stand-in for CorelDRAW's VGCore document model (the host program): documents, pages, layers and the SVG export.
// Only the members the docker calls. Units: inches, y up from the page bottom.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Corel.Interop.VGCore
{
    public class Document
    {
        private static int s_Count;

        public Document()
        {
            s_Count++;
            Name = "Untitled-" + s_Count;
            ActivePage = new Page();
        }

        public string Name { get; set; }
        public Page ActivePage { get; private set; }
        public Rulers Rulers { get; } = new Rulers();
        public bool PreserveSelection { get; set; }

        /// <summary>
        /// Does nothing in this stub. In CorelDRAW, a command group makes the calls up to
        /// EndCommandGroup one undo step.
        /// </summary>
        public void BeginCommandGroup(string CommandName = "")
        {
        }

        public void EndCommandGroup()
        {
        }

        // writes the curves of the page, or of the selection, as SVG paths (SVG user units: inches, y down)
        public ExportFilter ExportEx(string FileName, cdrFilter Filter, cdrExportRange Range, StructExportOptions Options, StructPaletteOptions PaletteOptions)
        {
            // Filter, Options and PaletteOptions are ignored here: the output is always this SVG,
            // and bitmap shapes (Curve null) are left out. CorelDRAW instead writes the page in
            // the format the filter names.
            return new ExportFilter(delegate
            {
                double h = ActivePage.SizeHeight;
                StringBuilder svg = new StringBuilder();
                svg.AppendFormat(CultureInfo.InvariantCulture, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{0}in\" height=\"{1}in\" viewBox=\"0 0 {0} {1}\">\n", ActivePage.SizeWidth, h);
                foreach (Layer layer in ActivePage.AllLayers)
                {
                    foreach (Shape shape in layer.Shapes)
                    {
                        if (shape.Curve == null || !shape.Visible || (Range == cdrExportRange.cdrSelection && !shape.Selected))
                        {
                            continue;
                        }
                        svg.Append("<path fill=\"none\" stroke=\"black\" stroke-width=\"0.01\" d=\"");
                        foreach (SubPath subPath in shape.Curve.SubPaths)
                        {
                            svg.AppendFormat(CultureInfo.InvariantCulture, "M{0} {1}", subPath.StartX, h - subPath.StartY);
                            foreach (Segment s in subPath.SegmentList)
                            {
                                if (s.Type == cdrSegmentType.cdrCurveSegment)
                                {
                                    svg.AppendFormat(CultureInfo.InvariantCulture, " C{0} {1} {2} {3} {4} {5}", s.StartingControlPointX, h - s.StartingControlPointY,
                                        s.EndingControlPointX, h - s.EndingControlPointY, s.EndNode.PositionX, h - s.EndNode.PositionY);
                                }
                                else
                                {
                                    svg.AppendFormat(CultureInfo.InvariantCulture, " L{0} {1}", s.EndNode.PositionX, h - s.EndNode.PositionY);
                                }
                            }
                            svg.Append(subPath.Closed ? " Z " : " ");
                        }
                        svg.Append("\"/>\n");
                    }
                }
                svg.Append("</svg>\n");
                File.WriteAllText(FileName, svg.ToString());
            });
        }
    }

    public class Rulers
    {
        public cdrUnit HUnits { get; set; } = cdrUnit.cdrInch;
    }

    public class Page
    {
        private readonly List<Layer> m_Layers = new List<Layer>();

        public Page()
        {
            SetSize(8.5, 11);
            CreateLayer("Layer 1");
        }

        public double SizeWidth { get; private set; }
        public double SizeHeight { get; private set; }
        public ItemList<Layer> AllLayers { get { return new ItemList<Layer>(m_Layers); } }

        public void SetSize(double Width, double Height)
        {
            SizeWidth = Width;
            SizeHeight = Height;
        }

        public Layer CreateLayer(string LayerName)
        {
            Layer layer = new Layer(LayerName);
            m_Layers.Add(layer);
            return layer;
        }
    }

    public class Layer
    {
        internal readonly List<Shape> m_Shapes = new List<Shape>();

        public Layer(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        /// <summary>
        /// Always false in this stub. In CorelDRAW, the guides, desktop and grid layers report
        /// true.
        /// </summary>
        public bool IsSpecialLayer { get { return false; } }
        public bool Editable { get; set; } = true;
        public ItemList<Shape> Shapes { get { return new ItemList<Shape>(m_Shapes); } }

        public Shape CreateCurve(Curve Source)
        {
            return new Shape(this, Source.Copy(0, 0));
        }
    }

    public class StructExportOptions
    {
        public bool UseColorProfile { get; set; }
        public bool MaintainLayers { get; set; }
        public bool Overwrite { get; set; }
    }

    public class StructPaletteOptions
    {
    }

    // an export that runs when Finish is called, after the caller has set its properties
    public class ExportFilter
    {
        private readonly Action m_Write;

        public ExportFilter(Action write)
        {
            m_Write = write;
        }

        public int Version { get; set; }
        public bool TextAsCurves { get; set; }
        public bool EmbedImages { get; set; }

        public void Finish()
        {
            m_Write();
        }
    }
}
