// Stand-in for the drawing library of the VectorDraw.* namespaces (a CAD system that no registry serves):
// the document that selveVo's ExportScript dialog lists and exports, with only the members it calls.
//
// The drawing file that Open reads is plain text, one item a line; blank lines and lines that start with '#' are skipped:
//   layer NAME, block NAME, linetype NAME, textstyle NAME, image NAME    a table entry (a name holds no spaces)
//   figure KIND [layer=NAME] [linetype=NAME] [textstyle=NAME] [block=NAME] [image=NAME] [X,Y ...]
// A figure uses the entries it names, which stand above it or are the defaults: layer 0, linetype Continuous,
// text style Standard. ExportScript writes the same format, with a line "licval VALUE" for each LicVal first.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using VectorDraw.Professional.Utilities;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace VectorDraw.Professional.vdObjects
{
    public class vdDocument
    {
        public delegate void GetSaveFileFilterFormatEventHandler(ref string saveFilter);
        public delegate void SaveUnknownFileName(object sender, string fileName, out bool success);
        public event GetSaveFileFilterFormatEventHandler OnGetSaveFileFilterFormat;
        public event SaveUnknownFileName OnSaveUnknownFileName;
        public event ProgressEventHandler OnProgress;

        public vdLayers Layers = new vdLayers();
        public vdBlocks Blocks = new vdBlocks();
        public vdLineTypes LineTypes = new vdLineTypes();
        public vdTextstyles TextStyles = new vdTextstyles();
        public vdImages Images = new vdImages();
        private readonly List<vdFigure> Figures = new List<vdFigure>();
        public string FileName = "";

        /// <summary>A new drawing holds only the default entries.</summary>
        public vdDocument()
        {
            Layers.Default = Layers.Add("0");
            LineTypes.Default = LineTypes.Add("Continuous");
            TextStyles.Default = TextStyles.Add("Standard");
        }

        /// <summary>Reads a drawing in the format above; false when there is no such file.</summary>
        public bool Open(string fileName)
        {
            if (!File.Exists(fileName)) return false;
            string[] lines = File.ReadAllLines(fileName);
            for (int n = 0; n < lines.Length; n++)
            {
                string[] words = lines[n].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#")) continue;
                try { ReadLine(words); }
                catch (FormatException e) { throw new FormatException(fileName + " line " + (n + 1) + ": " + e.Message); }
            }
            FileName = fileName;
            return true;
        }
        private void ReadLine(string[] words)
        {
            if (words.Length < 2) throw new FormatException("no name after " + words[0]);
            switch (words[0])
            {
                case "layer": Entry(Layers, words[1]); break;
                case "block": Entry(Blocks, words[1]); break;
                case "linetype": Entry(LineTypes, words[1]); break;
                case "textstyle": Entry(TextStyles, words[1]); break;
                case "image": Entry(Images, words[1]); break;
                case "figure": Figures.Add(ReadFigure(words)); break;
                default: throw new FormatException("unknown item " + words[0]);
            }
        }
        private static void Entry<T>(vdTable<T> table, string name) where T : vdPrimary, new()
        {
            if (table.FindName(name) == null) table.Add(name);
        }
        private vdFigure ReadFigure(string[] words)
        {
            vdFigure figure = new vdFigure();
            figure.Name = words[1];
            for (int i = 2; i < words.Length; i++)
            {
                string[] pair = words[i].Split('=');
                if (pair.Length == 1) { figure.Points.Add(VectorDraw.Geometry.gPoint.Parse(words[i])); continue; }
                switch (pair[0])
                {
                    case "layer": figure.Layer = Find(Layers, pair[1]); break;
                    case "linetype": figure.LineType = Find(LineTypes, pair[1]); break;
                    case "textstyle": figure.TextStyle = Find(TextStyles, pair[1]); break;
                    case "block": figure.Block = Find(Blocks, pair[1]); break;
                    case "image": figure.Image = Find(Images, pair[1]); break;
                    default: throw new FormatException("unknown key " + pair[0]);
                }
            }
            return figure;
        }
        private static T Find<T>(vdTable<T> table, string name) where T : vdPrimary, new()
        {
            T entry = table.FindName(name);
            if (entry == null) throw new FormatException("no entry " + name);
            return entry;
        }

        /// <summary>Adds to each given table the entries that the figures use; a null table is skipped.</summary>
        public void GetUsedTables(vdLayers layers, vdBlocks blocks, object otherTable, vdLineTypes linetypes, vdTextstyles textstyles, vdImages images, object otherTable2)
        {
            foreach (vdFigure figure in Figures)
            {
                Use(layers, figure.Layer);
                Use(blocks, figure.Block);
                Use(linetypes, figure.LineType);
                Use(textstyles, figure.TextStyle);
                Use(images, figure.Image);
            }
        }
        private static void Use<T>(vdTable<T> table, T entry) where T : vdPrimary, new()
        {
            if (table != null && entry != null && !table.FindItem(entry)) table.AddItem(entry);
        }

        /// <summary>
        /// Shows a save dialog with the filter that OnGetSaveFileFilterFormat hands back ("dialog filter?format name")
        /// and returns the chosen name, or null when it is cancelled; filter gets the format name.
        /// </summary>
        public string GetSaveFileNameDlg(string fileName, out string filter)
        {
            string saveFilter = "";
            if (OnGetSaveFileFilterFormat != null) OnGetSaveFileFilterFormat(ref saveFilter);
            string[] parts = saveFilter.Split('?');
            filter = parts.Length > 1 ? parts[1] : "";
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = parts[0];
                dialog.FileName = fileName;
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }

        /// <summary>The stand-in writes no format of its own, so every name goes to OnSaveUnknownFileName.</summary>
        public bool SaveAs(string fileName, object options, string filter)
        {
            bool success = false;
            if (OnSaveUnknownFileName != null) OnSaveUnknownFileName(this, fileName, out success);
            return success;
        }

        /// <summary>
        /// Writes the drawing to fileName with every table entry that is not in the vdPrimariesList options[0] purged,
        /// and each LicVal (none when licvals is null); false when the file can't be written.
        /// </summary>
        public bool ExportScript(string fileName, string[] licvals, object[] options)
        {
            vdPrimariesList kept = (vdPrimariesList)options[0];
            List<string> lines = new List<string>();
            if (licvals != null)
                foreach (string licval in licvals) lines.Add("licval " + licval);
            Keep(lines, "layer", Layers, kept);
            Keep(lines, "block", Blocks, kept);
            Keep(lines, "linetype", LineTypes, kept);
            Keep(lines, "textstyle", TextStyles, kept);
            Keep(lines, "image", Images, kept);
            foreach (vdFigure figure in Figures) lines.Add(vdTextRender.ToText(figure));
            try
            {
                using (StreamWriter writer = new StreamWriter(fileName))
                    for (int i = 0; i < lines.Count; i++)
                    {
                        writer.WriteLine(lines[i]);
                        if (OnProgress != null) OnProgress(this, (i + 1) * 100L / lines.Count, "Export");
                    }
            }
            catch (IOException) { return false; }
            catch (UnauthorizedAccessException) { return false; }
            return true;
        }
        private static void Keep<T>(List<string> lines, string keyword, vdTable<T> table, vdPrimariesList kept) where T : vdPrimary, new()
        {
            foreach (T entry in table)
                if (kept.Contains(entry)) lines.Add(keyword + " " + entry.Name);
        }
    }
}
