// Stand-in for the drawing library of the VectorDraw.* namespaces (a CAD system that no registry serves):
// the table entries, figures and tables that selveVo's ExportScript dialog and this stand-in call.
using System.Collections;
using System.Collections.Generic;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Professional.vdPrimaries
{
    /// <summary>A named entry of a drawing; the dialog's lists show it by its name.</summary>
    public class vdPrimary
    {
        public string Name;
        public override string ToString() { return Name; }
    }
    public class vdLayer : vdPrimary { }
    public class vdBlock : vdPrimary { }
    public class vdLineType : vdPrimary { }
    public class vdTextstyle : vdPrimary { }
    public class vdImageDef : vdPrimary { }
    /// <summary>A figure of the drawing: Name is its kind ("line"), each entry it uses is set, the others null.</summary>
    public class vdFigure : vdPrimary
    {
        public vdLayer Layer;
        public vdLineType LineType;
        public vdTextstyle TextStyle;
        public vdBlock Block;
        public vdImageDef Image;
        public List<gPoint> Points = new List<gPoint>();
    }
}

namespace VectorDraw.Professional.vdCollections
{
    /// <summary>One table of a drawing, with at most one default entry.</summary>
    public class vdTable<T> : IEnumerable<T> where T : vdPrimary, new()
    {
        private readonly List<T> items = new List<T>();
        internal T Default;
        public T Add(string name)
        {
            T item = new T();
            item.Name = name;
            items.Add(item);
            return item;
        }
        public void AddItem(T item) { items.Add(item); }
        /// <summary>True when this very entry is in the table.</summary>
        public bool FindItem(vdPrimary item) { return item is T && items.Contains((T)item); }
        public T FindName(string name) { return items.Find(i => i.Name == name); }
        public bool IsDefault(vdPrimary item) { return item != null && item == Default; }
        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }
    public class vdLayers : vdTable<vdLayer> { }
    public class vdBlocks : vdTable<vdBlock> { }
    public class vdLineTypes : vdTable<vdLineType> { }
    public class vdTextstyles : vdTable<vdTextstyle> { }
    public class vdImages : vdTable<vdImageDef> { }
    /// <summary>The entries that an export keeps.</summary>
    public class vdPrimariesList : List<object>
    {
        public void AddItem(object item) { Add(item); }
    }
}
