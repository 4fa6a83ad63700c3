/*
 * Each test drives the ExportScript dialog through Ui, mostly on the drawing that Ui.Open writes
 * into a fresh temp folder. The tests check which tab entries are listed and checked, what the
 * select buttons do, the server and LicVal rows and how long they last, the text an export writes,
 * the html test page and the column width after a resize. Export goes through vdDocument.SaveAs,
 * which only reports success through OnSaveUnknownFileName, so a true result means the dialog's
 * handler wrote the file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using selveVo;
using VectorDraw.Professional.vdObjects;
using Xunit;

public class ExportScriptTests : IDisposable
{
    // What Ui.Drawing shows on each tab: used and default entries checked, the others not.
    static readonly string[,] Tabs =
    {
        { "tabLayers", "0+ Walls+ Unused-" },
        { "tabBlocks", "Door+ 0-" },
        { "tabLinetypes", "Continuous+ Dashed+ Dotted-" },
        { "tabTextStyles", "Standard+ Notes+ Titles-" },
        { "tabImages", "Logo+ Photo-" },
    };
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own folder, and Dispose
    /// deletes it with everything in it.
    /// </summary>
    readonly string dir = Ui.NewFolder();

    public void Dispose() { Directory.Delete(dir, true); }

    [Fact]
    public void Start_NewDrawingListsOnlyTheDefaultEntries()
    {
        // A new vdDocument holds only the defaults 0, Continuous and Standard, so the Blocks and
        // Images tabs list nothing.
        ExportScript dialog = Ui.Show(new vdDocument(), dir);
        Assert.Equal("0+", Ui.Entries(dialog, "tabLayers"));
        Assert.Equal("", Ui.Entries(dialog, "tabBlocks"));
        Assert.Equal("Continuous+", Ui.Entries(dialog, "tabLinetypes"));
        Assert.Equal("Standard+", Ui.Entries(dialog, "tabTextStyles"));
        Assert.Equal("", Ui.Entries(dialog, "tabImages"));
    }

    [Fact]
    public void Tables_ListEveryEntryWithTheUsedAndDefaultOnesChecked()
    {
        // In the Tabs row "Door+ 0-", the block named 0 is unchecked because no figure uses it and
        // only the layer table has 0 as its default.
        ExportScript dialog = Ui.Show(Ui.Open(dir), dir);
        for (int i = 0; i < Tabs.GetLength(0); i++)
            Assert.Equal(Tabs[i, 1], Ui.Entries(dialog, Tabs[i, 0]));
    }

    [Fact]
    public void SelectAllAndDeselectAll_ChangeOnlyTheUnlockedEntries()
    {
        ExportScript dialog = Ui.Show(Ui.Open(dir), dir);
        TabControl tabs = Ui.Find<TabControl>(dialog, "tabControl1");
        for (int i = 0; i < Tabs.GetLength(0); i++)
        {
            tabs.SelectedTab = tabs.TabPages[Tabs[i, 0]];
            Ui.Click(dialog, Tabs[i, 0] + "butSelectAll1");
            // Select All checks every entry, so each '-' turns to '+'; Deselect All keeps the used
            // and default entries checked, which gives back the first string.
            Assert.Equal(Tabs[i, 1].Replace('-', '+'), Ui.Entries(dialog, Tabs[i, 0]));
            Ui.Click(dialog, Tabs[i, 0] + "butDeselectAll1");
            Assert.Equal(Tabs[i, 1], Ui.Entries(dialog, Tabs[i, 0]));
        }
    }

    [Fact]
    public void ServerList_SaveSelectAndRemoveRows()
    {
        ExportScript dialog = Ui.Show(new vdDocument(), dir);
        TextBox server = Ui.Find<TextBox>(dialog, "textServerName"), licVals = Ui.Find<TextBox>(dialog, "textLicVals");
        ListView rows = Ui.Find<ListView>(dialog, "listView1");
        server.Text = "alpha"; licVals.Text = "k1;k2";
        Ui.Click(dialog, "butSave");
        server.Text = "beta"; licVals.Text = "k3";
        Ui.Click(dialog, "butSave");
        Assert.Equal(new[] { "alpha", "beta" }, rows.Items.Cast<ListViewItem>().Select(row => row.Text));

        // Selecting a row fills both boxes from it, and Remove clears them again.
        rows.Items[0].Selected = true;
        Assert.Equal("alpha", server.Text);
        Assert.Equal("k1;k2", licVals.Text);
        Ui.Click(dialog, "butRemove");
        Assert.Equal("beta", Assert.Single(rows.Items.Cast<ListViewItem>()).Text);
        // The joined text is empty only when both boxes are empty.
        Assert.Equal("", server.Text + licVals.Text);
    }

    [Fact]
    public void ServerList_IsKeptWhenCancelClosesTheDialog()
    {
        ExportScript dialog = Ui.Show(new vdDocument(), dir);
        Ui.Find<TextBox>(dialog, "textServerName").Text = "alpha";
        Ui.Find<TextBox>(dialog, "textLicVals").Text = "k1;k2";
        Ui.Click(dialog, "butSave");
        Ui.Click(dialog, "butCancel");
        Assert.True(dialog.IsDisposed);

        // A new dialog on a new document still shows the saved row, so the list outlives the
        // dialog that Cancel disposed; SubItems[0] holds the server and SubItems[1] the LicVal
        // text.
        ListView rows = Ui.Find<ListView>(Ui.Show(new vdDocument(), dir), "listView1");
        ListViewItem row = Assert.Single(rows.Items.Cast<ListViewItem>());
        Assert.Equal("alpha", row.SubItems[0].Text);
        Assert.Equal("k1;k2", row.SubItems[1].Text);
    }

    [Fact]
    public void Export_PurgesTheUncheckedEntriesAndWritesTheLicVals()
    {
        vdDocument document = Ui.Open(dir);
        ExportScript dialog = Ui.Show(document, dir);
        // Index 2 is Unused, in the order 0, Walls, Unused, so it is written; the unchecked
        // Dotted, Titles, Photo and block 0 are purged.
        Ui.Find<CheckedListBox>(dialog, "tabLayerscheckedListBox1").SetItemChecked(2, true);
        Ui.Find<TextBox>(dialog, "textLicVals").Text = "k1;k2";

        Assert.True(document.SaveAs(dir + "out.vds", null, "VDS"));
        // "k1;k2" becomes one licval line per value, ahead of the tables; removing '\r' makes the
        // check independent of the platform's line ending.
        Assert.Equal("licval k1\nlicval k2\nlayer 0\nlayer Walls\nlayer Unused\nblock Door\n"
            + "linetype Continuous\nlinetype Dashed\ntextstyle Standard\ntextstyle Notes\nimage Logo\n"
            + "figure line layer=Walls linetype=Dashed 0,0 10,0\nfigure text textstyle=Notes 1,1\n"
            + "figure insert block=Door 5,0\nfigure picture image=Logo 2,2\n",
            File.ReadAllText(dir + "out.vds").Replace("\r", ""));
    }

    [Fact]
    public void Export_WritesNothingForANameNotEndingInVdsAndNoLicValsWhenTheBoxIsEmpty()
    {
        vdDocument document = Ui.Open(dir);
        Ui.Show(document, dir);
        Assert.False(document.SaveAs(dir + "out.vdsx", null, "VDS"));
        Assert.False(File.Exists(dir + "out.vdsx"));

        // The upper-case name is accepted, and the LicVal box was left empty, so the file starts
        // at its first table line.
        Assert.True(document.SaveAs(dir + "OUT.VDS", null, "VDS"));
        Assert.StartsWith("layer 0", File.ReadAllText(dir + "OUT.VDS"));
    }

    [Fact]
    public void HtmlTestPage_IsWrittenBesideTheExportAndTheChoiceIsKept()
    {
        File.WriteAllText(dir + "drawing.txt", Ui.Drawing);
        string program = new Uri(typeof(Ui).Assembly.CodeBase).LocalPath;
        // The test assembly is run under mono so that Ui.Main handles the save dialog, with the
        // drawing and the .vds name as its arguments.
        ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + program + "\" \"" + dir + "drawing.txt\" \"" + dir + "page.vds\"");
        start.UseShellExecute = false;
        using (Process child = Process.Start(start))
        {
            Assert.True(child.WaitForExit(60000));
            // Per Ui.Main, 0 means the dialog closed after the export, and 2 means the test page
            // option was hidden.
            Assert.Equal(0, child.ExitCode);
        }
        Assert.True(File.Exists(dir + "page.vds"));
        Assert.Contains("'page.vds'", File.ReadAllText(dir + "page.html"));
        Assert.True(File.Exists(dir + "vdWebControl.js"));

        // The value is set first because the flag is static and other dialogs may already have
        // changed it.
        MainForm.mCreateHTMLPage = true;
        Ui.Find<CheckBox>(Ui.Show(new vdDocument(), dir), "checkCreateTestPage").Checked = false;
        Assert.False(MainForm.mCreateHTMLPage);
        Assert.False(Ui.Find<CheckBox>(Ui.Show(new vdDocument(), dir), "checkCreateTestPage").Checked);
    }

    [Fact]
    public void Resize_KeepsTheLicValColumnAtTheListWidthLess204()
    {
        ExportScript dialog = Ui.Show(new vdDocument(), dir);
        dialog.Width += 150;
        ListView rows = Ui.Find<ListView>(dialog, "listView1");
        // After the window grows by 150, the LicVal column still equals the list width less 204.
        Assert.Equal(rows.Width - 204, rows.Columns["LicVal"].Width);
    }
}
