namespace SentenceMarkup
{
    partial class ChunkSearchForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChunkSearchForm));
            this.labMsd = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.ilSearch = new System.Windows.Forms.ImageList(this.components);
            this.xxx_lbResults = new System.Windows.Forms.ListBox();
            this.labBottom = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.edLemaDo = new System.Windows.Forms.TextBox();
            this.edLemaOd = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.edSurfaceDo = new System.Windows.Forms.TextBox();
            this.edSurfaceOd = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.edSurfaceC = new System.Windows.Forms.TextBox();
            this.edLemaC = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.btnClear = new System.Windows.Forms.Button();
            this.dlgSave = new System.Windows.Forms.SaveFileDialog();
            this.edSurfaceD = new System.Windows.Forms.TextBox();
            this.edLemaD = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.panelOmejitev = new System.Windows.Forms.Panel();
            this.edOmejitevOpis = new System.Windows.Forms.TextBox();
            this.btnOmejitevEdit = new System.Windows.Forms.Button();
            this.btnOmejitevBrisi = new System.Windows.Forms.Button();
            this.labOmejitevTip = new System.Windows.Forms.Label();
            this.panelOmejitve = new System.Windows.Forms.Panel();
            this.btnOmejitevDodaj = new System.Windows.Forms.Button();
            this.lvResults = new System.Windows.Forms.ListView();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnIsci = new System.Windows.Forms.Button();
            this.cbMsdA = new System.Windows.Forms.ComboBox();
            this.cbMsdB = new System.Windows.Forms.ComboBox();
            this.cbMsdC = new System.Windows.Forms.ComboBox();
            this.cbMsdD = new System.Windows.Forms.ComboBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.labNumResults = new System.Windows.Forms.Label();
            this.cbUposD = new System.Windows.Forms.ComboBox();
            this.cbUposC = new System.Windows.Forms.ComboBox();
            this.cbUposB = new System.Windows.Forms.ComboBox();
            this.cbUposA = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panelOmejitev.SuspendLayout();
            this.panelOmejitve.SuspendLayout();
            this.SuspendLayout();
            // 
            // labMsd
            // 
            this.labMsd.AutoSize = true;
            this.labMsd.Location = new System.Drawing.Point(8, 28);
            this.labMsd.Name = "labMsd";
            this.labMsd.Size = new System.Drawing.Size(26, 13);
            this.labMsd.TabIndex = 0;
            this.labMsd.Text = "Ana";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(168, 4);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(13, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "B";
            // 
            // ilSearch
            // 
            this.ilSearch.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilSearch.ImageStream")));
            this.ilSearch.TransparentColor = System.Drawing.Color.Fuchsia;
            this.ilSearch.Images.SetKeyName(0, "Find.bmp");
            this.ilSearch.Images.SetKeyName(1, "Save.bmp");
            this.ilSearch.Images.SetKeyName(2, "Delete.bmp");
            this.ilSearch.Images.SetKeyName(3, "EditConstraint.bmp");
            this.ilSearch.Images.SetKeyName(4, "AddConstraint.bmp");
            this.ilSearch.Images.SetKeyName(5, "Delete3.bmp");
            // 
            // xxx_lbResults
            // 
            this.xxx_lbResults.FormattingEnabled = true;
            this.xxx_lbResults.Location = new System.Drawing.Point(432, 436);
            this.xxx_lbResults.Name = "xxx_lbResults";
            this.xxx_lbResults.Size = new System.Drawing.Size(132, 56);
            this.xxx_lbResults.TabIndex = 80;
            this.xxx_lbResults.Visible = false;
            this.xxx_lbResults.DoubleClick += new System.EventHandler(this.lbResults_DoubleClick);
            // 
            // labBottom
            // 
            this.labBottom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labBottom.Location = new System.Drawing.Point(8, 671);
            this.labBottom.Name = "labBottom";
            this.labBottom.Size = new System.Drawing.Size(324, 16);
            this.labBottom.TabIndex = 8;
            this.labBottom.Text = "Double click = show selected chunk in the main window.";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(72, 4);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(14, 13);
            this.label5.TabIndex = 10;
            this.label5.Text = "A";
            // 
            // edLemaDo
            // 
            this.edLemaDo.Location = new System.Drawing.Point(172, 44);
            this.edLemaDo.Name = "edLemaDo";
            this.edLemaDo.Size = new System.Drawing.Size(96, 21);
            this.edLemaDo.TabIndex = 21;
            // 
            // edLemaOd
            // 
            this.edLemaOd.Location = new System.Drawing.Point(72, 44);
            this.edLemaOd.Name = "edLemaOd";
            this.edLemaOd.Size = new System.Drawing.Size(96, 21);
            this.edLemaOd.TabIndex = 20;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(8, 52);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(40, 13);
            this.label6.TabIndex = 12;
            this.label6.Text = "Lemma";
            // 
            // edSurfaceDo
            // 
            this.edSurfaceDo.Location = new System.Drawing.Point(172, 68);
            this.edSurfaceDo.Name = "edSurfaceDo";
            this.edSurfaceDo.Size = new System.Drawing.Size(96, 21);
            this.edSurfaceDo.TabIndex = 31;
            // 
            // edSurfaceOd
            // 
            this.edSurfaceOd.Location = new System.Drawing.Point(72, 68);
            this.edSurfaceOd.Name = "edSurfaceOd";
            this.edSurfaceOd.Size = new System.Drawing.Size(96, 21);
            this.edSurfaceOd.TabIndex = 30;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(8, 76);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(44, 13);
            this.label7.TabIndex = 15;
            this.label7.Text = "Surface";
            // 
            // edSurfaceC
            // 
            this.edSurfaceC.Location = new System.Drawing.Point(272, 68);
            this.edSurfaceC.Name = "edSurfaceC";
            this.edSurfaceC.Size = new System.Drawing.Size(96, 21);
            this.edSurfaceC.TabIndex = 32;
            // 
            // edLemaC
            // 
            this.edLemaC.Location = new System.Drawing.Point(272, 44);
            this.edLemaC.Name = "edLemaC";
            this.edLemaC.Size = new System.Drawing.Size(96, 21);
            this.edLemaC.TabIndex = 22;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(272, 4);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(14, 13);
            this.label8.TabIndex = 18;
            this.label8.Text = "C";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(12, 124);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(400, 16);
            this.label9.TabIndex = 22;
            this.label9.Text = "Search for chunks that match at least one of the following constraints:";
            // 
            // btnClear
            // 
            this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClear.ImageIndex = 0;
            this.btnClear.Location = new System.Drawing.Point(636, 12);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(84, 24);
            this.btnClear.TabIndex = 51;
            this.btnClear.Text = "Clear";
            this.btnClear.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // dlgSave
            // 
            this.dlgSave.Filter = "XML files (*.xml)|*.xml|Tab-separated text (*.txt)|*.txt|All files (*.*)|*.*";
            this.dlgSave.Title = "Export search results";
            // 
            // edSurfaceD
            // 
            this.edSurfaceD.Location = new System.Drawing.Point(372, 68);
            this.edSurfaceD.Name = "edSurfaceD";
            this.edSurfaceD.Size = new System.Drawing.Size(96, 21);
            this.edSurfaceD.TabIndex = 33;
            // 
            // edLemaD
            // 
            this.edLemaD.Location = new System.Drawing.Point(372, 44);
            this.edLemaD.Name = "edLemaD";
            this.edLemaD.Size = new System.Drawing.Size(96, 21);
            this.edLemaD.TabIndex = 23;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(372, 4);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(14, 13);
            this.label10.TabIndex = 27;
            this.label10.Text = "D";
            // 
            // panelOmejitev
            // 
            this.panelOmejitev.Controls.Add(this.edOmejitevOpis);
            this.panelOmejitev.Controls.Add(this.btnOmejitevEdit);
            this.panelOmejitev.Controls.Add(this.btnOmejitevBrisi);
            this.panelOmejitev.Controls.Add(this.labOmejitevTip);
            this.panelOmejitev.Location = new System.Drawing.Point(4, 632);
            this.panelOmejitev.Name = "panelOmejitev";
            this.panelOmejitev.Size = new System.Drawing.Size(712, 21);
            this.panelOmejitev.TabIndex = 90;
            this.panelOmejitev.Visible = false;
            // 
            // edOmejitevOpis
            // 
            this.edOmejitevOpis.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.edOmejitevOpis.Location = new System.Drawing.Point(136, 0);
            this.edOmejitevOpis.Name = "edOmejitevOpis";
            this.edOmejitevOpis.ReadOnly = true;
            this.edOmejitevOpis.Size = new System.Drawing.Size(540, 21);
            this.edOmejitevOpis.TabIndex = 42;
            // 
            // btnOmejitevEdit
            // 
            this.btnOmejitevEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOmejitevEdit.ImageIndex = 3;
            this.btnOmejitevEdit.ImageList = this.ilSearch;
            this.btnOmejitevEdit.Location = new System.Drawing.Point(684, 0);
            this.btnOmejitevEdit.Name = "btnOmejitevEdit";
            this.btnOmejitevEdit.Size = new System.Drawing.Size(28, 21);
            this.btnOmejitevEdit.TabIndex = 41;
            this.btnOmejitevEdit.UseVisualStyleBackColor = true;
            this.btnOmejitevEdit.Click += new System.EventHandler(this.btnOmejitevEdit_Click_1);
            // 
            // btnOmejitevBrisi
            // 
            this.btnOmejitevBrisi.ImageIndex = 5;
            this.btnOmejitevBrisi.ImageList = this.ilSearch;
            this.btnOmejitevBrisi.Location = new System.Drawing.Point(0, 0);
            this.btnOmejitevBrisi.Name = "btnOmejitevBrisi";
            this.btnOmejitevBrisi.Size = new System.Drawing.Size(28, 21);
            this.btnOmejitevBrisi.TabIndex = 40;
            this.btnOmejitevBrisi.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOmejitevBrisi.UseVisualStyleBackColor = true;
            // 
            // labOmejitevTip
            // 
            this.labOmejitevTip.AutoSize = true;
            this.labOmejitevTip.Location = new System.Drawing.Point(40, 4);
            this.labOmejitevTip.Name = "labOmejitevTip";
            this.labOmejitevTip.Size = new System.Drawing.Size(66, 13);
            this.labOmejitevTip.TabIndex = 39;
            this.labOmejitevTip.Text = "Chunk type:";
            this.labOmejitevTip.Visible = false;
            // 
            // panelOmejitve
            // 
            this.panelOmejitve.AutoScroll = true;
            this.panelOmejitve.Controls.Add(this.btnOmejitevDodaj);
            this.panelOmejitve.Location = new System.Drawing.Point(8, 140);
            this.panelOmejitve.Name = "panelOmejitve";
            this.panelOmejitve.Size = new System.Drawing.Size(716, 32);
            this.panelOmejitve.TabIndex = 60;
            // 
            // btnOmejitevDodaj
            // 
            this.btnOmejitevDodaj.ImageIndex = 4;
            this.btnOmejitevDodaj.ImageList = this.ilSearch;
            this.btnOmejitevDodaj.Location = new System.Drawing.Point(0, 0);
            this.btnOmejitevDodaj.Name = "btnOmejitevDodaj";
            this.btnOmejitevDodaj.Size = new System.Drawing.Size(28, 21);
            this.btnOmejitevDodaj.TabIndex = 41;
            this.btnOmejitevDodaj.UseVisualStyleBackColor = true;
            this.btnOmejitevDodaj.Click += new System.EventHandler(this.btnOmejitevDodaj_Click);
            // 
            // lvResults
            // 
            this.lvResults.FullRowSelect = true;
            this.lvResults.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvResults.Location = new System.Drawing.Point(8, 172);
            this.lvResults.Name = "lvResults";
            this.lvResults.Size = new System.Drawing.Size(716, 136);
            this.lvResults.TabIndex = 70;
            this.lvResults.UseCompatibleStateImageBehavior = false;
            this.lvResults.View = System.Windows.Forms.View.Details;
            this.lvResults.SelectedIndexChanged += new System.EventHandler(this.lvResults_SelectedIndexChanged);
            this.lvResults.DoubleClick += new System.EventHandler(this.lvResults_DoubleClick);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.ImageIndex = 1;
            this.btnSave.ImageList = this.ilSearch;
            this.btnSave.Location = new System.Drawing.Point(636, 64);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(84, 24);
            this.btnSave.TabIndex = 52;
            this.btnSave.Text = "Save...";
            this.btnSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnIsci
            // 
            this.btnIsci.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnIsci.ImageIndex = 0;
            this.btnIsci.ImageList = this.ilSearch;
            this.btnIsci.Location = new System.Drawing.Point(548, 12);
            this.btnIsci.Name = "btnIsci";
            this.btnIsci.Size = new System.Drawing.Size(84, 24);
            this.btnIsci.TabIndex = 50;
            this.btnIsci.Text = "Search";
            this.btnIsci.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnIsci.UseVisualStyleBackColor = true;
            this.btnIsci.Click += new System.EventHandler(this.btnIsci_Click);
            // 
            // cbMsdA
            // 
            this.cbMsdA.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cbMsdA.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbMsdA.FormattingEnabled = true;
            this.cbMsdA.Location = new System.Drawing.Point(72, 20);
            this.cbMsdA.Name = "cbMsdA";
            this.cbMsdA.Size = new System.Drawing.Size(96, 21);
            this.cbMsdA.TabIndex = 10;
            // 
            // cbMsdB
            // 
            this.cbMsdB.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cbMsdB.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbMsdB.FormattingEnabled = true;
            this.cbMsdB.Location = new System.Drawing.Point(172, 20);
            this.cbMsdB.Name = "cbMsdB";
            this.cbMsdB.Size = new System.Drawing.Size(96, 21);
            this.cbMsdB.TabIndex = 11;
            // 
            // cbMsdC
            // 
            this.cbMsdC.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cbMsdC.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbMsdC.FormattingEnabled = true;
            this.cbMsdC.Location = new System.Drawing.Point(272, 20);
            this.cbMsdC.Name = "cbMsdC";
            this.cbMsdC.Size = new System.Drawing.Size(96, 21);
            this.cbMsdC.TabIndex = 12;
            // 
            // cbMsdD
            // 
            this.cbMsdD.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cbMsdD.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbMsdD.FormattingEnabled = true;
            this.cbMsdD.Location = new System.Drawing.Point(372, 20);
            this.cbMsdD.Name = "cbMsdD";
            this.cbMsdD.Size = new System.Drawing.Size(96, 21);
            this.cbMsdD.TabIndex = 13;
            // 
            // labNumResults
            // 
            this.labNumResults.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.labNumResults.Location = new System.Drawing.Point(584, 44);
            this.labNumResults.Name = "labNumResults";
            this.labNumResults.Size = new System.Drawing.Size(136, 13);
            this.labNumResults.TabIndex = 70;
            this.labNumResults.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cbUposD
            // 
            this.cbUposD.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cbUposD.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbUposD.FormattingEnabled = true;
            this.cbUposD.Location = new System.Drawing.Point(372, 92);
            this.cbUposD.Name = "cbUposD";
            this.cbUposD.Size = new System.Drawing.Size(96, 21);
            this.cbUposD.TabIndex = 43;
            // 
            // cbUposC
            // 
            this.cbUposC.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cbUposC.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbUposC.FormattingEnabled = true;
            this.cbUposC.Location = new System.Drawing.Point(272, 92);
            this.cbUposC.Name = "cbUposC";
            this.cbUposC.Size = new System.Drawing.Size(96, 21);
            this.cbUposC.TabIndex = 42;
            // 
            // cbUposB
            // 
            this.cbUposB.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cbUposB.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbUposB.FormattingEnabled = true;
            this.cbUposB.Location = new System.Drawing.Point(172, 92);
            this.cbUposB.Name = "cbUposB";
            this.cbUposB.Size = new System.Drawing.Size(96, 21);
            this.cbUposB.TabIndex = 41;
            // 
            // cbUposA
            // 
            this.cbUposA.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cbUposA.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbUposA.FormattingEnabled = true;
            this.cbUposA.Location = new System.Drawing.Point(72, 92);
            this.cbUposA.Name = "cbUposA";
            this.cbUposA.Size = new System.Drawing.Size(96, 21);
            this.cbUposA.TabIndex = 40;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 100);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(34, 13);
            this.label1.TabIndex = 71;
            this.label1.Text = "UPOS";
            // 
            // ChunkSearchForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(728, 693);
            this.Controls.Add(this.cbUposD);
            this.Controls.Add(this.cbUposC);
            this.Controls.Add(this.cbUposB);
            this.Controls.Add(this.cbUposA);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labNumResults);
            this.Controls.Add(this.cbMsdD);
            this.Controls.Add(this.cbMsdC);
            this.Controls.Add(this.cbMsdB);
            this.Controls.Add(this.cbMsdA);
            this.Controls.Add(this.lvResults);
            this.Controls.Add(this.panelOmejitve);
            this.Controls.Add(this.panelOmejitev);
            this.Controls.Add(this.edSurfaceD);
            this.Controls.Add(this.edLemaD);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.edSurfaceC);
            this.Controls.Add(this.edLemaC);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.edSurfaceDo);
            this.Controls.Add(this.edSurfaceOd);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.edLemaDo);
            this.Controls.Add(this.edLemaOd);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.labBottom);
            this.Controls.Add(this.xxx_lbResults);
            this.Controls.Add(this.btnIsci);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labMsd);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ChunkSearchForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Chunk search";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ChunkSearchForm_FormClosed);
            this.Load += new System.EventHandler(this.ChunkSearchForm_Load);
            this.Resize += new System.EventHandler(this.ChunkSearchForm_Resize);
            this.panelOmejitev.ResumeLayout(false);
            this.panelOmejitev.PerformLayout();
            this.panelOmejitve.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labMsd;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnIsci;
        private System.Windows.Forms.ImageList ilSearch;
        private System.Windows.Forms.ListBox xxx_lbResults;
        private System.Windows.Forms.Label labBottom;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox edLemaDo;
        private System.Windows.Forms.TextBox edLemaOd;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox edSurfaceDo;
        private System.Windows.Forms.TextBox edSurfaceOd;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox edSurfaceC;
        private System.Windows.Forms.TextBox edLemaC;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.SaveFileDialog dlgSave;
        private System.Windows.Forms.TextBox edSurfaceD;
        private System.Windows.Forms.TextBox edLemaD;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Panel panelOmejitev;
        private System.Windows.Forms.Button btnOmejitevBrisi;
        private System.Windows.Forms.Label labOmejitevTip;
        private System.Windows.Forms.Panel panelOmejitve;
        private System.Windows.Forms.Button btnOmejitevDodaj;
        private System.Windows.Forms.ListView lvResults;
        private System.Windows.Forms.TextBox edOmejitevOpis;
        private System.Windows.Forms.Button btnOmejitevEdit;
        private System.Windows.Forms.ComboBox cbMsdA;
        private System.Windows.Forms.ComboBox cbMsdB;
        private System.Windows.Forms.ComboBox cbMsdC;
        private System.Windows.Forms.ComboBox cbMsdD;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label labNumResults;
        private System.Windows.Forms.ComboBox cbUposD;
        private System.Windows.Forms.ComboBox cbUposC;
        private System.Windows.Forms.ComboBox cbUposB;
        private System.Windows.Forms.ComboBox cbUposA;
        private System.Windows.Forms.Label label1;
    }
}
