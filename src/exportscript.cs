/*
 * Lets the user export a VectorDraw document to a .vds script while choosing which layers, blocks,
 * linetypes, text styles and image definitions are kept, and keeps a list of server name and
 * LicVal pairs in a text file. InitializeDocument must run before the form loads. Load then fills
 * one checked list per tab, in which used and default items start checked and are locked. Load
 * also hooks the document's save-filter and unknown-file-name events, which are unhooked when the
 * form closes. Export runs the document's save dialog and SaveAs; for a .vds name the hooked
 * handler collects the checked items and calls the document's ExportScript.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VectorDraw;
using VectorDraw.Geometry;
using VectorDraw.Render;
using VectorDraw.Professional.Utilities;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdPrimaries;

namespace selveVo
{
    public class ExportScript : System.Windows.Forms.Form
    {
        //variable that stores used objects in the document
        private vdLayers usedlayers = new vdLayers();
        /// <summary>
        /// These collections are filled once by GetUsedTables in InitializeForm. They decide both
        /// which items start checked and which ones checkedListBox1_ItemCheck refuses to uncheck.
        /// </summary>
        private vdBlocks usedblocks = new vdBlocks();
        private vdLineTypes usedlinetypes = new vdLineTypes();
        private vdTextstyles usedtextstyles = new vdTextstyles();
        private vdImages usedimages = new vdImages();
        //Document object
        private vdDocument mDoc;
        //variable holding the resources path
        private System.String mResourcesPath = "";
        //variable to Raise or not events
        private System.Boolean raiseEvent = true;
        //variable to control the messagebox showing in the focus event
        private System.Boolean GlobalShowMessage = true;
        /// <summary>
        /// Holds designer components; Dispose releases it only when it is non-null.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private System.Windows.Forms.Label labLicVal;
        private System.Windows.Forms.TextBox textLicVals;
        private System.Windows.Forms.Label labDescription;
        private System.Windows.Forms.Button butExport;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabLayers;
        private System.Windows.Forms.TabPage tabBlocks;
        private System.Windows.Forms.Label labDescription2;
        private System.Windows.Forms.TabPage tabLinetypes;
        private System.Windows.Forms.TabPage tabImages;
        private System.Windows.Forms.TabPage tabTextStyles;
        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.Button butSave;
        private System.Windows.Forms.Label labServerName;
        private System.Windows.Forms.TextBox textServerName;
        private System.Windows.Forms.Button butRemove;
        private System.Windows.Forms.Label labProgress;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.CheckBox checkCreateTestPage;
        public ExportScript()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Disposes the components container only on an explicit dispose (disposing true), then
        /// lets the base form release its controls and handle.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The five tab pages are created empty here; their lists and buttons are
        /// added at run time by AddControlsToTab. The Load, FormClosed and Resize handlers are
        /// wired at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.labLicVal = new System.Windows.Forms.Label();
            this.textLicVals = new System.Windows.Forms.TextBox();
            this.labDescription = new System.Windows.Forms.Label();
            this.butExport = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabLayers = new System.Windows.Forms.TabPage();
            this.tabBlocks = new System.Windows.Forms.TabPage();
            this.tabLinetypes = new System.Windows.Forms.TabPage();
            this.tabImages = new System.Windows.Forms.TabPage();
            this.tabTextStyles = new System.Windows.Forms.TabPage();
            this.labDescription2 = new System.Windows.Forms.Label();
            this.butCancel = new System.Windows.Forms.Button();
            this.listView1 = new System.Windows.Forms.ListView();
            this.butSave = new System.Windows.Forms.Button();
            this.labServerName = new System.Windows.Forms.Label();
            this.textServerName = new System.Windows.Forms.TextBox();
            this.butRemove = new System.Windows.Forms.Button();
            this.labProgress = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.checkCreateTestPage = new System.Windows.Forms.CheckBox();
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labLicVal
            // 
            this.labLicVal.AutoSize = true;
            this.labLicVal.Location = new System.Drawing.Point(41, 61);
            this.labLicVal.Name = "labLicVal";
            this.labLicVal.Size = new System.Drawing.Size(45, 13);
            this.labLicVal.TabIndex = 0;
            this.labLicVal.Text = "LicVal : ";
            // 
            // textLicVals
            // 
            this.textLicVals.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)); 
            this.textLicVals.Location = new System.Drawing.Point(92, 58);
            this.textLicVals.Name = "textLicVals";
            this.textLicVals.Size = new System.Drawing.Size(774, 20);
            this.textLicVals.TabIndex = 1;
            // 
            // labDescription
            // 
            this.labDescription.AutoSize = true;
            this.labDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labDescription.Location = new System.Drawing.Point(60, 9);
            this.labDescription.Name = "labDescription";
            this.labDescription.Size = new System.Drawing.Size(403, 20);
            this.labDescription.TabIndex = 2;
            this.labDescription.Text = "Place your LicVals here separated with the \";\" character.";
            // 
            // butExport
            // 
            this.butExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butExport.Location = new System.Drawing.Point(773, 515);
            this.butExport.Name = "butExport";
            this.butExport.Size = new System.Drawing.Size(75, 23);
            this.butExport.TabIndex = 3;
            this.butExport.Text = "Export";
            this.butExport.UseVisualStyleBackColor = true;
            this.butExport.Click += new System.EventHandler(this.butExport_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabLayers);
            this.tabControl1.Controls.Add(this.tabBlocks);
            this.tabControl1.Controls.Add(this.tabLinetypes);
            this.tabControl1.Controls.Add(this.tabImages);
            this.tabControl1.Controls.Add(this.tabTextStyles);
            this.tabControl1.Location = new System.Drawing.Point(15, 234);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(913, 274);
            this.tabControl1.TabIndex = 4;
            // 
            // tabLayers
            // 
            this.tabLayers.Location = new System.Drawing.Point(4, 22);
            this.tabLayers.Name = "tabLayers";
            this.tabLayers.Padding = new System.Windows.Forms.Padding(3);
            this.tabLayers.Size = new System.Drawing.Size(905, 248);
            this.tabLayers.TabIndex = 0;
            this.tabLayers.Text = "Layers";
            this.tabLayers.UseVisualStyleBackColor = true;
            // 
            // tabBlocks
            // 
            this.tabBlocks.Location = new System.Drawing.Point(4, 22);
            this.tabBlocks.Name = "tabBlocks";
            this.tabBlocks.Padding = new System.Windows.Forms.Padding(3);
            this.tabBlocks.Size = new System.Drawing.Size(905, 248);
            this.tabBlocks.TabIndex = 1;
            this.tabBlocks.Text = "Blocks";
            this.tabBlocks.UseVisualStyleBackColor = true;
            // 
            // tabLinetypes
            // 
            this.tabLinetypes.Location = new System.Drawing.Point(4, 22);
            this.tabLinetypes.Name = "tabLinetypes";
            this.tabLinetypes.Size = new System.Drawing.Size(905, 248);
            this.tabLinetypes.TabIndex = 2;
            this.tabLinetypes.Text = "Linetypes";
            this.tabLinetypes.UseVisualStyleBackColor = true;
            // 
            // tabImages
            // 
            this.tabImages.Location = new System.Drawing.Point(4, 22);
            this.tabImages.Name = "tabImages";
            this.tabImages.Size = new System.Drawing.Size(905, 248);
            this.tabImages.TabIndex = 4;
            this.tabImages.Text = "Images";
            this.tabImages.UseVisualStyleBackColor = true;
            // 
            // tabTextStyles
            // 
            this.tabTextStyles.Location = new System.Drawing.Point(4, 22);
            this.tabTextStyles.Name = "tabTextStyles";
            this.tabTextStyles.Size = new System.Drawing.Size(905, 248);
            this.tabTextStyles.TabIndex = 5;
            this.tabTextStyles.Text = "TextStyles";
            this.tabTextStyles.UseVisualStyleBackColor = true;
            // 
            // labDescription2
            // 
            this.labDescription2.AutoSize = true;
            this.labDescription2.Location = new System.Drawing.Point(16, 216);
            this.labDescription2.Name = "labDescription2";
            this.labDescription2.Size = new System.Drawing.Size(358, 13);
            this.labDescription2.TabIndex = 5;
            this.labDescription2.Text = "The below selected primaries will not be purged from the exported drawing.";
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.Location = new System.Drawing.Point(854, 515);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(75, 23);
            this.butCancel.TabIndex = 6;
            this.butCancel.Text = "Cancel";
            this.butCancel.UseVisualStyleBackColor = true;
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listView1.FullRowSelect = true;
            this.listView1.LabelWrap = false;
            this.listView1.Location = new System.Drawing.Point(15, 84);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(849, 127);
            this.listView1.TabIndex = 7;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // butSave
            // 
            this.butSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.butSave.Location = new System.Drawing.Point(872, 32);
            this.butSave.Name = "butSave";
            this.butSave.Size = new System.Drawing.Size(57, 47);
            this.butSave.TabIndex = 8;
            this.butSave.Text = "Save";
            this.butSave.UseVisualStyleBackColor = true;
            this.butSave.Click += new System.EventHandler(this.butSave_Click);
            // 
            // labServerName
            // 
            this.labServerName.AutoSize = true;
            this.labServerName.Location = new System.Drawing.Point(12, 35);
            this.labServerName.Name = "labServerName";
            this.labServerName.Size = new System.Drawing.Size(75, 13);
            this.labServerName.TabIndex = 9;
            this.labServerName.Text = "Server Name :";
            // 
            // textServerName
            // 
            this.textServerName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textServerName.Location = new System.Drawing.Point(92, 32);
            this.textServerName.Name = "textServerName";
            this.textServerName.Size = new System.Drawing.Size(774, 20);
            this.textServerName.TabIndex = 10;
            // 
            // butRemove
            // 
            this.butRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.butRemove.Location = new System.Drawing.Point(872, 121);
            this.butRemove.Name = "butRemove";
            this.butRemove.Size = new System.Drawing.Size(57, 45);
            this.butRemove.TabIndex = 11;
            this.butRemove.Text = "Remove Selected";
            this.butRemove.UseVisualStyleBackColor = true;
            this.butRemove.Click += new System.EventHandler(this.butRemove_Click);
            // 
            // labProgress
            // 
            this.labProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labProgress.AutoSize = true;
            this.labProgress.Location = new System.Drawing.Point(16, 522);
            this.labProgress.Name = "labProgress";
            this.labProgress.Size = new System.Drawing.Size(54, 13);
            this.labProgress.TabIndex = 12;
            this.labProgress.Text = "Progress :";
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.progressBar1.Location = new System.Drawing.Point(76, 515);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(187, 23);
            this.progressBar1.Step = 1;
            this.progressBar1.TabIndex = 13;
            // 
            // checkCreateTestPage
            // 
            this.checkCreateTestPage.AutoSize = true;
            this.checkCreateTestPage.Checked = true;
            this.checkCreateTestPage.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkCreateTestPage.Location = new System.Drawing.Point(601, 519);
            this.checkCreateTestPage.Name = "checkCreateTestPage";
            this.checkCreateTestPage.Size = new System.Drawing.Size(131, 17);
            this.checkCreateTestPage.TabIndex = 14;
            this.checkCreateTestPage.Text = "Create html Test Page";
            this.checkCreateTestPage.UseVisualStyleBackColor = true;
            this.checkCreateTestPage.CheckedChanged += new System.EventHandler(this.checkCreateTestPage_CheckedChanged);
            // 
            // ExportScript
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(940, 550);
            this.Controls.Add(this.checkCreateTestPage);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.labProgress);
            this.Controls.Add(this.butRemove);
            this.Controls.Add(this.textServerName);
            this.Controls.Add(this.labServerName);
            this.Controls.Add(this.butSave);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.labDescription2);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.butExport);
            this.Controls.Add(this.labDescription);
            this.Controls.Add(this.textLicVals);
            this.Controls.Add(this.labLicVal);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 438);
            this.Name = "ExportScript";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "ExportScript";
            this.Load += new System.EventHandler(this.ExportScript_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ExportScript_FormClosed);
            this.Resize += new System.EventHandler(this.ExportScript_Resize);
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        /// <summary>
        /// Builds one tab's content at run time. Each control name is prefixed with the tab's Name,
        /// so the shared handlers recover the tab by stripping the suffix. The list is added first,
        /// which makes it Controls[0]; InitializeForm, ExportFile and the select buttons all rely
        /// on that position. On a 905 by 248 page the list is 893 by 191, SelectAll sits at (824,
        /// 219) and DeselectAll at (743, 219).
        /// </summary>
        private void AddControlsToTab(TabPage tab)
        {
            //CheckedListbox
            CheckedListBox c = new CheckedListBox();
            c.FormattingEnabled = true;
            c.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            c.Location = new System.Drawing.Point(6, 6);
            // The suffix "checkedListBox1" is removed again in checkedListBox1_ItemCheck to get
            // the tab name, so the two strings must stay identical.
            c.Name = tab.Name + "checkedListBox1";
            c.Size = new System.Drawing.Size(tab.Width - 12, tab.Height - 57);
            c.TabIndex = 0;
            // Each click toggles the check at once, and each toggle passes through
            // checkedListBox1_ItemCheck, which can veto it.
            c.CheckOnClick = true;
            c.ItemCheck += new ItemCheckEventHandler(this.checkedListBox1_ItemCheck);
            //Select All button
            Button butSelectAll = new Button();
            butSelectAll.Location = new System.Drawing.Point(tab.Width - 81, tab.Height - 29);
            butSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            // butSelectAll_Click strips "butSelectAll1" from this name and looks the tab up by the
            // remainder. The remainder must equal the TabPage Name key.
            butSelectAll.Name = tab.Name + "butSelectAll1";
            butSelectAll.Size = new System.Drawing.Size(75, 23);
            butSelectAll.TabIndex = 1;
            butSelectAll.Text = "SelectAll";
            butSelectAll.UseVisualStyleBackColor = true;
            butSelectAll.Click += new System.EventHandler(this.butSelectAll_Click);

            //DeselectAll Button
            Button butDeselect = new Button();
            butDeselect.Location = new System.Drawing.Point(tab.Width - 162, tab.Height - 29);
            butDeselect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            butDeselect.Name = tab.Name + "butDeselectAll1";
            butDeselect.Size = new System.Drawing.Size(75, 23);
            butDeselect.TabIndex = 2;
            butDeselect.Text = "DeselectAll";
            butDeselect.UseVisualStyleBackColor = true;
            butDeselect.Click += new System.EventHandler(this.butDeselectAll_Click);

            //add controls to tab
            tab.Controls.Add(c);
            tab.Controls.Add(butDeselect);
            tab.Controls.Add(butSelectAll);
        }
        /// <summary>
        /// The web control script is looked for two folders above the startup folder. The test-page
        /// option is shown only when that file exists. The checkbox then takes the stored
        /// MainForm.mCreateHTMLPage value, which also fires checkCreateTestPage_CheckedChanged and
        /// writes the same value back.
        /// </summary>
        private void CheckIfWebControlIsPresent()
        {
            String appPath = System.Windows.Forms.Application.StartupPath;
            String vdWebControlPath = appPath + "\\..\\..\\vdWebControl\\webControl\\vdWebControl.js";
            if (System.IO.File.Exists(vdWebControlPath))
            {
                checkCreateTestPage.Visible = true;
            }
            else
            {
                checkCreateTestPage.Visible = false;
            }
            checkCreateTestPage.Checked = MainForm.mCreateHTMLPage;
        }
        /// <summary>
        /// Requires mDoc to be set. raiseEvent stays false while the lists are filled, so
        /// checkedListBox1_ItemCheck returns at once instead of locking items or showing messages
        /// during Items.Add.
        /// </summary>
        private void InitializeForm()
        {
            raiseEvent = false;
            AddControlsToTab(tabLayers);
            AddControlsToTab(tabBlocks);
            AddControlsToTab(tabLinetypes);
            AddControlsToTab(tabTextStyles);
            AddControlsToTab(tabImages);

            // The two null arguments leave those table kinds uncollected. Only the five
            // collections held in fields are filled.
            mDoc.GetUsedTables(usedlayers, usedblocks, null, usedlinetypes, usedtextstyles, usedimages, null);

            CheckedListBox c = tabLayers.Controls[0] as CheckedListBox;
            System.Boolean itemchecked = false;
            //add layers elemensts to layer tab page
            foreach (vdLayer item in mDoc.Layers)
            {
                itemchecked = false;
                // An item starts checked if the drawing uses it or if the table reports it as a
                // default entry. Unused, non-default items start unchecked and will be left out of
                // the export.
                if (usedlayers.FindItem(item))
                {
                    itemchecked = true;
                }
                if (!itemchecked)
                {
                    if (mDoc.Layers.IsDefault(item))
                        itemchecked = true;
                }
                c.Items.Add(item, itemchecked);
            }
            //add blocks elements to block tab page
            c = tabBlocks.Controls[0] as CheckedListBox;
            foreach (vdBlock item in mDoc.Blocks)
            {
                itemchecked = false;
                if (usedblocks.FindItem(item))
                {
                    itemchecked = true;
                }
                if (!itemchecked)
                {
                    if (mDoc.Blocks.IsDefault(item))
                        itemchecked = true;
                }
                c.Items.Add(item, itemchecked);
            }
            //add linetypes elements to linetype tab page
            c = tabLinetypes.Controls[0] as CheckedListBox;
            foreach (vdLineType item in mDoc.LineTypes)
            {
                itemchecked = false;
                if (usedlinetypes.FindItem(item))
                {
                    itemchecked = true;
                }
                if (!itemchecked)
                {
                    if (mDoc.LineTypes.IsDefault(item))
                        itemchecked = true;
                }
                c.Items.Add(item, itemchecked);
            }
            //add textstyles elements to textstyle tab page
            c = tabTextStyles.Controls[0] as CheckedListBox;
            foreach (vdTextstyle item in mDoc.TextStyles)
            {
                itemchecked = false;
                if (usedtextstyles.FindItem(item))
                {
                    itemchecked = true;
                }
                if (!itemchecked)
                {
                    if (mDoc.TextStyles.IsDefault(item))
                        itemchecked = true;
                }
                c.Items.Add(item, itemchecked);
            }
            //add images elements to image tab page
            c = tabImages.Controls[0] as CheckedListBox;
            // Image definitions have no default test, so only the used ones start checked.
            foreach (vdImageDef item in mDoc.Images)
            {
                itemchecked = false;
                if (usedimages.FindItem(item))
                {
                    itemchecked = true;
                }
                c.Items.Add(item, itemchecked);
            }
            raiseEvent = true;
            CheckIfWebControlIsPresent();
        }
        /// <summary>
        /// Does nothing when no resources path was given. Otherwise it overwrites LicVals.txt
        /// (append is false) with two lines per list entry: the server name, then the LicVals. The
        /// path is joined directly to the file name, so it must already end with a separator.
        /// </summary>
        private void SaveLicValsToFile()
        {
            if (mResourcesPath == "") return;
            String filename = "LicVals.txt";
            System.IO.StreamWriter w = new System.IO.StreamWriter(mResourcesPath + filename,false);
            foreach (ListViewItem item in listView1.Items)
            {
                w.WriteLine(item.SubItems[0].Text);
                w.WriteLine(item.SubItems[1].Text);
            }
            w.Close();
        }
        /// <summary>
        /// Reads the file written by SaveLicValsToFile two lines at a time, trimming each line, and
        /// appends one list row per pair. A missing file leaves the list empty.
        /// </summary>
        private void LoadLicValsFromFile()
        {
            String filename = "LicVals.txt";
            if (vdGlobals.IsFileExist(mResourcesPath + filename))
            {
                System.IO.StreamReader reader = new System.IO.StreamReader(mResourcesPath + filename);
                String serverName = "";
                String licvals = "";
                while (!reader.EndOfStream)
                {
                    serverName = reader.ReadLine().Trim();
                    licvals = reader.ReadLine().Trim();
                    listView1.Items.Add(new ListViewItem(new String[] { serverName, licvals }));
                }
                reader.Close();
            }
        }
        /// <summary>
        /// Copies the selected entry back into the two text boxes. SelectedIndexChanged also fires
        /// when the selection is cleared, and the Count check ignores that case.
        /// </summary>
        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection items = listView1.SelectedItems;
            if (items == null) return;
            if (items.Count != 1) return;
            textLicVals.Text = items[0].SubItems[1].Text;
            textServerName.Text = items[0].SubItems[0].Text;
        }
        /// <summary>
        /// The columns are keyed "ServerName" and "LicVal"; ExportScript_Resize looks up "LicVal"
        /// by that key. The widths start at 200 and 534.
        /// </summary>
        private void InitializeList()
        {
            listView1.Columns.Clear();
            listView1.Columns.Add("ServerName", "ServerName", 200, HorizontalAlignment.Left, -1);
            listView1.Columns.Add("LicVal", "LicVal", 534, HorizontalAlignment.Left, -1);
        }
        #region Public Methods
        /// <summary>
        /// Must be called before the form is shown. ExportScript_Load returns without setting
        /// anything up while mDoc is null.
        /// </summary>
        public void InitializeDocument(vdDocument Document,String ResourcesPath)
        {
            mDoc = Document;
            mResourcesPath = ResourcesPath;
        }
        #endregion
        #region Form members
        /// <summary>
        /// Writes the list to disk and detaches both document handlers, so later saves of the
        /// document no longer reach this closed form. Removing with a new delegate works because C#
        /// delegates compare equal by target and method.
        /// </summary>
        private void ExportScript_FormClosed(object sender, FormClosedEventArgs e)
        {
            SaveLicValsToFile();
            mDoc.OnGetSaveFileFilterFormat -= new vdDocument.GetSaveFileFilterFormatEventHandler(this.mDoc_OnGetSaveFileFilterFormat);
            mDoc.OnSaveUnknownFileName -= new vdDocument.SaveUnknownFileName(this.mDoc_OnSaveUnknownFileName);
        }
        /// <summary>
        /// The order matters: the tabs and the used collections come first, then the columns, then
        /// the saved pairs are loaded into those columns. The document events are hooked last.
        /// </summary>
        private void ExportScript_Load(object sender, EventArgs e)
        {
            if (mDoc == null) return;
            InitializeForm();
            InitializeList();
            LoadLicValsFromFile();
            mDoc.OnGetSaveFileFilterFormat += new vdDocument.GetSaveFileFilterFormatEventHandler(this.mDoc_OnGetSaveFileFilterFormat);
            mDoc.OnSaveUnknownFileName += new vdDocument.SaveUnknownFileName(this.mDoc_OnSaveUnknownFileName);
        }
        #endregion
        #region mDoc Events
        /// <summary>
        /// Only names ending in .vds (case-insensitive, so "plan.VDS" also matches) go to
        /// ExportFile. Any other name reports failure through success.
        /// </summary>
        private void mDoc_OnSaveUnknownFileName(object sender, String fileName, out bool success)
        {
            success = false;
            if(fileName.EndsWith(".vds",StringComparison.CurrentCultureIgnoreCase))
                success = ExportFile(fileName);
        }
        /// <summary>
        /// Replaces the filter the document's save dialog offers, so the dialog opened by
        /// butExport_Click proposes the .vds format.
        /// </summary>
        private void mDoc_OnGetSaveFileFilterFormat(ref String saveFilter)
        {
            saveFilter = "VectorDraw Script(*.vds)|*.vds?VDS";
        }
        #endregion
        /// <summary>
        /// Vetoes an uncheck of a locked item by setting NewValue back to CurrentValue, so the item
        /// keeps its state. The tab name recovered from the list's Name selects which used
        /// collection is consulted. The message is suppressed while the SelectAll and DeselectAll
        /// buttons loop, because they clear GlobalShowMessage.
        /// </summary>
        private void checkedListBox1_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (!raiseEvent) return;
            CheckedListBox chkLst = sender as CheckedListBox;
            String tabName = chkLst.Name.Replace("checkedListBox1","");
            vdPrimary itemtocheck = chkLst.Items[e.Index] as vdPrimary;
            System.Boolean locked = false;
            if (tabName.Contains("Layers") && usedlayers.FindItem(itemtocheck) || mDoc.Layers.IsDefault(itemtocheck))
            {
                locked = true;
                e.NewValue = e.CurrentValue;
            }
            else if (tabName.Contains("Blocks") && usedblocks.FindItem(itemtocheck) || mDoc.Blocks.IsDefault(itemtocheck))
            {
                locked = true;
                e.NewValue = e.CurrentValue;
            }
            else if (tabName.Contains("Linetypes") && usedlinetypes.FindItem(itemtocheck) || mDoc.LineTypes.IsDefault(itemtocheck))
            {
                locked = true;
                e.NewValue = e.CurrentValue;
            }
            else if (tabName.Contains("Images") && usedimages.FindItem(itemtocheck))
            {
                locked = true;
                e.NewValue = e.CurrentValue;
            }
            else if (tabName.Contains("TextStyles") && usedtextstyles.FindItem(itemtocheck) || mDoc.TextStyles.IsDefault(itemtocheck))
            {
                locked = true;
                e.NewValue = e.CurrentValue;
            }
            if (locked && GlobalShowMessage) MessageBox.Show("Cannot unselect used item");
        }
        /// <summary>
        /// Builds the columns if none exist yet, so the keyed "LicVal" lookup does not fail. The
        /// LicVal column then fills the list width minus 204; a list 849 wide gives 645.
        /// </summary>
        private void ExportScript_Resize(object sender, EventArgs e)
        {
            if (listView1.Columns.Count == 0) InitializeList();
            listView1.Columns["LicVal"].Width = listView1.Width - 204;
        }
        /// <summary>
        /// Unchecks every item on the button's tab, found by stripping "butDeselectAll1" from the
        /// button name. Used and default items stay checked through checkedListBox1_ItemCheck. The
        /// message is switched off during the loop so one box is not shown per locked item.
        /// </summary>
        private void butDeselectAll_Click(object sender, EventArgs e)
        {
            GlobalShowMessage = false;
            Button but = sender as Button;
            String tabName = but.Name.Replace("butDeselectAll1", "");
            Int32 ind = tabControl1.TabPages.IndexOfKey(tabName);
            TabPage tab = tabControl1.TabPages[ind];
            CheckedListBox chkLst = tab.Controls[0] as CheckedListBox;
            for (int i = 0; i < chkLst.Items.Count; i++)
            {
                chkLst.SetItemChecked(i, false);
            }
            GlobalShowMessage = true;
        }
        /// <summary>
        /// Checks every item on the button's tab, found by key the same way. Checking is never
        /// vetoed in practice, because the handler only restores the current value.
        /// </summary>
        private void butSelectAll_Click(object sender, EventArgs e)
        {
            GlobalShowMessage = false;
            Button but = sender as Button;
            String tabName = but.Name.Replace("butSelectAll1", "");
            Int32 ind = tabControl1.TabPages.IndexOfKey(tabName);
            TabPage tab = tabControl1.TabPages[ind];
            CheckedListBox chkLst = tab.Controls[0] as CheckedListBox;
            for (int i = 0; i < chkLst.Items.Count; i++)
            {
                chkLst.SetItemChecked(i, true);
            }
            GlobalShowMessage = true;
        }
        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Turns the LicVals text into an array split on ';', so "a;b" gives ["a", "b"]. An empty
        /// box passes null instead. All checked items from the five lists are gathered into one
        /// list, and that list and the flag are passed to the document's ExportScript. Its result
        /// becomes the save's success.
        /// </summary>
        private bool ExportFile(String fileName)
        {
            String temp = textLicVals.Text;
            String[] licvals = new String[0];
            if (temp != "")
                licvals = temp.Split(';');
            else licvals = null;
            vdPrimariesList usedlist = new vdPrimariesList();
            CheckedListBox list = tabLayers.Controls[0] as CheckedListBox;
            int i = 0;
            for (i = 0; i < list.Items.Count; i++)
            {
                if (list.GetItemChecked(i))
                    usedlist.AddItem(list.Items[i]);
            }
            list = tabBlocks.Controls[0] as CheckedListBox;
            for (i = 0; i < list.Items.Count; i++)
            {
                if (list.GetItemChecked(i))
                    usedlist.AddItem(list.Items[i]);
            }
            list = tabLinetypes.Controls[0] as CheckedListBox;
            for (i = 0; i < list.Items.Count; i++)
            {
                if (list.GetItemChecked(i))
                    usedlist.AddItem(list.Items[i]);
            }
            list = tabTextStyles.Controls[0] as CheckedListBox;
            for (i = 0; i < list.Items.Count; i++)
            {
                if (list.GetItemChecked(i))
                    usedlist.AddItem(list.Items[i]);
            }
            list = tabImages.Controls[0] as CheckedListBox;
            for (i = 0; i < list.Items.Count; i++)
            {
                if (list.GetItemChecked(i))
                    usedlist.AddItem(list.Items[i]);
            }
            uint flag = 4;
            return mDoc.ExportScript(fileName, licvals, new object[] { usedlist, flag });
        }

        /// <summary>
        /// A null file name means the dialog was cancelled and nothing happens. The progress
        /// handler is attached only for the duration of SaveAs, so the bar reflects only this
        /// export.
        /// </summary>
        private void butExport_Click(object sender, EventArgs e)
        {
            String filter = "";
            //show the savedialog
            String filename = mDoc.GetSaveFileNameDlg(mDoc.FileName, out filter);
            if (filename != null)
            {
                mDoc.OnProgress += new VectorDraw.Professional.Utilities.ProgressEventHandler(mDoc_OnProgress);
                Boolean exported = mDoc.SaveAs(filename,null,filter);
                mDoc.OnProgress -= new VectorDraw.Professional.Utilities.ProgressEventHandler(mDoc_OnProgress);
                // For an export to C:\out\plan.vds, the page is written as C:\out\plan.html, and
                // its "vddocument.vds" placeholder becomes "plan.vds". vdWebControl.js is copied
                // beside it.
                if (exported && checkCreateTestPage.Checked)
                {
                    String appPath = System.Windows.Forms.Application.StartupPath;
                    String vdWebControlPath = appPath + "\\..\\..\\vdWebControl\\webControl\\vdWebControl.js";
                    // If the web control has disappeared since load, this returns without any
                    // message and leaves the form open.
                    if (!System.IO.File.Exists(vdWebControlPath)) return;
                    String path = vdGlobals.GetDirectoryName(filename);
                    String name = vdGlobals.GetFileNameWithoutExtension(filename);
                    String pathToWrite = path + "\\" + name + ".html";
                    System.String str = selveVo.Properties.Resources.Webpage;
                    str = str.Replace("vddocument.vds", name + ".vds");
                    try
                    {
                        System.IO.StreamWriter textfile = new System.IO.StreamWriter(pathToWrite);
                        textfile.Write(str);
                        textfile.Close();
                    }
                    catch
                    {
                        MessageBox.Show(this, "An error occured while creating the html page", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    //copy vdwebcontrol to path
                    try
                    {
                        String webcontrolpathToWrite = path + "\\vdWebControl.js";
                        // A read-only copy already at the destination is made writable first, so
                        // the overwriting File.Copy can replace it.
                        if (System.IO.File.Exists(webcontrolpathToWrite))
                        {
                            System.IO.FileInfo finfo = new System.IO.FileInfo(webcontrolpathToWrite);
                            finfo.IsReadOnly = false;
                            finfo.Refresh();
                        }
                        System.IO.File.Copy(vdWebControlPath, webcontrolpathToWrite, true);
                    }
                    catch
                    {
                        MessageBox.Show(this, "An error occured while copying the webcontrol to the destination folder", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    DialogResult res = MessageBox.Show(this, "File Exported Succesfully and also an html test webpage has been exported there for testing.\r"
                        + "Do you want to open this test page now???", "File Exported", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    if (res == DialogResult.Yes)
                    {
                        // Asks the system to open the page.
                        System.Diagnostics.Process.Start(pathToWrite);
                    }
                    this.Close();
                }
                else if (exported)
                {
                    System.Windows.Forms.MessageBox.Show("File Exported Succesfully");
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Clamps the reported percent to 0..100, so -5 becomes 0 and 130 becomes 100. For a
        /// positive value it then steps back by one; a report of 50 leaves the bar at 49. Refresh
        /// repaints the bar while the save runs.
        /// </summary>
        private void mDoc_OnProgress(object sender, long percent, string jobDescription)
        {
            int r = System.Math.Max((Int32)percent, 0);
            r = System.Math.Min(r, 100);
            progressBar1.Value = r;
            if (r > 0) progressBar1.Value = r - 1;
            progressBar1.Refresh();
        }

        /// <summary>
        /// Adds a server name and LicVals pair to the list only. Nothing is written until the form
        /// closes. Both fields must be non-empty, and a name equal to an existing row's first
        /// column is rejected. The whole method is skipped when no resources path was given,
        /// because that list could never be saved.
        /// </summary>
        private void butSave_Click(object sender, EventArgs e)
        {
            if (mResourcesPath == "")
                return;
            String serverName = textServerName.Text;
            if (serverName == "")
            {
                MessageBox.Show("Please fill a servername");
                return;
            }
            String licvals = textLicVals.Text;
            if (licvals == "")
            {
                MessageBox.Show("Please Fill s licvals");
                return;
            }
            foreach (ListViewItem item in listView1.Items)
            {
                if (item.Text == serverName)
                {
                    MessageBox.Show("Servername already exists");
                    return;
                }
            }
            listView1.Items.Add(new ListViewItem(new String[] {serverName,licvals }));
        }

        /// <summary>
        /// Removes the single selected row and clears both text boxes. With no selection nothing
        /// changes.
        /// </summary>
        private void butRemove_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection items = listView1.SelectedItems;
            if (items == null) return;
            if (items.Count != 1) return;
            listView1.Items.Remove(items[0]);
            textLicVals.Text = "";
            textServerName.Text = "";
        }

        /// <summary>
        /// Stores the choice in the MainForm field, so the next ExportScript form opened starts
        /// with the same setting.
        /// </summary>
        private void checkCreateTestPage_CheckedChanged(object sender, EventArgs e)
        {
            MainForm.mCreateHTMLPage = checkCreateTestPage.Checked;
        }
    }
}
