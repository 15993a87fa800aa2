/*
 * Lets the user edit one link or chunk type constraint in a modal dialog: a level X chosen in
 * cbType, a type Y chosen in cbSubtype, and one of six shapes picked with a radio button or by
 * clicking its picture. Show loads the current constraint into the controls, fills the level list
 * from TSaveSettings2.settings and blocks in ShowDialog. btnOk_Click checks the picks, passes them
 * to constraintType.Set and closes with OK. Changing the level rebuilds the type list through
 * InitCbSubtype. Any radio change repaints all six pictures, and pb_Paint colours the regions each
 * shape matches green and the rest red.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SentenceMarkup {
  /// <summary>
  /// Modal dialog that must be opened through Show, which fills the lists and copies in the
  /// constraint; the constructor only builds the controls.
  /// </summary>
  public class LinkConstraintForm : Form {
    private LinkSearchForm.TLinkConstraintType constraintType;  // To set
    /// <summary>
    /// Set by Show; when true the level list holds only chunk types, and the dialog title and intro
    /// say "chunk".
    /// </summary>
    private bool isChunkSearch;
    private Label label1;
    /// <summary>
    /// Level X; lists type names, and its selected text is what btnOk_Click stores as the type.
    /// </summary>
    private ComboBox cbType;
    /// <summary>
    /// Type Y; rebuilt by InitCbSubtype from the subtypes of whichever level cbType selects.
    /// </summary>
    private ComboBox cbSubtype;
    private Label label2;
    private Label labIntro;
    private RadioButton rbAny;
    private RadioButton rbX;
    private RadioButton rbXY;
    private RadioButton rbXNonY;
    private RadioButton rbNonX;
    private RadioButton rbNonXY;
    private Button btnOk;
    private Button btnCancel;
    /// <summary>
    /// Besides being the "any" picture, its Left (8) serves as the gap in InitPr and its Font draws
    /// the X and Y letters in every picture.
    /// </summary>
    private PictureBox pbAny;
    private PictureBox pbX;
    private PictureBox pbXY;
    private PictureBox pbNonXY;
    private PictureBox pbNonX;
    private PictureBox pbXNonY;
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Builds the controls only; both combo boxes stay empty until Show runs.
    /// </summary>
    public LinkConstraintForm () {
      InitializeComponent();
    }

    private void InitCbSubtype (string toSelect) {
      // Initialize list of link subtypes for current link type.
      // Select subtype "toSelect", or the current selected subtype if null
      if (toSelect == null) {
        toSelect = "";
        if (cbSubtype.SelectedIndex >= 0)
          toSelect = (string)cbSubtype.Items[cbSubtype.SelectedIndex];
      }
      // Clearing also resets SelectedIndex to -1, so a stale selection never survives into the new
      // list.
      cbSubtype.Items.Clear();
      int i = cbType.SelectedIndex;
      // With no level chosen the type list is left empty and nothing is selected.
      if (i < 0) return;
      string type = (string)cbType.Items[i];
      TLinkType2 lt = TSaveSettings2.settings.GetLinkType(type);
      TChunkType2 ct = TSaveSettings2.settings.GetChunkType(type);
      if (lt != null) {
        foreach (TLinkSubType2 t in lt.subTypes)
          cbSubtype.Items.Add(t.name);
      } else if (ct != null) {
        foreach (TChunkSubType2 t in ct.subTypes)
          cbSubtype.Items.Add(t.name);
      }
      i = -1;  // Default is do not select anything
      // object.Equals compares the string values, so the first item with the same text is
      // selected.
      for (int j=0; j<cbSubtype.Items.Count; j++)
        if (object.Equals(cbSubtype.Items[j], toSelect)) { i = j;  break; }
      cbSubtype.SelectedIndex = i;
    }

    /// <summary>
    /// Centres rb under pb and puts it one gap below it. With pbAny at Left 8 and Width 232 and
    /// rbAny at its designer width of 145: Left = 8 + (232 - 145)/2 = 51 and Top = 52 + 144 + 8 =
    /// 204.
    /// </summary>
    private void InitPr (RadioButton rb, PictureBox pb) {
      rb.Left = pb.Left + (pb.Width - rb.Width)/2;
      // The left margin of the first picture is reused as the vertical gap, so all six radios sit
      // at the same distance below their pictures.
      int d = pbAny.Left;
      rb.Top = pb.Bottom + d;
    }

    public bool Show (Form owner,
      LinkSearchForm.TLinkConstraintType constraintType_, bool isChunkSearch_
      )
    // Show dialog, and process results when OK button is pressed.
    // Return "true" iff OK was pressed
    {
      // Kept in a field because btnOk_Click later writes the result back into this same object.
      constraintType = constraintType_;
      isChunkSearch = isChunkSearch_;
      // The intro text set next is also quoted in btnOk_Click's prompt when no shape is chosen.
      Text= (isChunkSearch ? "Chunk" : "Link")+" type constraint";
      labIntro.Text= "The "+(isChunkSearch ? "chunk" : "link")+" should be...";

      // Initialise list of link types
      cbType.Items.Clear();
      // Link types come first and chunk types always follow, so in a chunk search only chunk types
      // can be picked.
      if (!isChunkSearch) {
        foreach (TLinkType2 lt in TSaveSettings2.settings.lts)
          cbType.Items.Add(lt.typeName);
      }
      foreach (TChunkType2 ct in TSaveSettings2.settings.cts)
        cbType.Items.Add(ct.typeName);
      // A stored type that is not in the list, such as "*", leaves no level selected.
      int i = -1;  // Default selection is none
      for (int j=0; j<cbType.Items.Count; j++)
        if (object.Equals(cbType.Items[j], constraintType.type)) { i = j; break; }
      // Setting SelectedIndex raises cbType_SelectedIndexChanged when the index changes, which
      // builds the type list once before Show rebuilds it with the stored subtype.
      cbType.SelectedIndex = i;

      // Init graphical representations
      if (constraintType.shape == LinkSearchForm.TLinkConstraintShape.TypeX &&
          constraintType.type == "*") rbAny.Checked = true;
      else if (constraintType.shape ==
          LinkSearchForm.TLinkConstraintShape.TypeX_SubtypeY &&
          constraintType.type == "*" &&
          constraintType.subType == "*") rbAny.Checked = true;
      else if (constraintType.shape==LinkSearchForm.TLinkConstraintShape.TypeX)
        rbX.Checked = true;
      else if (constraintType.shape==
                           LinkSearchForm.TLinkConstraintShape.TypeX_NotSubtypeY)
        rbXNonY.Checked = true;
      else if (constraintType.shape==
                           LinkSearchForm.TLinkConstraintShape.Not_TypeX)
        rbNonX.Checked = true;
      else if (constraintType.shape==
                          LinkSearchForm.TLinkConstraintShape.Not_TypeXSubtypeY)
        rbNonXY.Checked = true;
      else if (constraintType.shape==
                           LinkSearchForm.TLinkConstraintShape.TypeX_SubtypeY)
        rbXY.Checked = true;
      // The radio checked above follows the stored shape. TypeX, or TypeX_SubtypeY (a new
      // constraint's default), with "*" wildcards maps to rbAny, so those tests must stay ahead of
      // the plain TypeX and TypeX_SubtypeY cases.
      InitPr(rbAny, pbAny);
      // Each radio is placed under its own picture here, overriding the designer positions.
      InitPr(rbX, pbX);
      InitPr(rbXY, pbXY);
      InitPr(rbNonX, pbNonX);
      InitPr(rbXNonY, pbXNonY);
      InitPr(rbNonXY, pbNonXY);

      // Initialise list of link subtypes for current link type
      InitCbSubtype(constraintType.subType);
      // By now the type list holds the stored subtype, so the pictures are drawn with the checked
      // radio's highlight before the dialog appears.
      RepaintAll();
      // Blocks until btnOk_Click or btnCancel_Click closes the form. Closing from the title bar
      // gives Cancel, so Show returns false.
      DialogResult result = ShowDialog(owner);
      return (result == DialogResult.OK);
    }

    private void pbPrimer_Paint (object sender, PaintEventArgs e) {
    }

    private void rb_Click (object sender, EventArgs e) {
      RepaintAll();
    }

    /// <summary>
    /// Maps the checked radio to a shape, requires a level and a type only where that shape uses
    /// them, and keeps the dialog open after each prompt.
    /// </summary>
    private void btnOk_Click (object sender, EventArgs e) {
      // Get and check result
      bool needsType = false, needsSubtype = false;
      LinkSearchForm.TLinkConstraintShape shape;
      // Parts a shape does not use stay "*". For example rbX stores TypeX with the chosen level
      // and subType "*".
      string type="*", subType="*";  // Initial values if not needsType/..Subtype
      if (rbAny.Checked) 
        shape = LinkSearchForm.TLinkConstraintShape.TypeX;
      else if (rbX.Checked) {
        // rbAny above also stores TypeX, but with type "*"; Show's first test reads this pair back
        // as rbAny.
        shape = LinkSearchForm.TLinkConstraintShape.TypeX;
        needsType = true;
      } else if (rbXY.Checked) {
        shape = LinkSearchForm.TLinkConstraintShape.TypeX_SubtypeY;
        needsType = true;  needsSubtype = true;
      } else if (rbXNonY.Checked) {
        shape = LinkSearchForm.TLinkConstraintShape.TypeX_NotSubtypeY;
        needsType = true;  needsSubtype = true;
      } else if (rbNonX.Checked) {
        shape = LinkSearchForm.TLinkConstraintShape.Not_TypeX;
        needsType = true;
      } else if (rbNonXY.Checked) {
        shape = LinkSearchForm.TLinkConstraintShape.Not_TypeXSubtypeY;
        needsType = true;  needsSubtype = true;
      } else {
        // Reached when no radio is checked, as when Show found no shape to map; returning without
        // a DialogResult keeps the dialog open.
        Utils.ExclaimBox(this, "Select the form of this constraint (\""+
                         labIntro.Text+"\").", Text);
        return;
      }
      if (needsType) {
        // No level selected: prompt, move the focus to the level list and leave the dialog open.
        if (cbType.SelectedIndex < 0) {
          Utils.ExclaimBox(this, "Select the tagging level that this"+
                           " constraint refers to.", Text);
          cbType.Focus();
          return;
        }
        // The stored value is the displayed name itself, which is how Show finds it again in the
        // list.
        type = (string)cbType.Items[cbType.SelectedIndex];
      }
      if (needsSubtype) {
        // The type list is empty while no level is chosen, but the level check above runs first
        // and returns.
        if (cbSubtype.SelectedIndex < 0) {
          Utils.ExclaimBox(this, "Select the tag type that this"+
                           " constraint refers to.", Text);
          cbSubtype.Focus();
          return;
        }
        subType = (string)cbSubtype.Items[cbSubtype.SelectedIndex];
      }
      // Save result & return
      constraintType.Set(shape, type, subType);
      // ShowDialog then returns OK, so Show returns true.
      DialogResult = DialogResult.OK;
      Close();
    }

    private void btnCancel_Click (object sender, EventArgs e) {
      // Show returns false and constraintType is left as it was.
      DialogResult = DialogResult.Cancel;
      Close();
    }

    private void comboBox1_Click (object sender, EventArgs e) {

    }

    /// <summary>
    /// Passing null keeps the current type name selected if the new level has a subtype of the same
    /// name. For example, with "A" selected, switching to a level whose list holds "A" keeps "A";
    /// otherwise nothing is selected.
    /// </summary>
    private void cbType_SelectedIndexChanged (object sender, EventArgs e) {
      InitCbSubtype(null);   // Re-initialize list of subtypes
    }

    private void pbPrimer_Click (object sender, EventArgs e) {
    }

    private void pbPrimer_MouseClick (object sender, MouseEventArgs e) {

    }

    /// <summary>
    /// Called after every radio change or picture click so that the old and the new picture both
    /// redraw with the right colours and background.
    /// </summary>
    private void RepaintAll () {
      // Repaint all pictures
      PictureBox[] pbs=new PictureBox[] { pbAny,pbX,pbNonX,pbXY,pbNonXY,pbXNonY };
      // Refresh paints at once instead of waiting for the message loop to handle the invalidation.
      foreach (PictureBox z in pbs) { z.Invalidate(); z.Refresh(); }
    }

    private void pb_Paint (object sender, PaintEventArgs e) {
      // All six pictures share this handler; the sender picks the radio, the colours and which
      // regions count as matching.
      PictureBox pb = (PictureBox)sender;
      RadioButton rb=
        pb==this.pbAny ? rbAny :
        pb==this.pbX ? rbX :
        pb==this.pbNonX ? rbNonX :
        pb==this.pbXY ? rbXY :
        pb==this.pbNonXY ? rbNonXY :
        pb==this.pbXNonY ? rbXNonY :
        null;  // Should never happen
      // A checked shape gets deeper colours and the system highlight background, so the selection
      // shows in the picture itself.
      bool rbChk = rb.Checked;
      Color
        leftColour = rbChk ? Color.FromArgb(64, 255, 64)
                           : Color.FromArgb(128, 255, 128),
        rightColour= rbChk ? Color.FromArgb(255, 128, 128)
                           : Color.FromArgb(255, 192, 192);
      // Each flag colours one region green (leftColour) when true and red otherwise. middle is the
      // outer area outside level X, righthalf is level X outside type Y, and lefthalf is type Y at
      // level X. For example, pbXNonY sets only righthalf, so only X-but-not-Y is green.
      bool
        lefthalf  = pb == this.pbAny || pb == this.pbX
                 || pb == this.pbXY,
        middle    = pb == this.pbAny || pb == this.pbNonX
                 || pb == this.pbNonXY,
        righthalf = pb == this.pbAny || pb == this.pbX || pb == this.pbXNonY
                 || pb == this.pbNonXY;

      Graphics gr = e.Graphics;
      int
        wid = pb.ClientSize.Width,
        hei = pb.ClientSize.Height;
      // Fill the background
      gr.FillRectangle(
        new SolidBrush(rbChk ? SystemColors.Highlight : SystemColors.Window),
        0,0, wid, hei);
      // Draw the outer rectangle
      Pen p = new Pen(Color.Black, 2);
      // The outer area is inset 8 pixels on every side of the client area.
      Rectangle R = new Rectangle(8, 8, wid-16, hei-16);
      gr.FillRectangle(
        new SolidBrush(middle ? leftColour : rightColour),
        R);
      // Draw the inner rectangle X
      Rectangle R1 = new Rectangle();
      // For a 228 by 140 client area, R is (8, 8, 212, 124). R1 then starts at (61, 24) and is 151
      // wide and 100 high. R2 is 42 high, 63 wide, at (141, 74). Integer division drops the halves.
      R1.X = R.X + R.Width/4;  R1.Y = R.Y+16;
      // R1 starts a quarter of the way across R and 16 below its top, and ends 8 inside R's right
      // and bottom edges.
      R1.Width = R.Right-R1.X-8;  R1.Height = R.Bottom-R1.Y-8;
      gr.FillRectangle(
        new SolidBrush(righthalf ? leftColour : rightColour),
        R1);
      // Draw the tag rectangle Y
      Rectangle R2 = new Rectangle();
      // R2 sits in R1's bottom-right corner with an 8 pixel margin and a 3:2 width-to-height
      // ratio, which keeps it inside R1.
      R2.Height = (R1.Height-16)/2;
      R2.Width = R2.Height*3/2;
      R2.X = R1.Right-8-R2.Width;  R2.Y = R1.Bottom-8-R2.Height;
      gr.FillRectangle(
        new SolidBrush(lefthalf ? leftColour : rightColour),
        R2);
      // Draw the borders
      gr.DrawRectangle(p, R);  gr.DrawRectangle(p, R1);  gr.DrawRectangle(p, R2);
      // Draw the X and Y
      Brush blackBrush = new SolidBrush(Color.Black);
      // The X label goes 8 pixels inside R1's top-left corner.
      gr.DrawString("X", pbAny.Font, blackBrush, R1.X+8, R1.Y+8);
      // Measuring Y lets it be centred in R2; the size is cut to whole pixels before halving.
      SizeF size = gr.MeasureString("Y", pbAny.Font);
      gr.DrawString("Y", pbAny.Font, blackBrush,
        R2.X+(R2.Width-(int)size.Width)/2,
        R2.Y+(R2.Height-(int)size.Height)/2);
    }

    private void pb_MouseDown (object sender, MouseEventArgs e) {
      // A mouse down on a picturebox causes the corresponding radio button to
      // become checked.
      if (sender==this.pbAny) rbAny.Checked=true;
        else if (sender==this.pbX) rbX.Checked=true;
        else if (sender==this.pbXY) rbXY.Checked=true;
        else if (sender==this.pbNonX) rbNonX.Checked=true;
        else if (sender==this.pbXNonY) rbXNonY.Checked=true;
        else if (sender==this.pbNonXY) rbNonXY.Checked=true;
      // Setting Checked above already raises rb_CheckedChanged; the call here also repaints when
      // the clicked radio was already checked. On a double click the second press then presses OK,
      // which runs the same checks as the button.
      RepaintAll();
      // Double click = OK
      if (e.Clicks >= 2) btnOk.PerformClick();
    }

    private void rb_CheckedChanged (object sender, EventArgs e) {
      // Raised both for the radio that loses its check and for the one that gains it.
      RepaintAll();
    }

    /// <summary>
    /// Standard designer disposal: the component container is released when present, then the base
    /// form.
    /// </summary>
    protected override void Dispose (bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds and places every control and wires its events. The combo contents, the radio
    /// positions, the title and the intro text set here are replaced by Show.
    /// </summary>
    private void InitializeComponent () {
      System.ComponentModel.ComponentResourceManager resources = 
        new System.ComponentModel.ComponentResourceManager(typeof(LinkConstraintForm));
      this.label1 = new System.Windows.Forms.Label();
      this.cbType = new System.Windows.Forms.ComboBox();
      this.cbSubtype = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.labIntro = new System.Windows.Forms.Label();
      this.rbAny = new System.Windows.Forms.RadioButton();
      this.rbX = new System.Windows.Forms.RadioButton();
      this.rbXY = new System.Windows.Forms.RadioButton();
      this.rbXNonY = new System.Windows.Forms.RadioButton();
      this.rbNonX = new System.Windows.Forms.RadioButton();
      this.rbNonXY = new System.Windows.Forms.RadioButton();
      this.btnOk = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.pbAny = new System.Windows.Forms.PictureBox();
      this.pbX = new System.Windows.Forms.PictureBox();
      this.pbXY = new System.Windows.Forms.PictureBox();
      this.pbNonXY = new System.Windows.Forms.PictureBox();
      this.pbNonX = new System.Windows.Forms.PictureBox();
      this.pbXNonY = new System.Windows.Forms.PictureBox();
      ((System.ComponentModel.ISupportInitialize)(this.pbAny)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbX)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbXY)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbNonXY)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbNonX)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbXNonY)).BeginInit();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(8, 8);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(52, 13);
      this.label1.TabIndex = 0;
      this.label1.Text = "Level X =";
      // 
      // cbType
      // 
      this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      // With the drop-down list style set just above, only listed names can be chosen, so
      // SelectedIndex alone defines the pick.
      this.cbType.FormattingEnabled = true;
      this.cbType.Location = new System.Drawing.Point(60, 4);
      this.cbType.Name = "cbType";
      this.cbType.Size = new System.Drawing.Size(124, 21);
      this.cbType.TabIndex = 1;
      // Changing the level rebuilds the type list.
      this.cbType.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
      this.cbType.Click += new System.EventHandler(this.comboBox1_Click);
      // 
      // cbSubtype
      // 
      this.cbSubtype.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbSubtype.FormattingEnabled = true;
      this.cbSubtype.Location = new System.Drawing.Point(248, 4);
      this.cbSubtype.Name = "cbSubtype";
      this.cbSubtype.Size = new System.Drawing.Size(168, 21);
      this.cbSubtype.TabIndex = 3;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(196, 8);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(51, 13);
      this.label2.TabIndex = 2;
      this.label2.Text = "Type Y =";
      // 
      // labIntro
      // 
      this.labIntro.AutoSize = true;
      this.labIntro.Location = new System.Drawing.Point(8, 36);
      this.labIntro.Name = "labIntro";
      this.labIntro.Size = new System.Drawing.Size(104, 13);
      this.labIntro.TabIndex = 4;
      this.labIntro.Text = "The link should be...";
      // 
      // rbAny
      // 
      this.rbAny.AutoSize = true;
      // This position is replaced by InitPr when Show runs.
      this.rbAny.Location = new System.Drawing.Point(24, 200);
      this.rbAny.Name = "rbAny";
      this.rbAny.Size = new System.Drawing.Size(145, 17);
      this.rbAny.TabIndex = 5;
      this.rbAny.TabStop = true;
      this.rbAny.Text = "At any level, of any type";
      this.rbAny.UseVisualStyleBackColor = true;
      this.rbAny.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
      this.rbAny.Click += new System.EventHandler(this.rb_Click);
      // 
      // rbX
      // 
      this.rbX.AutoSize = true;
      this.rbX.Location = new System.Drawing.Point(284, 200);
      this.rbX.Name = "rbX";
      this.rbX.Size = new System.Drawing.Size(120, 17);
      this.rbX.TabIndex = 6;
      this.rbX.TabStop = true;
      this.rbX.Text = "At level X, any type";
      this.rbX.UseVisualStyleBackColor = true;
      this.rbX.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
      this.rbX.Click += new System.EventHandler(this.rb_Click);
      // 
      // rbXY
      // 
      this.rbXY.AutoSize = true;
      this.rbXY.Location = new System.Drawing.Point(540, 200);
      this.rbXY.Name = "rbXY";
      this.rbXY.Size = new System.Drawing.Size(121, 17);
      this.rbXY.TabIndex = 7;
      this.rbXY.TabStop = true;
      this.rbXY.Text = "At level X, of type Y";
      this.rbXY.UseVisualStyleBackColor = true;
      this.rbXY.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
      this.rbXY.Click += new System.EventHandler(this.rb_Click);
      // 
      // rbXNonY
      // 
      this.rbXNonY.AutoSize = true;
      this.rbXNonY.Location = new System.Drawing.Point(28, 388);
      this.rbXNonY.Name = "rbXNonY";
      this.rbXNonY.Size = new System.Drawing.Size(178, 17);
      this.rbXNonY.TabIndex = 8;
      this.rbXNonY.TabStop = true;
      this.rbXNonY.Text = "At level X, of any type except Y";
      this.rbXNonY.UseVisualStyleBackColor = true;
      this.rbXNonY.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
      this.rbXNonY.Click += new System.EventHandler(this.rb_Click);
      // 
      // rbNonX
      // 
      this.rbNonX.AutoSize = true;
      this.rbNonX.Location = new System.Drawing.Point(284, 388);
      this.rbNonX.Name = "rbNonX";
      this.rbNonX.Size = new System.Drawing.Size(127, 17);
      this.rbNonX.TabIndex = 9;
      this.rbNonX.TabStop = true;
      this.rbNonX.Text = "At any level except X";
      this.rbNonX.UseVisualStyleBackColor = true;
      this.rbNonX.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
      this.rbNonX.Click += new System.EventHandler(this.rb_Click);
      // 
      // rbNonXY
      // 
      this.rbNonXY.AutoSize = true;
      this.rbNonXY.Location = new System.Drawing.Point(544, 388);
      this.rbNonXY.Name = "rbNonXY";
      this.rbNonXY.Size = new System.Drawing.Size(123, 17);
      this.rbNonXY.TabIndex = 10;
      this.rbNonXY.TabStop = true;
      this.rbNonXY.Text = "Anything except X:Y";
      this.rbNonXY.UseVisualStyleBackColor = true;
      this.rbNonXY.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
      this.rbNonXY.Click += new System.EventHandler(this.rb_Click);
      // 
      // btnOk
      // 
      this.btnOk.Location = new System.Drawing.Point(4, 428);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new System.Drawing.Size(76, 24);
      this.btnOk.TabIndex = 11;
      this.btnOk.Text = "OK";
      this.btnOk.UseVisualStyleBackColor = true;
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      // Clicking Cancel closes the dialog with Cancel, and btnCancel_Click sets the same result
      // explicitly.
      this.btnCancel.Location = new System.Drawing.Point(84, 428);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(76, 24);
      this.btnCancel.TabIndex = 12;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // pbAny
      // 
      this.pbAny.BackColor = System.Drawing.SystemColors.Window;
      this.pbAny.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      // The 8 pixel left margin set here is also the radio gap used by InitPr.
      this.pbAny.Location = new System.Drawing.Point(8, 52);
      this.pbAny.Name = "pbAny";
      this.pbAny.Size = new System.Drawing.Size(232, 144);
      this.pbAny.TabIndex = 13;
      this.pbAny.TabStop = false;
      this.pbAny.Click += new System.EventHandler(this.pbPrimer_Click);
      this.pbAny.Paint += new System.Windows.Forms.PaintEventHandler(this.pb_Paint);
      this.pbAny.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pbPrimer_MouseClick);
      this.pbAny.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pb_MouseDown);
      // 
      // pbX
      // 
      this.pbX.BackColor = System.Drawing.SystemColors.Window;
      this.pbX.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.pbX.Location = new System.Drawing.Point(248, 52);
      this.pbX.Name = "pbX";
      this.pbX.Size = new System.Drawing.Size(232, 144);
      this.pbX.TabIndex = 14;
      this.pbX.TabStop = false;
      this.pbX.Paint += new System.Windows.Forms.PaintEventHandler(this.pb_Paint);
      this.pbX.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pb_MouseDown);
      // 
      // pbXY
      // 
      this.pbXY.BackColor = System.Drawing.SystemColors.Window;
      this.pbXY.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.pbXY.Location = new System.Drawing.Point(488, 52);
      this.pbXY.Name = "pbXY";
      this.pbXY.Size = new System.Drawing.Size(232, 144);
      this.pbXY.TabIndex = 15;
      this.pbXY.TabStop = false;
      this.pbXY.Paint += new System.Windows.Forms.PaintEventHandler(this.pb_Paint);
      this.pbXY.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pb_MouseDown);
      // 
      // pbNonXY
      // 
      this.pbNonXY.BackColor = System.Drawing.SystemColors.Window;
      this.pbNonXY.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.pbNonXY.Location = new System.Drawing.Point(488, 236);
      this.pbNonXY.Name = "pbNonXY";
      this.pbNonXY.Size = new System.Drawing.Size(232, 144);
      this.pbNonXY.TabIndex = 18;
      this.pbNonXY.TabStop = false;
      this.pbNonXY.Paint += new System.Windows.Forms.PaintEventHandler(this.pb_Paint);
      this.pbNonXY.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pb_MouseDown);
      // 
      // pbNonX
      // 
      this.pbNonX.BackColor = System.Drawing.SystemColors.Window;
      this.pbNonX.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.pbNonX.Location = new System.Drawing.Point(248, 236);
      this.pbNonX.Name = "pbNonX";
      this.pbNonX.Size = new System.Drawing.Size(232, 144);
      this.pbNonX.TabIndex = 17;
      this.pbNonX.TabStop = false;
      this.pbNonX.Paint += new System.Windows.Forms.PaintEventHandler(this.pb_Paint);
      this.pbNonX.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pb_MouseDown);
      // 
      // pbXNonY
      // 
      this.pbXNonY.BackColor = System.Drawing.SystemColors.Window;
      this.pbXNonY.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.pbXNonY.Location = new System.Drawing.Point(8, 236);
      this.pbXNonY.Name = "pbXNonY";
      this.pbXNonY.Size = new System.Drawing.Size(232, 144);
      this.pbXNonY.TabIndex = 16;
      this.pbXNonY.TabStop = false;
      this.pbXNonY.Paint += new System.Windows.Forms.PaintEventHandler(this.pb_Paint);
      this.pbXNonY.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pb_MouseDown);
      // 
      // LinkConstraintForm
      // 
      this.AcceptButton = this.btnOk;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      // Esc triggers Cancel, and Show returns false.
      this.CancelButton = this.btnCancel;
      // Room for a 3 by 2 grid of 232 by 144 pictures with radios below each row and the buttons
      // at the bottom.
      this.ClientSize = new System.Drawing.Size(730, 456);
      this.Controls.Add(this.pbNonXY);
      this.Controls.Add(this.pbNonX);
      this.Controls.Add(this.pbXNonY);
      this.Controls.Add(this.pbXY);
      this.Controls.Add(this.pbX);
      this.Controls.Add(this.pbAny);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOk);
      this.Controls.Add(this.rbNonXY);
      this.Controls.Add(this.rbNonX);
      this.Controls.Add(this.rbXNonY);
      this.Controls.Add(this.rbXY);
      this.Controls.Add(this.rbX);
      this.Controls.Add(this.rbAny);
      this.Controls.Add(this.labIntro);
      this.Controls.Add(this.cbSubtype);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.cbType);
      this.Controls.Add(this.label1);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "LinkConstraintForm";
      // Centred on the owner passed from Show to ShowDialog.
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      // Replaced in Show with "Chunk" or "Link" depending on the search kind.
      this.Text = "Link type constraint";
      ((System.ComponentModel.ISupportInitialize)(this.pbAny)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbX)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbXY)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbNonXY)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbNonX)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbXNonY)).EndInit();
      this.ResumeLayout(false);
      // Layout was suspended while the controls were added; the layout pass runs once here.
      this.PerformLayout();

    }
  }
}
