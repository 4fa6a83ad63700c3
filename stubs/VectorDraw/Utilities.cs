// Stand-in for the drawing library of the VectorDraw.* namespaces (a CAD system that no registry serves):
// its file helpers, progress delegate, points, and the text that a figure is written as.
using System.Globalization;
using System.IO;
using System.Text;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Professional.Utilities
{
    public delegate void ProgressEventHandler(object sender, long percent, string jobDescription);

    public static class vdGlobals
    {
        public static string GetDirectoryName(string fileName) { return Path.GetDirectoryName(fileName); }
        public static string GetFileNameWithoutExtension(string fileName) { return Path.GetFileNameWithoutExtension(fileName); }
        public static bool IsFileExist(string fileName) { return File.Exists(fileName); }
    }
}

namespace VectorDraw.Geometry
{
    public struct gPoint
    {
        public double X, Y;
        /// <summary>Reads "x,y" with a '.' decimal point.</summary>
        public static gPoint Parse(string text)
        {
            string[] xy = text.Split(',');
            if (xy.Length != 2) throw new System.FormatException("not a point: " + text);
            return new gPoint { X = double.Parse(xy[0], CultureInfo.InvariantCulture), Y = double.Parse(xy[1], CultureInfo.InvariantCulture) };
        }
        public override string ToString() { return X.ToString(CultureInfo.InvariantCulture) + "," + Y.ToString(CultureInfo.InvariantCulture); }
    }
}

namespace VectorDraw.Render
{
    public static class vdTextRender
    {
        /// <summary>The figure as a line of the drawing format that vdDocument.Open reads.</summary>
        public static string ToText(vdFigure figure)
        {
            StringBuilder text = new StringBuilder("figure " + figure.Name);
            Use(text, "layer", figure.Layer);
            Use(text, "linetype", figure.LineType);
            Use(text, "textstyle", figure.TextStyle);
            Use(text, "block", figure.Block);
            Use(text, "image", figure.Image);
            foreach (var point in figure.Points) text.Append(" " + point);
            return text.ToString();
        }
        private static void Use(StringBuilder text, string key, vdPrimary entry)
        {
            if (entry != null) text.Append(" " + key + "=" + entry.Name);
        }
    }
}
