using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using selveVo;
using VectorDraw.Professional.vdObjects;

/// <summary>Joins the dialog to a drawing as MainForm does, and finds and clicks its controls.</summary>
static class Ui
{
    // Entries of all five tables: Walls, Dashed, Notes, Door and Logo are used by the figures, the others not.
    public const string Drawing = @"layer Walls
layer Unused
block Door
block 0
linetype Dashed
linetype Dotted
textstyle Notes
textstyle Titles
image Logo
image Photo
figure line layer=Walls linetype=Dashed 0,0 10,0
figure text textstyle=Notes 1,1
figure insert block=Door 5,0
figure picture image=Logo 2,2
";

    public static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "selveVo-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static vdDocument Open(string dir)
    {
        File.WriteAllText(dir + "drawing.txt", Drawing);
        vdDocument document = new vdDocument();
        document.Open(dir + "drawing.txt");
        return document;
    }

    /// <summary>A shown dialog for the document, so that its Load has run.</summary>
    public static ExportScript Show(vdDocument document, string resourcesPath)
    {
        ExportScript dialog = new ExportScript();
        dialog.InitializeDocument(document, resourcesPath);
        dialog.Show();
        return dialog;
    }

    public static T Find<T>(Form form, string name) where T : Control
    {
        return (T)form.Controls.Find(name, true)[0];
    }

    public static void Click(Form form, string name)
    {
        Find<Button>(form, name).PerformClick();
    }

    /// <summary>A tab's entries, each followed by + when checked and - when not.</summary>
    public static string Entries(Form form, string tab)
    {
        CheckedListBox list = Find<CheckedListBox>(form, tab + "checkedListBox1");
        return string.Join(" ", list.Items.Cast<object>().Select((item, i) => item + (list.GetItemChecked(i) ? "+" : "-")));
    }

    /// <summary>While a modal loop runs, clicks the first of these buttons on the newest window that is no ExportScript.</summary>
    public static Timer Answer(params string[] buttons)
    {
        Timer timer = new Timer { Interval = 300 };
        timer.Tick += delegate
        {
            Form top = Application.OpenForms.Cast<Form>().LastOrDefault();
            if (top == null || top is ExportScript) return;
            Button button = top.Controls.OfType<Button>().FirstOrDefault(b => buttons.Contains(b.Text));
            if (button != null) button.PerformClick();
        };
        timer.Start();
        return timer;
    }

    /// <summary>
    /// ExportScript looks for vdWebControl.js from Application.StartupPath, the folder of the started program, which
    /// under the test host is the SDK's. So the html page test starts this assembly as a program of its own:
    /// args are the drawing and the .vds name that the save dialog is answered with. 0 when the dialog closed, 2 when
    /// it did not show the test page option.
    /// </summary>
    [STAThread]
    static int Main(string[] args)
    {
        vdDocument document = new vdDocument();
        document.Open(args[0]);
        document.FileName = args[1];
        ExportScript dialog = Show(document, "");
        if (!Find<CheckBox>(dialog, "checkCreateTestPage").Visible) return 2;
        using (Answer("Save", "No"))
            Click(dialog, "butExport");
        return dialog.IsDisposed ? 0 : 1;
    }
}
