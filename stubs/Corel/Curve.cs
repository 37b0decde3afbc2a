// Stand-in for CorelDRAW's VGCore curves (the host program): a curve of subpaths, each a start node and
// line or curve segments. Only the members the docker calls. Units: inches, y up from the page bottom.
using System.Collections.Generic;

namespace Corel.Interop.VGCore
{
    public class Curve
    {
        internal readonly List<SubPath> m_SubPaths = new List<SubPath>();

        public SubPaths SubPaths { get { return new SubPaths(m_SubPaths); } }

        public ItemList<Segment> Segments
        {
            get
            {
                List<Segment> segments = new List<Segment>();
                foreach (SubPath subPath in m_SubPaths)
                {
                    segments.AddRange(subPath.SegmentList);
                }
                return new ItemList<Segment>(segments);
            }
        }

        public bool Closed { get { return m_SubPaths.TrueForAll(s => s.Closed); } }

        public SubPath CreateSubPath(double x, double y)
        {
            SubPath subPath = new SubPath(this, x, y);
            m_SubPaths.Add(subPath);
            return subPath;
        }

        internal Curve Copy(double dx, double dy)
        {
            Curve copy = new Curve();
            foreach (SubPath s in m_SubPaths)
            {
                SubPath subPath = copy.CreateSubPath(s.StartX + dx, s.StartY + dy);
                foreach (Segment g in s.SegmentList)
                {
                    subPath.Append(g.Type, g.EndNode.PositionX + dx, g.EndNode.PositionY + dy, g.StartingControlPointX + dx,
                        g.StartingControlPointY + dy, g.EndingControlPointX + dx, g.EndingControlPointY + dy);
                }
                subPath.Closed = s.Closed;
            }
            return copy;
        }
    }

    public class SubPaths : ItemList<SubPath>
    {
        public SubPaths(List<SubPath> items) : base(items)
        {
        }
    }

    public class SubPath
    {
        private readonly Curve m_Curve;
        internal readonly List<Segment> SegmentList = new List<Segment>();

        internal SubPath(Curve curve, double x, double y)
        {
            m_Curve = curve;
            StartX = x;
            StartY = y;
        }

        public bool Closed { get; set; }
        internal double StartX { get; }
        internal double StartY { get; }

        /// <summary>
        /// AppendAtBeginning is ignored here; in CorelDRAW, true adds the segment at the start of
        /// the subpath.
        /// </summary>
        public Segment AppendLineSegment(double x, double y, bool AppendAtBeginning = false)
        {
            return Append(cdrSegmentType.cdrLineSegment, x, y, 0, 0, 0, 0);
        }

        public Segment AppendCurveSegment2(double x, double y, double StartingControlPointX, double StartingControlPointY,
            double EndingControlPointX, double EndingControlPointY, bool AppendAtBeginning = false)
        {
            return Append(cdrSegmentType.cdrCurveSegment, x, y, StartingControlPointX, StartingControlPointY, EndingControlPointX, EndingControlPointY);
        }

        internal Segment Append(cdrSegmentType type, double x, double y, double sx, double sy, double ex, double ey)
        {
            // the docker always appends at the end, so the stand-in does only that
            Segment segment = new Segment { Type = type, SubPathIndex = m_Curve.m_SubPaths.IndexOf(this) + 1 };
            Node last = SegmentList.Count > 0 ? SegmentList[SegmentList.Count - 1].EndNode : new Node { PositionX = StartX, PositionY = StartY };
            segment.StartNode = last;
            segment.EndNode = new Node { PositionX = x, PositionY = y };
            SegmentList.Add(segment);
            segment.StartingControlPointX = sx;
            segment.StartingControlPointY = sy;
            segment.EndingControlPointX = ex;
            segment.EndingControlPointY = ey;
            return segment;
        }

        // the start node, then each segment's control points (curves) and end node
        internal IEnumerable<double[]> Points()
        {
            yield return new double[] { StartX, StartY };
            foreach (Segment s in SegmentList)
            {
                if (s.Type == cdrSegmentType.cdrCurveSegment)
                {
                    yield return new double[] { s.StartingControlPointX, s.StartingControlPointY };
                    yield return new double[] { s.EndingControlPointX, s.EndingControlPointY };
                }
                yield return new double[] { s.EndNode.PositionX, s.EndNode.PositionY };
            }
        }
    }

    public class Segment
    {
        public int SubPathIndex { get; internal set; }
        public cdrSegmentType Type { get; internal set; }
        public Node StartNode { get; internal set; }
        public Node EndNode { get; internal set; }
        public double StartingControlPointX { get; internal set; }
        public double StartingControlPointY { get; internal set; }
        public double EndingControlPointX { get; internal set; }
        public double EndingControlPointY { get; internal set; }
    }

    public class Node
    {
        public double PositionX { get; internal set; }
        public double PositionY { get; internal set; }
    }
}
