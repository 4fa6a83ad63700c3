using System;
using System.Windows.Forms;
using VectorDraw.Professional.vdObjects;

namespace selveVo
{
    /// <summary>
    /// The start of the program: the ExportScript dialog for the drawing file named on the command line, or for
    /// a new drawing, with the program's folder as its resources path.
    /// </summary>
    public static class MainForm
    {
        //whether an export also writes the html test page; each new ExportScript starts with it
        public static System.Boolean mCreateHTMLPage = true;

        [STAThread]
        static void Main(string[] args)
        {
            vdDocument document = new vdDocument();
            if (args.Length > 0 && !document.Open(args[0]))
            {
                Console.Error.WriteLine("No drawing file " + args[0]);
                Environment.ExitCode = 1;
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ExportScript dialog = new ExportScript();
            dialog.InitializeDocument(document, Application.StartupPath + System.IO.Path.DirectorySeparatorChar);
            Application.Run(dialog);
        }
    }
}
