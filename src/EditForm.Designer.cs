namespace SentenceMarkup
{
    partial class EditForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditForm));
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.tbbLinksAboveMenu = new System.Windows.Forms.ToolStripDropDownButton();
            this.tbbLinksBelowMenu = new System.Windows.Forms.ToolStripDropDownButton();
            this.tbbChunksMenu = new System.Windows.Forms.ToolStripDropDownButton();
            this.tbbShowLemma = new System.Windows.Forms.ToolStripButton();
            this.tbbShowAna = new System.Windows.Forms.ToolStripButton();
            this.tbbShowUpos = new System.Windows.Forms.ToolStripButton();
            this.tbbEyeOfGod = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.tbbSelectXxx = new System.Windows.Forms.ToolStripButton();
            this.tbbAddLinkXxx = new System.Windows.Forms.ToolStripButton();
            this.tbbAddUpperLinkMenu = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.tbbAddLowerLinkMenu = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem12 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem13 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem14 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem15 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tbbLinkShortcutsXxx = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.tbbChunksLabel = new System.Windows.Forms.ToolStripLabel();
            this.tbbAddChunk = new System.Windows.Forms.ToolStripButton();
            this.tbbRelabel = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tbbBoldWords = new System.Windows.Forms.ToolStripButton();
            this.tbbDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tbbSave = new System.Windows.Forms.ToolStripButton();
            this.tbbSaveAs = new System.Windows.Forms.ToolStripButton();
            this.tbbPageSetup = new System.Windows.Forms.ToolStripButton();
            this.tbbPrint = new System.Windows.Forms.ToolStripButton();
            this.tbbDisplaySettings = new System.Windows.Forms.ToolStripButton();
            this.tbbExportImage = new System.Windows.Forms.ToolStripButton();
            this.statusMain = new System.Windows.Forms.StatusStrip();
            this.tslHint = new System.Windows.Forms.ToolStripStatusLabel();
            this.tslWordInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.tslLinkTypePrefix = new System.Windows.Forms.ToolStripStatusLabel();
            this.sbMain = new System.Windows.Forms.VScrollBar();
            this.dragTimer = new System.Windows.Forms.Timer(this.components);
            this.dlgPageSetup = new System.Windows.Forms.PageSetupDialog();
            this.dlgPrint = new System.Windows.Forms.PrintDialog();
            this.printDoc = new System.Drawing.Printing.PrintDocument();
            this.dlgSave = new System.Windows.Forms.SaveFileDialog();
            this.toolTipMain = new System.Windows.Forms.ToolTip(this.components);
            this.sbBottom = new System.Windows.Forms.HScrollBar();
            this.linkTypePrefixTimer = new System.Windows.Forms.Timer(this.components);
            this.pbMain = new System.Windows.Forms.PictureBox();
            this.dlgExportImage = new System.Windows.Forms.SaveFileDialog();
            this.tsMain.SuspendLayout();
            this.statusMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMain)).BeginInit();
            this.SuspendLayout();
            // 
            // tsMain
            // 
            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel3,
            this.tbbLinksAboveMenu,
            this.tbbLinksBelowMenu,
            this.tbbChunksMenu,
            this.tbbShowLemma,
            this.tbbShowAna,
            this.tbbShowUpos,
            this.tbbEyeOfGod,
            this.toolStripSeparator4,
            this.toolStripSeparator6,
            this.toolStripLabel1,
            this.tbbSelectXxx,
            this.tbbAddLinkXxx,
            this.tbbAddUpperLinkMenu,
            this.tbbAddLowerLinkMenu,
            this.tbbLinkShortcutsXxx,
            this.toolStripSeparator2,
            this.toolStripSeparator7,
            this.tbbChunksLabel,
            this.tbbAddChunk,
            this.tbbRelabel,
            this.toolStripSeparator5,
            this.tbbBoldWords,
            this.tbbDelete,
            this.toolStripSeparator3,
            this.tbbSave,
            this.tbbSaveAs,
            this.tbbPageSetup,
            this.tbbPrint,
            this.tbbDisplaySettings,
            this.tbbExportImage});
            this.tsMain.Location = new System.Drawing.Point(0, 0);
            this.tsMain.Name = "tsMain";
            this.tsMain.Size = new System.Drawing.Size(1073, 25);
            this.tsMain.TabIndex = 0;
            this.tsMain.Text = "toolStrip1";
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Size = new System.Drawing.Size(51, 22);
            this.toolStripLabel3.Text = "Display:";
            // 
            // tbbLinksAboveMenu
            // 
            this.tbbLinksAboveMenu.Image = ((System.Drawing.Image)(resources.GetObject("tbbLinksAboveMenu.Image")));
            this.tbbLinksAboveMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbLinksAboveMenu.Name = "tbbLinksAboveMenu";
            this.tbbLinksAboveMenu.Size = new System.Drawing.Size(54, 22);
            this.tbbLinksAboveMenu.Text = "xxx";
            this.tbbLinksAboveMenu.ToolTipText = "Link level to display above the sentence";
            // 
            // tbbLinksBelowMenu
            // 
            this.tbbLinksBelowMenu.Image = ((System.Drawing.Image)(resources.GetObject("tbbLinksBelowMenu.Image")));
            this.tbbLinksBelowMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbLinksBelowMenu.Name = "tbbLinksBelowMenu";
            this.tbbLinksBelowMenu.Size = new System.Drawing.Size(54, 22);
            this.tbbLinksBelowMenu.Text = "xxx";
            this.tbbLinksBelowMenu.ToolTipText = "Link level to display below the sentence";
            // 
            // tbbChunksMenu
            // 
            this.tbbChunksMenu.Image = ((System.Drawing.Image)(resources.GetObject("tbbChunksMenu.Image")));
            this.tbbChunksMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbChunksMenu.Name = "tbbChunksMenu";
            this.tbbChunksMenu.Size = new System.Drawing.Size(54, 22);
            this.tbbChunksMenu.Text = "xxx";
            this.tbbChunksMenu.ToolTipText = "Chunk levels to display";
            // 
            // tbbShowLemma
            // 
            this.tbbShowLemma.CheckOnClick = true;
            this.tbbShowLemma.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tbbShowLemma.Image = ((System.Drawing.Image)(resources.GetObject("tbbShowLemma.Image")));
            this.tbbShowLemma.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbShowLemma.Name = "tbbShowLemma";
            this.tbbShowLemma.Size = new System.Drawing.Size(23, 22);
            this.tbbShowLemma.Text = "L";
            this.tbbShowLemma.ToolTipText = "Show lemmas";
            this.tbbShowLemma.Click += new System.EventHandler(this.tbbMain_Click);
            // 
            // tbbShowAna
            // 
            this.tbbShowAna.CheckOnClick = true;
            this.tbbShowAna.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tbbShowAna.Image = ((System.Drawing.Image)(resources.GetObject("tbbShowAna.Image")));
            this.tbbShowAna.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbShowAna.Name = "tbbShowAna";
            this.tbbShowAna.Size = new System.Drawing.Size(23, 22);
            this.tbbShowAna.Text = "A";
            this.tbbShowAna.ToolTipText = "Show ana";
            this.tbbShowAna.Click += new System.EventHandler(this.tbbMain_Click);
            // 
            // tbbShowUpos
            // 
            this.tbbShowUpos.CheckOnClick = true;
            this.tbbShowUpos.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tbbShowUpos.Image = ((System.Drawing.Image)(resources.GetObject("tbbShowUpos.Image")));
            this.tbbShowUpos.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbShowUpos.Name = "tbbShowUpos";
            this.tbbShowUpos.Size = new System.Drawing.Size(23, 22);
            this.tbbShowUpos.Text = "U";
            this.tbbShowUpos.ToolTipText = "Show upos";
            this.tbbShowUpos.Click += new System.EventHandler(this.tbbMain_Click);
            // 
            // tbbEyeOfGod
            // 
            this.tbbEyeOfGod.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbEyeOfGod.Image = ((System.Drawing.Image)(resources.GetObject("tbbEyeOfGod.Image")));
            this.tbbEyeOfGod.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbEyeOfGod.Name = "tbbEyeOfGod";
            this.tbbEyeOfGod.Size = new System.Drawing.Size(29, 22);
            this.tbbEyeOfGod.Text = "toolStripDropDownButton1";
            this.tbbEyeOfGod.ToolTipText = "Source element display settings";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripLabel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.toolStripLabel1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripLabel1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(39, 22);
            this.toolStripLabel1.Text = "Links:";
            // 
            // tbbSelectXxx
            // 
            this.tbbSelectXxx.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbSelectXxx.Image = ((System.Drawing.Image)(resources.GetObject("tbbSelectXxx.Image")));
            this.tbbSelectXxx.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbSelectXxx.Name = "tbbSelectXxx";
            this.tbbSelectXxx.Size = new System.Drawing.Size(23, 22);
            this.tbbSelectXxx.Text = "Select";
            this.tbbSelectXxx.ToolTipText = "Select";
            this.tbbSelectXxx.Visible = false;
            this.tbbSelectXxx.Click += new System.EventHandler(this.tbbMain_Click);
            // 
            // tbbAddLinkXxx
            // 
            this.tbbAddLinkXxx.Image = ((System.Drawing.Image)(resources.GetObject("tbbAddLinkXxx.Image")));
            this.tbbAddLinkXxx.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbAddLinkXxx.Name = "tbbAddLinkXxx";
            this.tbbAddLinkXxx.Size = new System.Drawing.Size(23, 22);
            this.tbbAddLinkXxx.ToolTipText = "Add link";
            this.tbbAddLinkXxx.Visible = false;
            this.tbbAddLinkXxx.Click += new System.EventHandler(this.tbbMain_Click);
            // 
            // tbbAddUpperLinkMenu
            // 
            this.tbbAddUpperLinkMenu.AutoSize = false;
            this.tbbAddUpperLinkMenu.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tbbAddUpperLinkMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem2,
            this.toolStripMenuItem8,
            this.toolStripMenuItem7,
            this.toolStripSeparator1,
            this.toolStripMenuItem3,
            this.toolStripMenuItem4,
            this.toolStripMenuItem5,
            this.toolStripMenuItem6});
            this.tbbAddUpperLinkMenu.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tbbAddUpperLinkMenu.Image = ((System.Drawing.Image)(resources.GetObject("tbbAddUpperLinkMenu.Image")));
            this.tbbAddUpperLinkMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbAddUpperLinkMenu.Name = "tbbAddUpperLinkMenu";
            this.tbbAddUpperLinkMenu.Size = new System.Drawing.Size(40, 22);
            this.tbbAddUpperLinkMenu.Text = "štiri";
            this.tbbAddUpperLinkMenu.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tbbAddUpperLinkMenu.ToolTipText = "Link type (to add or edit links)";
            this.tbbAddUpperLinkMenu.ButtonClick += new System.EventHandler(this.tbbAddLinkMenu_ButtonClick);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(92, 22);
            this.toolStripMenuItem1.Tag = "del";
            this.toolStripMenuItem1.Text = "del";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(92, 22);
            this.toolStripMenuItem2.Tag = "dol";
            this.toolStripMenuItem2.Text = "dol";
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(92, 22);
            this.toolStripMenuItem8.Tag = "prir";
            this.toolStripMenuItem8.Text = "prir";
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(92, 22);
            this.toolStripMenuItem7.Tag = "vez";
            this.toolStripMenuItem7.Text = "vez";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(89, 6);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(92, 22);
            this.toolStripMenuItem3.Tag = "ena";
            this.toolStripMenuItem3.Text = "ena";
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(92, 22);
            this.toolStripMenuItem4.Tag = "dve";
            this.toolStripMenuItem4.Text = "dve";
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(92, 22);
            this.toolStripMenuItem5.Tag = "tri";
            this.toolStripMenuItem5.Text = "tri";
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(92, 22);
            this.toolStripMenuItem6.Tag = "štiri";
            this.toolStripMenuItem6.Text = "štiri";
            // 
            // tbbAddLowerLinkMenu
            // 
            this.tbbAddLowerLinkMenu.AutoSize = false;
            this.tbbAddLowerLinkMenu.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.tbbAddLowerLinkMenu.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.tbbAddLowerLinkMenu.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tbbAddLowerLinkMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem9,
            this.toolStripMenuItem10,
            this.toolStripMenuItem11,
            this.toolStripMenuItem12,
            this.toolStripSeparator8,
            this.toolStripMenuItem13,
            this.toolStripMenuItem14,
            this.toolStripMenuItem15,
            this.toolStripMenuItem16});
            this.tbbAddLowerLinkMenu.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tbbAddLowerLinkMenu.Image = ((System.Drawing.Image)(resources.GetObject("tbbAddLowerLinkMenu.Image")));
            this.tbbAddLowerLinkMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbAddLowerLinkMenu.Name = "tbbAddLowerLinkMenu";
            this.tbbAddLowerLinkMenu.Size = new System.Drawing.Size(40, 22);
            this.tbbAddLowerLinkMenu.Text = "štiri";
            this.tbbAddLowerLinkMenu.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tbbAddLowerLinkMenu.ToolTipText = "Link type (to add or edit links)";
            this.tbbAddLowerLinkMenu.ButtonClick += new System.EventHandler(this.tbbAddLinkMenu_ButtonClick);
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new System.Drawing.Size(92, 22);
            this.toolStripMenuItem9.Tag = "del";
            this.toolStripMenuItem9.Text = "del";
            // 
            // toolStripMenuItem10
            // 
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            this.toolStripMenuItem10.Size = new System.Drawing.Size(92, 22);
            this.toolStripMenuItem10.Tag = "dol";
            this.toolStripMenuItem10.Text = "dol";
            // 
            // toolStripMenuItem11
            // 
            this.toolStripMenuItem11.Name = "toolStripMenuItem11";
            this.toolStripMenuItem11.Size = new System.Drawing.Size(92, 22);
            this.toolStripMenuItem11.Tag = "prir";
            this.toolStripMenuItem11.Text = "prir";
            // 
            // toolStripMenuItem12
            // 
            this.toolStripMenuItem12.Name = "toolStripMenuItem12";
            this.toolStripMenuItem12.Size = new System.Drawing.Size(92, 22);
            this.toolStripMenuItem12.Tag = "vez";
            this.toolStripMenuItem12.Text = "vez";
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(89, 6);
            // 
            // toolStripMenuItem13
            // 
            this.toolStripMenuItem13.Name = "toolStripMenuItem13";
            this.toolStripMenuItem13.Size = new System.Drawing.Size(92, 22);
            this.toolStripMenuItem13.Tag = "ena";
            this.toolStripMenuItem13.Text = "ena";
            // 
            // toolStripMenuItem14
            // 
            this.toolStripMenuItem14.Name = "toolStripMenuItem14";
            this.toolStripMenuItem14.Size = new System.Drawing.Size(92, 22);
            this.toolStripMenuItem14.Tag = "dve";
            this.toolStripMenuItem14.Text = "dve";
            // 
            // toolStripMenuItem15
            // 
            this.toolStripMenuItem15.Name = "toolStripMenuItem15";
            this.toolStripMenuItem15.Size = new System.Drawing.Size(92, 22);
            this.toolStripMenuItem15.Tag = "tri";
            this.toolStripMenuItem15.Text = "tri";
            // 
            // toolStripMenuItem16
            // 
            this.toolStripMenuItem16.Name = "toolStripMenuItem16";
            this.toolStripMenuItem16.Size = new System.Drawing.Size(92, 22);
            this.toolStripMenuItem16.Tag = "štiri";
            this.toolStripMenuItem16.Text = "štiri";
            // 
            // tbbLinkShortcutsXxx
            // 
            this.tbbLinkShortcutsXxx.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbLinkShortcutsXxx.Image = ((System.Drawing.Image)(resources.GetObject("tbbLinkShortcutsXxx.Image")));
            this.tbbLinkShortcutsXxx.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbLinkShortcutsXxx.Name = "tbbLinkShortcutsXxx";
            this.tbbLinkShortcutsXxx.Size = new System.Drawing.Size(23, 22);
            this.tbbLinkShortcutsXxx.ToolTipText = "Should shortcut keys refer to links above or below the sentence?";
            this.tbbLinkShortcutsXxx.Visible = false;
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // tbbChunksLabel
            // 
            this.tbbChunksLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbbChunksLabel.Name = "tbbChunksLabel";
            this.tbbChunksLabel.Size = new System.Drawing.Size(51, 22);
            this.tbbChunksLabel.Text = "Chunks:";
            // 
            // tbbAddChunk
            // 
            this.tbbAddChunk.CheckOnClick = true;
            this.tbbAddChunk.Image = ((System.Drawing.Image)(resources.GetObject("tbbAddChunk.Image")));
            this.tbbAddChunk.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbAddChunk.Name = "tbbAddChunk";
            this.tbbAddChunk.Size = new System.Drawing.Size(46, 22);
            this.tbbAddChunk.Text = "Add";
            this.tbbAddChunk.ToolTipText = "Toggle between adding new chunks and modifying existing ones";
            this.tbbAddChunk.Click += new System.EventHandler(this.tbbMain_Click);
            // 
            // tbbRelabel
            // 
            this.tbbRelabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tbbRelabel.Image = ((System.Drawing.Image)(resources.GetObject("tbbRelabel.Image")));
            this.tbbRelabel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbRelabel.Name = "tbbRelabel";
            this.tbbRelabel.Size = new System.Drawing.Size(50, 22);
            this.tbbRelabel.Text = "Rename";
            this.tbbRelabel.ToolTipText = "Change the type of selected chunks";
            this.tbbRelabel.Visible = false;
            this.tbbRelabel.Click += new System.EventHandler(this.tbbMain_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // tbbBoldWords
            // 
            this.tbbBoldWords.Image = ((System.Drawing.Image)(resources.GetObject("tbbBoldWords.Image")));
            this.tbbBoldWords.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbBoldWords.Name = "tbbBoldWords";
            this.tbbBoldWords.Size = new System.Drawing.Size(23, 22);
            this.tbbBoldWords.Click += new System.EventHandler(this.tbbMain_Click);
            // 
            // tbbDelete
            // 
            this.tbbDelete.Image = ((System.Drawing.Image)(resources.GetObject("tbbDelete.Image")));
            this.tbbDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbDelete.Name = "tbbDelete";
            this.tbbDelete.Size = new System.Drawing.Size(23, 22);
            this.tbbDelete.ToolTipText = "Delete selected links and/or chunks";
            this.tbbDelete.Click += new System.EventHandler(this.tbbMain_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // tbbSave
            // 
            this.tbbSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbSave.Image = ((System.Drawing.Image)(resources.GetObject("tbbSave.Image")));
            this.tbbSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbSave.Name = "tbbSave";
            this.tbbSave.Size = new System.Drawing.Size(23, 22);
            this.tbbSave.Text = "Save";
            this.tbbSave.ToolTipText = "Save";
            this.tbbSave.Click += new System.EventHandler(this.tbbMain_Click);
            // 
            // tbbSaveAs
            // 
            this.tbbSaveAs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tbbSaveAs.Image = ((System.Drawing.Image)(resources.GetObject("tbbSaveAs.Image")));
            this.tbbSaveAs.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbSaveAs.Name = "tbbSaveAs";
            this.tbbSaveAs.Size = new System.Drawing.Size(61, 22);
            this.tbbSaveAs.Text = "Save as...";
            this.tbbSaveAs.ToolTipText = "Save this sentence in a new file";
            this.tbbSaveAs.Visible = false;
            this.tbbSaveAs.Click += new System.EventHandler(this.tbbMain_Click);
            // 
            // tbbPageSetup
            // 
            this.tbbPageSetup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbPageSetup.Image = ((System.Drawing.Image)(resources.GetObject("tbbPageSetup.Image")));
            this.tbbPageSetup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbPageSetup.Name = "tbbPageSetup";
            this.tbbPageSetup.Size = new System.Drawing.Size(23, 22);
            this.tbbPageSetup.Text = "Print settings";
            this.tbbPageSetup.ToolTipText = "Print settings";
            this.tbbPageSetup.Visible = false;
            this.tbbPageSetup.Click += new System.EventHandler(this.tbbMain_Click);
            // 
            // tbbPrint
            // 
            this.tbbPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbPrint.Image = ((System.Drawing.Image)(resources.GetObject("tbbPrint.Image")));
            this.tbbPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbPrint.Name = "tbbPrint";
            this.tbbPrint.Size = new System.Drawing.Size(23, 22);
            this.tbbPrint.Text = "Print";
            this.tbbPrint.ToolTipText = "Print the current sentence";
            this.tbbPrint.Visible = false;
            this.tbbPrint.Click += new System.EventHandler(this.tbbMain_Click);
            // 
            // tbbDisplaySettings
            // 
            this.tbbDisplaySettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbDisplaySettings.Image = ((System.Drawing.Image)(resources.GetObject("tbbDisplaySettings.Image")));
            this.tbbDisplaySettings.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbDisplaySettings.Name = "tbbDisplaySettings";
            this.tbbDisplaySettings.Size = new System.Drawing.Size(23, 22);
            this.tbbDisplaySettings.Text = "toolStripButton1";
            this.tbbDisplaySettings.Visible = false;
            // 
            // tbbExportImage
            // 
            this.tbbExportImage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbExportImage.Image = ((System.Drawing.Image)(resources.GetObject("tbbExportImage.Image")));
            this.tbbExportImage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbExportImage.Name = "tbbExportImage";
            this.tbbExportImage.Size = new System.Drawing.Size(23, 22);
            this.tbbExportImage.ToolTipText = "Export as a high-resolution image";
            this.tbbExportImage.Click += new System.EventHandler(this.tbbExportImage_Click);
            // 
            // statusMain
            // 
            this.statusMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tslHint,
            this.tslWordInfo,
            this.tslLinkTypePrefix});
            this.statusMain.Location = new System.Drawing.Point(0, 570);
            this.statusMain.Name = "statusMain";
            this.statusMain.Size = new System.Drawing.Size(1073, 22);
            this.statusMain.TabIndex = 2;
            this.statusMain.Text = "statusStrip1";
            this.statusMain.Resize += new System.EventHandler(this.statusMain_Resize);
            // 
            // tslHint
            // 
            this.tslHint.AutoSize = false;
            this.tslHint.Name = "tslHint";
            this.tslHint.Size = new System.Drawing.Size(100, 17);
            this.tslHint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tslWordInfo
            // 
            this.tslWordInfo.AutoSize = false;
            this.tslWordInfo.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.tslWordInfo.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.tslWordInfo.Name = "tslWordInfo";
            this.tslWordInfo.Size = new System.Drawing.Size(100, 17);
            this.tslWordInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tslLinkTypePrefix
            // 
            this.tslLinkTypePrefix.AutoSize = false;
            this.tslLinkTypePrefix.Name = "tslLinkTypePrefix";
            this.tslLinkTypePrefix.Size = new System.Drawing.Size(40, 17);
            // 
            // sbMain
            // 
            this.sbMain.LargeChange = 5;
            this.sbMain.Location = new System.Drawing.Point(1052, 32);
            this.sbMain.Maximum = 6;
            this.sbMain.Name = "sbMain";
            this.sbMain.Size = new System.Drawing.Size(16, 504);
            this.sbMain.SmallChange = 5;
            this.sbMain.TabIndex = 3;
            this.sbMain.Value = 2;
            this.sbMain.ValueChanged += new System.EventHandler(this.sbMain_ValueChanged);
            // 
            // dragTimer
            // 
            this.dragTimer.Enabled = true;
            this.dragTimer.Interval = 50;
            this.dragTimer.Tick += new System.EventHandler(this.dragTimer_Tick);
            // 
            // dlgPageSetup
            // 
            this.dlgPageSetup.EnableMetric = true;
            // 
            // dlgPrint
            // 
            this.dlgPrint.UseEXDialog = true;
            // 
            // printDoc
            // 
            this.printDoc.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDoc_BeginPrint);
            this.printDoc.EndPrint += new System.Drawing.Printing.PrintEventHandler(this.printDoc_EndPrint);
            this.printDoc.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDoc_PrintPage);
            // 
            // dlgSave
            // 
            this.dlgSave.DefaultExt = "xml";
            this.dlgSave.Filter = "XML files (*.xml)|*.xml|CONLL files (*.conll)|*.conll|All files  (*.*)|*.*";
            this.dlgSave.Title = "Save as a new file";
            // 
            // toolTipMain
            // 
            this.toolTipMain.AutoPopDelay = 2000;
            this.toolTipMain.InitialDelay = 500;
            this.toolTipMain.ReshowDelay = 100;
            this.toolTipMain.ToolTipTitle = "Tralala";
            // 
            // sbBottom
            // 
            this.sbBottom.Location = new System.Drawing.Point(8, 536);
            this.sbBottom.Name = "sbBottom";
            this.sbBottom.Size = new System.Drawing.Size(1044, 16);
            this.sbBottom.TabIndex = 10;
            this.sbBottom.Visible = false;
            this.sbBottom.ValueChanged += new System.EventHandler(this.sbBottom_ValueChanged);
            // 
            // linkTypePrefixTimer
            // 
            this.linkTypePrefixTimer.Enabled = true;
            this.linkTypePrefixTimer.Tick += new System.EventHandler(this.linkTypePrefixTimer_Tick);
            // 
            // pbMain
            // 
            this.pbMain.BackColor = System.Drawing.Color.White;
            this.pbMain.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pbMain.Location = new System.Drawing.Point(8, 32);
            this.pbMain.Name = "pbMain";
            this.pbMain.Size = new System.Drawing.Size(1044, 504);
            this.pbMain.TabIndex = 1;
            this.pbMain.TabStop = false;
            this.pbMain.Paint += new System.Windows.Forms.PaintEventHandler(this.pbMain_Paint);
            this.pbMain.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pbMain_MouseClick);
            this.pbMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbMain_MouseDown);
            this.pbMain.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbMain_MouseMove);
            this.pbMain.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbMain_MouseUp);
            this.pbMain.Resize += new System.EventHandler(this.pbMain_Resize);
            // 
            // dlgExportImage
            // 
            this.dlgExportImage.DefaultExt = "png";
            this.dlgExportImage.Filter = "PNG files (*.png)|*.png|All files  (*.*)|*.*";
            this.dlgExportImage.Title = "Export to a high-resolution image";
            // 
            // EditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1073, 592);
            this.Controls.Add(this.sbBottom);
            this.Controls.Add(this.sbMain);
            this.Controls.Add(this.statusMain);
            this.Controls.Add(this.pbMain);
            this.Controls.Add(this.tsMain);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "EditForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Sentence editor";
            this.Activated += new System.EventHandler(this.EditForm_Activated);
            this.Deactivate += new System.EventHandler(this.EditForm_Deactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EditForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.EditForm_FormClosed);
            this.Load += new System.EventHandler(this.EditForm_Load);
            this.Shown += new System.EventHandler(this.EditForm_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EditForm_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditForm_KeyPress);
            this.Move += new System.EventHandler(this.EditForm_Move);
            this.Resize += new System.EventHandler(this.EditForm_Resize);
            this.tsMain.ResumeLayout(false);
            this.tsMain.PerformLayout();
            this.statusMain.ResumeLayout(false);
            this.statusMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip tsMain;
        private System.Windows.Forms.ToolStripButton tbbSelectXxx;
        private System.Windows.Forms.ToolStripButton tbbAddLinkXxx;
        private System.Windows.Forms.ToolStripButton tbbAddChunk;
        private System.Windows.Forms.ToolStripButton tbbDelete;
        private System.Windows.Forms.ToolStripButton tbbSave;
        private System.Windows.Forms.PictureBox pbMain;
        private System.Windows.Forms.ToolStripButton tbbRelabel;
        private System.Windows.Forms.StatusStrip statusMain;
        private System.Windows.Forms.ToolStripStatusLabel tslHint;
        private System.Windows.Forms.ToolStripStatusLabel tslWordInfo;
        private System.Windows.Forms.ToolStripSplitButton tbbAddUpperLinkMenu;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem8;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem7;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tbbBoldWords;
        private System.Windows.Forms.VScrollBar sbMain;
        private System.Windows.Forms.Timer dragTimer;
        private System.Windows.Forms.ToolStripButton tbbPageSetup;
        private System.Windows.Forms.ToolStripButton tbbPrint;
        private System.Windows.Forms.PageSetupDialog dlgPageSetup;
        private System.Windows.Forms.PrintDialog dlgPrint;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Drawing.Printing.PrintDocument printDoc;
        private System.Windows.Forms.ToolStripButton tbbSaveAs;
        private System.Windows.Forms.SaveFileDialog dlgSave;
        private System.Windows.Forms.ToolTip toolTipMain;
        private System.Windows.Forms.HScrollBar sbBottom;
        private System.Windows.Forms.Timer linkTypePrefixTimer;
        private System.Windows.Forms.ToolStripStatusLabel tslLinkTypePrefix;
        private System.Windows.Forms.ToolStripButton tbbLinkShortcutsXxx;
        private System.Windows.Forms.ToolStripButton tbbDisplaySettings;
        private System.Windows.Forms.ToolStripDropDownButton tbbLinksAboveMenu;
        private System.Windows.Forms.ToolStripDropDownButton tbbLinksBelowMenu;
        private System.Windows.Forms.ToolStripDropDownButton tbbChunksMenu;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton tbbShowLemma;
        private System.Windows.Forms.ToolStripButton tbbShowAna;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripLabel tbbChunksLabel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripLabel toolStripLabel3;
        private System.Windows.Forms.ToolStripDropDownButton tbbEyeOfGod;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripSplitButton tbbAddLowerLinkMenu;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem9;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem10;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem11;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem12;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem13;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem14;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem15;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem16;
        private System.Windows.Forms.ToolStripButton tbbExportImage;
        private System.Windows.Forms.SaveFileDialog dlgExportImage;
        private System.Windows.Forms.ToolStripButton tbbShowUpos;
    }
}
