// Stand-in for CorelDRAW's VGCore Application (the host program): an in-memory application holding
// the documents a host or test opens. Only the members the docker calls. Units: inches, y up from the page bottom.
using System.Collections;
using System.Collections.Generic;

namespace Corel.Interop.VGCore
{
    public class Application
    {
        public Document ActiveDocument { get; private set; }
        public Page ActivePage { get { return ActiveDocument == null ? null : ActiveDocument.ActivePage; } }
        public bool Optimization { get; set; }
        public bool EventsEnabled { get; set; } = true;
        /// <summary>
        /// Fixed at 24 here; CorelDRAW reports the version that is running.
        /// </summary>
        public int VersionMajor { get { return 24; } }
        public int VersionMinor { get { return 0; } }

        public Document CreateDocument()
        {
            ActiveDocument = new Document();
            return ActiveDocument;
        }

        /// <summary>
        /// Does nothing here; CorelDRAW redraws its window.
        /// </summary>
        public void Refresh()
        {
        }

        public Color CreateRGBColor(int Red, int Green, int Blue)
        {
            return new Color(Red, Green, Blue);
        }

        // CorelDRAW's default colour scheme; a host that wants another changes this value.
        public object GetApplicationPreferenceValue(string SectionName, string PreferenceName)
        {
            if (SectionName == "WindowScheme" && PreferenceName == "Colors")
            {
                return "LightGrey";
            }
            return null;
        }

        public Curve CreateCurve(Document Document)
        {
            return new Curve();
        }
    }

    // The collections enumerate a copy, so that a caller may delete while it enumerates.
    public class ItemList<T> : IEnumerable<T>
    {
        protected readonly List<T> m_Items;

        public ItemList(List<T> items)
        {
            m_Items = items;
        }

        public int Count { get { return m_Items.Count; } }

        public IEnumerator<T> GetEnumerator()
        {
            return new List<T>(m_Items).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ShapeRange : ItemList<Shape>
    {
        public ShapeRange() : base(new List<Shape>())
        {
        }

        public Shape this[int Index] { get { return m_Items[Index - 1]; } }

        public void Add(Shape Shape)
        {
            m_Items.Add(Shape);
        }
    }

    public enum cdrExportRange
    {
        cdrAllPages = 0,
        cdrCurrentPage = 1,
        cdrSelection = 2
    }

    public enum cdrFillType
    {
        cdrNoFill = 0,
        cdrUniformFill = 1
    }

    public enum cdrAntiAliasingType
    {
        cdrNoAntiAliasing = 0,
        cdrNormalAntiAliasing = 1
    }

    public enum cdrCompressionType
    {
        cdrCompressionNone = 0
    }
}
