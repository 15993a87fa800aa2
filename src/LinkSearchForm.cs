/*
 * Provides a Windows Forms search over the sentences of the main window's current document. The
 * user describes up to four word nodes, A to D, with wildcard patterns for MSD, lemma, surface and
 * UPOS, and may mark any node "for each". The user also adds rows of link/chunk constraints
 * between nodes. Each row is a panel built by copying the layout of a hidden template row. On
 * Search, btnIsci_Click first puts the nodes in a search order and sorts the constraints into
 * stages. For each sentence it then finds candidate words, maps links and chunk membership by word
 * pair, and records which pairs satisfy each constraint. A recursive backtracking search turns
 * these into result rows in a ListView. Each row carries a TSearchResult that the save and
 * double-click handlers read back.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows.Forms;
using System.Xml;

#endregion

namespace SentenceMarkup {
	/// <summary>
	/// Keeps one static instance in g_LinkSearchForm. Constraint rows live in linkConstraints in
	/// the same order as they are shown in panelOmejitve.
	/// </summary>
	public class LinkSearchForm:System.Windows.Forms.Form {
    /// <summary>
    /// Chooses how WildcardMatch combines the type test eq1 with the subtype test eq2. The Not_
    /// shapes negate the type test, or the whole pair.
    /// </summary>
    public enum TLinkConstraintShape { TypeX_SubtypeY, TypeX_NotSubtypeY, TypeX, Not_TypeXSubtypeY, Not_TypeX };

		/// <summary>
		/// Pairs a typed value with the text a combo box shows. ToString returns that text, and
		/// GetCurrentItem unwraps the value from the selected item.
		/// </summary>
		private class TComboItem<T> {
			public T value;
			public string text;

			public TComboItem( T value_, string text_ ) {
				value = value_;
				text = text_;
			}

			public override string ToString() {
				return text;
			}
		}

		/// <summary>
		/// Holds a type/subtype pattern plus a shape. Only the exact string "*" acts as a wildcard;
		/// there is no partial matching inside a name.
		/// </summary>
		public class TLinkConstraintType {
			public const string wildcard = "*";
			public string type;
			public string subType;
			public LinkSearchForm.TLinkConstraintShape shape = LinkSearchForm.TLinkConstraintShape.TypeX_SubtypeY;

			public TLinkConstraintType() {
				type = wildcard;
				subType = wildcard;
        shape = TLinkConstraintShape.TypeX_SubtypeY;
			}

      public void Set( LinkSearchForm.TLinkConstraintShape shape_, string type_, string subtype_ ) {
        shape = shape_;
        type = type_;
        subType = subtype_;
      }

			/// <summary>
			/// A null tag is compared as empty type and subtype, so the default "*:*" constraint
			/// still matches it.
			/// </summary>
			public bool WildcardMatch( TLinkTag tag ) {
				//ignore empty links for now
				string t1 = "";
				string t2 = "";
				if (tag != null) {
					t1 = tag.type;
					t2 = tag.subType;
				}
				return WildcardMatch( t1, t2 );
			}

			public bool WildcardMatch( TChunkTag tag ) {
				string t1 = "";
				string t2 = "";
				if (tag != null) {
					t1 = tag.type;
					t2 = tag.subType;
				}
				return WildcardMatch( t1, t2 );
			}

			/// <summary>
			/// Example: with type "X", subType "Y" and shape TypeX_NotSubtypeY, the tag X:Z gives
			/// eq1 true and eq2 false, so it matches. The tag X:Y gives both true, so it does not
			/// match.
			/// </summary>
			public bool WildcardMatch( string t, string st ) {
				bool eq1 = (type == wildcard || type == t);
				bool eq2 = (subType == wildcard || subType == st);
				switch (shape) {
					case TLinkConstraintShape.TypeX: return eq1;
					case TLinkConstraintShape.TypeX_SubtypeY: return eq1 && eq2;
					case TLinkConstraintShape.TypeX_NotSubtypeY: return eq1 && !eq2;
					case TLinkConstraintShape.Not_TypeX: return !eq1;
					case TLinkConstraintShape.Not_TypeXSubtypeY: return !eq1 || !eq2;
					default:
						Trace.Assert( false, "ERROR, this should not be happening." );
						return false;
				}
			}

			/// <summary>
			/// Looks up the type's display name, trying link types first and then chunk types, and
			/// falls back to the raw type. btnIsci_Click and btnOmejitevEdit_Click compare the edit
			/// box text with this string, so a description the user has not edited is never parsed
			/// again.
			/// </summary>
			override public string ToString() {
				TLinkType2 lt = TSaveSettings2.settings.GetLinkType( type );
				TChunkType2 ct = TSaveSettings2.settings.GetChunkType( type );
				string ts;
				if (lt != null) ts = lt.typeName;
				else if (ct != null) ts = ct.typeName;
				else ts = type;
				switch (shape) {
					case TLinkConstraintShape.TypeX:
						// A TypeX constraint whose type is the wildcard prints as "*:*", not "*:*"
						// routed through the name lookup.
						if (type == wildcard) return string.Format( "*:*" );
						else return string.Format( "{0}:*", ts );
					case TLinkConstraintShape.TypeX_SubtypeY:
						return string.Format( "{0}:{1}", ts, subType );
					case TLinkConstraintShape.Not_TypeXSubtypeY:
						return string.Format( "any except {0}:{1}", ts, subType );
					case TLinkConstraintShape.TypeX_NotSubtypeY:
						return string.Format( "{0}:*, except {0}:{1}", ts, subType );
					case TLinkConstraintShape.Not_TypeX:
						return string.Format( "any except {0}:*", ts );
					default:
						Trace.Assert( false );
						return "ERROR, this should not be happening";
				}
			}

			/// <summary>
			/// Parses "x", "x:y", "!x", "!x:*", "!x:y" and "x:!y"; a missing ":y" means "*". It
			/// returns null when both parts are negated, when a wildcard is negated, or when the
			/// names are unknown. Chunk types are tried before link types. A name that is a chunk
			/// type but has no such chunk subtype falls through to the link lookup. The stored type
			/// and subtype are the names found in the settings, not the typed text.
			/// </summary>
			public static TLinkConstraintType FromString( string desc ) {
				desc = desc.Trim();
				int p = desc.IndexOf( ':' );
				string t, s;
				if (p < 0) {
					t = desc;
					s = wildcard;
				} else {
					t = desc.Substring( 0, p );
					s = desc.Substring( p + 1 );
				}
				bool not1 = false, not2 = false;
				string t2 = t, s2 = s;
				if (t.StartsWith( "!" )) {
					not1 = true;
					t2 = t.Substring( 1 );
				}
				if (s.StartsWith( "!" )) {
					not2 = true;
					s2 = s.Substring( 1 );
				}
				TLinkConstraintType r = new TLinkConstraintType();
				TSaveSettings2 settings = TSaveSettings2.settings;
				TChunkType2 ct = null;
				TLinkType2 lt = null;
				// Examples: "!x:!y", "!*:y" and "x:!*" all end here or on the next line with null.
				if (not1 && not2) return null;
				else if ((not1 && t2 == wildcard) || (not2 && s2 == wildcard)) return null;
				else if (t == wildcard && s == wildcard) { r.Set( TLinkConstraintShape.TypeX, t, s ); return r; }
				else if ((ct = settings.GetChunkType( t2 )) != null) {
					// Example: "!x" with x a known chunk type gives Not_TypeX. "x:*" gives TypeX.
					if (s == wildcard) { r.Set( (not1 ? TLinkConstraintShape.Not_TypeX : TLinkConstraintShape.TypeX), ct.typeName, s ); return r; }
					TChunkSubType2 cst = settings.GetChunkSubType( t2, s2 );
					// "!x:y" gives Not_TypeXSubtypeY, "x:!y" gives TypeX_NotSubtypeY, and "x:y"
					// gives TypeX_SubtypeY.
					if (cst != null) { r.Set( (not1 ? TLinkConstraintShape.Not_TypeXSubtypeY : not2 ? TLinkConstraintShape.TypeX_NotSubtypeY : TLinkConstraintShape.TypeX_SubtypeY), ct.typeName, cst.name ); return r; }
				}
				if ((lt = settings.GetLinkType( t2 )) != null) {
					if (s == wildcard) { r.Set( (not1 ? TLinkConstraintShape.Not_TypeX : TLinkConstraintShape.TypeX), lt.typeName, s ); return r; }
					TLinkSubType2 lst = settings.GetLinkSubType( t2, s2 );
					if (lst != null) { r.Set( (not1 ? TLinkConstraintShape.Not_TypeXSubtypeY : not2 ? TLinkConstraintShape.TypeX_NotSubtypeY : TLinkConstraintShape.TypeX_SubtypeY), lt.typeName, lst.name ); return r; }
				}
				return null;
			}
		}

		/// <summary>
		/// Node values index the four-element per-node arrays and the letters of "ABCD".
		/// </summary>
		public enum TNode {A=0, B=1, C=2, D=3};

		/// <summary>
		/// Holds one constraint row: the parsed choices, the controls of its panel, and the pairs
		/// that matched in the sentence currently being searched.
		/// </summary>
		private class TLinkConstraint {
			public const string anyType = "*";
			public const string anyUpperType = "*skl";
			public const string anyLowerType = "*sem";

			public bool exists;
			public bool isBetweenAnd;
			public TNode from, to;
			public TLinkConstraintType type;
			public bool valid;

			public Panel panel;
			public ComboBox cbExists;
			public ComboBox cbFrom;
			public ComboBox cbTo;
			public ComboBox cbMed;
			public Button btnDelete;
			public Button btnEdit;
			public Label labTo;
			public TextBox edOpis;

			/// <summary>
			/// Maps key u*nWords+v, built from the word indices of the from and to nodes, to the
			/// text of the matching tags. btnIsci_Click rebuilds it for every sentence.
			/// </summary>
			public Dictionary<int, string> matches;

			public TLinkConstraint() {
				exists = true;
				from = TNode.A;
				to = TNode.A;
				type = new TLinkConstraintType();
				valid = true;
				isBetweenAnd = false;
			}

			/// <summary>
			/// Returns false and leaves value unchanged when the combo box has no selection or
			/// holds an item of another type.
			/// </summary>
			public static bool GetCurrentItem<T>( ComboBox cb, ref T value ) {
				TComboItem<T> item = (cb.SelectedItem as TComboItem<T>);
				if (item == null) return false;
				value = item.value;
				return true;
			}

			/// <summary>
			/// A row counts as invalid while any of its four combo boxes has no selection. The
			/// fields then keep their earlier values.
			/// </summary>
			public void ReadControls() {
				valid = true;
				if (!GetCurrentItem<bool>( cbExists, ref exists )) valid = false;
				if (!GetCurrentItem<bool>( cbMed, ref isBetweenAnd )) valid = false;
				if (!GetCurrentItem<TNode>( cbFrom, ref from )) valid = false;
				if (!GetCurrentItem<TNode>( cbTo, ref to )) valid = false;
			}

			override public string ToString() {
				string nn = "ABCD";
				return (string.Format( "[{0} {1} {2} {3}]", (exists ? "exists" : "doesn't exist"), nn[(int)from], (isBetweenAnd ? "<->" : "-->"), nn[(int)to] ));
			}

			public void InitEdDesc() {
				edOpis.Text = (type == null) ? "" : type.ToString();
			}

			/// <summary>
			/// Builds this row's panel as a copy of the owner's hidden template row, taking each
			/// location, size and text from the matching template control. The width comes from the
			/// client width of the owner's scrolling container. The buttons and edit box send their
			/// events to owner handlers, which find the row by comparing sender. cbExists, cbFrom
			/// and cbTo start with no selection, so the row stays invalid until the user picks
			/// values for them.
			/// </summary>
			public void InitPanel( LinkSearchForm owner ) {
				panel = new Panel();
				cbExists = new ComboBox();
				Label label3 = new Label();
				cbFrom = new ComboBox();
				labTo = new Label();
				cbTo = new ComboBox();
				cbMed = new ComboBox();
				Label labOmejitevTip = new Label();
				btnDelete = new Button();
				btnEdit = new Button();
				edOpis = new TextBox();
				// 
				// panelOmejitev
				// 
				panel.Controls.Add( this.btnDelete );
				panel.Controls.Add( this.cbExists );
				panel.Controls.Add( label3 );
				panel.Controls.Add( this.cbMed );
				panel.Controls.Add( this.cbFrom );
				panel.Controls.Add( this.labTo );
				panel.Controls.Add( this.cbTo );
				panel.Controls.Add( labOmejitevTip );
				panel.Controls.Add( this.edOpis );
				panel.Controls.Add( this.btnEdit );
				panel.Location = new System.Drawing.Point( 0, 0 );
				panel.Name = "panelOmejitev";
				panel.Size = new System.Drawing.Size( owner.panelOmejitve.ClientSize.Width, owner.panelOmejitev.Height );
				panel.TabIndex = 0;
				panel.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
				panel.Visible = true;
				// 
				// cbOmejitevObstaja
				// 
				cbExists.DropDownStyle = ComboBoxStyle.DropDownList;
				cbExists.FormattingEnabled = true;
				cbExists.Location = owner.cbOmejitevObstaja.Location;
				cbExists.Name = "cbOmejitevObstaja";
				cbExists.Size = owner.cbOmejitevObstaja.Size;
				cbExists.TabIndex = 1;
				cbExists.Visible = true;
				// 
				// label3
				// 
				label3.AutoSize = true;
				label3.Location = owner.labOmejitevOd.Location;
				label3.Name = "labOmejitevOd";
				label3.Size = owner.labOmejitevOd.Size;
				label3.TabIndex = 2;
				label3.Text = owner.labOmejitevOd.Text;
				label3.Visible = true;
				// 
				// cbMed
				// 
				cbMed.DropDownStyle = ComboBoxStyle.DropDownList;
				cbMed.FormattingEnabled = true;
				cbMed.Location = owner.cbOmejitevMed.Location;
				cbMed.Name = "cbOmejitevMed";
				cbMed.Size = owner.cbOmejitevMed.Size;
				cbMed.TabIndex = 3;
				cbMed.Visible = true;
				// 
				// cbFrom
				// 
				cbFrom.DropDownStyle = ComboBoxStyle.DropDownList;
				cbFrom.FormattingEnabled = true;
				cbFrom.Location = owner.cbOmejitevOd.Location;
				cbFrom.Name = "cbOmejitevOd";
				cbFrom.Size = owner.cbOmejitevOd.Size;
				cbFrom.TabIndex = 4;
				cbFrom.Visible = true;
				// 
				// labOmejitevDo
				// 
				labTo.AutoSize = true;
				labTo.Location = owner.labOmejitevDo.Location;
				labTo.Name = "labOmejitevDo";
				labTo.Size = owner.labOmejitevDo.Size;
				labTo.TabIndex = 5;
				labTo.Text = owner.labOmejitevDo.Text;
				labTo.Visible = true;
				// 
				// cbOmejitevDo
				// 
				cbTo.DropDownStyle = ComboBoxStyle.DropDownList;
				cbTo.FormattingEnabled = true;
				cbTo.Location = owner.cbOmejitevDo.Location;
				cbTo.Name = "cbOmejitevDo";
				cbTo.Size = owner.cbOmejitevDo.Size;
				cbTo.TabIndex = 6;
				cbTo.Visible = true;
				// 
				// labOmejitevTip
				// 
				labOmejitevTip.AutoSize = true;
				labOmejitevTip.Location = owner.labOmejitevTip.Location;
				labOmejitevTip.Name = "labOmejitevTip";
				labOmejitevTip.Size = owner.labOmejitevTip.Size;
				labOmejitevTip.TabIndex = 6;
				labOmejitevTip.Text = owner.labOmejitevTip.Text;
				labOmejitevTip.Visible = true;
				// 
				// btnOmejitevBrisi
				// 
				btnDelete.ImageIndex = owner.btnOmejitevBrisi.ImageIndex;
				btnDelete.ImageList = owner.btnOmejitevBrisi.ImageList;
				btnDelete.Location = owner.btnOmejitevBrisi.Location;
				btnDelete.Name = "btnOmejitevBrisi";
				btnDelete.Size = owner.btnOmejitevBrisi.Size;
				btnDelete.TabIndex = 0;
				btnDelete.Text = owner.btnOmejitevBrisi.Text;
				owner.toolTip1.SetToolTip( btnDelete, "Delete this constraint" );
				// 
				// btnOmejitevEdit
				// 
				btnEdit.ImageIndex = owner.btnOmejitevEdit.ImageIndex;
				btnEdit.ImageList = owner.btnOmejitevEdit.ImageList;
				btnEdit.Size = owner.btnOmejitevEdit.Size;
				// Pins the edit button to the right edge, centred vertically. For the 21-pixel
				// template row and a 21-pixel button, the top is 0.
				btnEdit.Location = new System.Drawing.Point( panel.Width - btnEdit.Width, (panel.Height - btnEdit.Height) / 2 );
				btnEdit.Name = "btnOmejitevEdit";
				btnEdit.TabIndex = 8;
				btnEdit.UseVisualStyleBackColor = true;
				btnEdit.Anchor = AnchorStyles.Right | AnchorStyles.Top;
				// 
				// edOmejitevOpis
				// 
				edOpis.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
				edOpis.Location = owner.edOmejitevOpis.Location;
				edOpis.Name = "edOmejitevOpis";
				edOpis.ReadOnly = false;
				// Keeps the template's gap between the edit box and the edit button. The template
				// gap is 684 - (456 + 220) = 8. For a 716-wide panel the button sits at 688, so
				// the box width is 688 - 8 - 456 = 224.
				edOpis.Size = new System.Drawing.Size( btnEdit.Left - (owner.btnOmejitevEdit.Left - owner.edOmejitevOpis.Right) - edOpis.Left, owner.edOmejitevOpis.Height );
				edOpis.TabIndex = 9;
				edOpis.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
				// ComboBox items
				cbExists.Items.Add( new TComboItem<bool>( true, "exists" ) );
				cbExists.Items.Add( new TComboItem<bool>( false, "doesn't exist" ) );
				cbMed.Items.Add( new TComboItem<bool>( false, "from" ) );
				cbMed.Items.Add( new TComboItem<bool>( true, "between" ) );
				ComboBox[] cc = new ComboBox[] { cbFrom, cbTo };
				foreach (ComboBox c in cc) {
					c.Items.Add( new TComboItem<TNode>( TNode.A, "A" ) );
					c.Items.Add( new TComboItem<TNode>( TNode.B, "B" ) );
					c.Items.Add( new TComboItem<TNode>( TNode.C, "C" ) );
					c.Items.Add( new TComboItem<TNode>( TNode.D, "D" ) );
				}
				// Controls events
				btnDelete.Click += new System.EventHandler( owner.btnOmejitevBrisi_Click );
				btnEdit.Click += new System.EventHandler( owner.btnOmejitevEdit_Click );
				edOpis.GotFocus += new System.EventHandler( owner.edOmejitevOpis_GotFocus );
				edOpis.LostFocus += new System.EventHandler( owner.edOmejitevOpis_LostFocus );
				edOpis.KeyPress += new System.Windows.Forms.KeyPressEventHandler( owner.edOmejitevOpis_KeyPress );
				edOpis.KeyDown += new System.Windows.Forms.KeyEventHandler( owner.edOmejitevOpis_KeyDown );
				// The handler is attached before SelectedIndex is set, so setting index 0 ("from")
				// already runs it and sets the label to "to".
				cbMed.SelectedIndexChanged += new System.EventHandler( this.cbOmejitevMed_Click );
				cbMed.SelectedIndex = 0;
				InitEdDesc();
			}

			private void cbOmejitevMed_Click( object sender, EventArgs e ) {
				bool v = false;
				if (!GetCurrentItem<bool>( cbMed, ref v )) return;
				this.labTo.Text = v ? "and" : "to";
			}

			/// <summary>
			/// A constraint with no type never matches.
			/// </summary>
			public bool WildcardMatch( TLinkTag tag ) {
				return (this.type == null) ? false : this.type.WildcardMatch( tag );
			}

			/// <summary>
			/// nodes holds the word index chosen for each node, or -1 while a node is unassigned.
			/// An unassigned endpoint fails the test. Example: with nWords 10, A on word 2 and B on
			/// word 5, an A to B constraint looks up key 25.
			/// </summary>
			public bool HasMatch( int[] nodes, int nWords ) {
				int u = nodes[(int)this.from], v = nodes[(int)this.to];
				if (u < 0 || v < 0) return false;
				int uv = u * nWords + v;
				return matches.ContainsKey( uv );
			}
		}

		/// <summary>
		/// Constraint rows in the same top-to-bottom order as their panels.
		/// </summary>
		private List<TLinkConstraint> linkConstraints;

		private Label labMsd;
		private Label label3;
		private Button btnIsci;
    private ImageList ilSearch;
		private ListBox xxx_lbResults;
		private Label labBottom;
		private Label label5;
		private TextBox edLemaDo;
		private TextBox edLemaOd;
		private Label label6;
		private TextBox edSurfaceDo;
		private TextBox edSurfaceOd;
		private Label label7;
		private TextBox edSurfaceC;
		private TextBox edLemaC;
		private Label label8;
    private Label label9;
    private Button btnClear;
    private Button btnSave;
    private SaveFileDialog dlgSave;
    private TextBox edSurfaceD;
    private TextBox edLemaD;
    private Label label10;
    /// <summary>
    /// Hidden template row. Its controls are never used directly; InitPanel copies their layout.
    /// </summary>
    private Panel panelOmejitev;
    private Button btnOmejitevBrisi;
    private Label labOmejitevTip;
    private Label labOmejitevDo;
    private ComboBox cbOmejitevDo;
    private Label labOmejitevOd;
    private ComboBox cbOmejitevOd;
    private ComboBox cbOmejitevObstaja;
    /// <summary>
    /// Scrolling container holding the constraint row panels and, below them, the add button.
    /// </summary>
    private Panel panelOmejitve;
    private Button btnOmejitevDodaj;
    private ListView lvResults;
    private TextBox edOmejitevOpis;
    private Button btnOmejitevEdit;
    private ComboBox cbMsdA;
    private ComboBox cbMsdB;
    private ComboBox cbMsdC;
    private ComboBox cbMsdD;
    private ToolTip toolTip1;
    private ComboBox cbOmejitevMed;
    private Label labNumResults;
    private CheckBox cbForEachA;
    private CheckBox cbForEachB;
    private CheckBox cbForEachC;
    private CheckBox cbForEachD;
    private Label label1;
    private ComboBox cbUposD;
    private ComboBox cbUposC;
    private ComboBox cbUposB;
    private ComboBox cbUposA;
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Set by the constructor and cleared in LinkSearchForm_FormClosed, but only while it still
    /// refers to the closing instance.
    /// </summary>
    public static LinkSearchForm g_LinkSearchForm = null;

    /// <summary>
    /// InitForm reads MainForm.g_MainForm.currentDoc, so a document must be loaded before this form
    /// is created.
    /// </summary>
    public LinkSearchForm() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			g_LinkSearchForm = this;
			this.linkConstraints = new List<TLinkConstraint>();
			InitForm();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkSearchForm));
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
      this.cbOmejitevMed = new System.Windows.Forms.ComboBox();
      this.cbOmejitevOd = new System.Windows.Forms.ComboBox();
      this.edOmejitevOpis = new System.Windows.Forms.TextBox();
      this.btnOmejitevEdit = new System.Windows.Forms.Button();
      this.btnOmejitevBrisi = new System.Windows.Forms.Button();
      this.labOmejitevTip = new System.Windows.Forms.Label();
      this.labOmejitevDo = new System.Windows.Forms.Label();
      this.cbOmejitevDo = new System.Windows.Forms.ComboBox();
      this.labOmejitevOd = new System.Windows.Forms.Label();
      this.cbOmejitevObstaja = new System.Windows.Forms.ComboBox();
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
      this.cbForEachA = new System.Windows.Forms.CheckBox();
      this.cbForEachB = new System.Windows.Forms.CheckBox();
      this.cbForEachC = new System.Windows.Forms.CheckBox();
      this.cbForEachD = new System.Windows.Forms.CheckBox();
      this.label1 = new System.Windows.Forms.Label();
      this.cbUposD = new System.Windows.Forms.ComboBox();
      this.cbUposC = new System.Windows.Forms.ComboBox();
      this.cbUposB = new System.Windows.Forms.ComboBox();
      this.cbUposA = new System.Windows.Forms.ComboBox();
      this.panelOmejitev.SuspendLayout();
      this.panelOmejitve.SuspendLayout();
      this.SuspendLayout();
      // 
      // labMsd
      // 
      this.labMsd.AutoSize = true;
      this.labMsd.Location = new System.Drawing.Point(8, 36);
      this.labMsd.Name = "labMsd";
      this.labMsd.Size = new System.Drawing.Size(26, 13);
      this.labMsd.TabIndex = 0;
      this.labMsd.Text = "Ana";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(164, 8);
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
      this.xxx_lbResults.TabIndex = 70;
      this.xxx_lbResults.Visible = false;
      this.xxx_lbResults.DoubleClick += new System.EventHandler(this.lbResults_DoubleClick);
      // 
      // labBottom
      // 
      this.labBottom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.labBottom.Location = new System.Drawing.Point(8, 671);
      this.labBottom.Name = "labBottom";
      this.labBottom.Size = new System.Drawing.Size(348, 16);
      this.labBottom.TabIndex = 8;
      this.labBottom.Text = "Double click = show selected link or chunk in the main window.";
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(68, 8);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(14, 13);
      this.label5.TabIndex = 10;
      this.label5.Text = "A";
      // 
      // edLemaDo
      // 
      this.edLemaDo.Location = new System.Drawing.Point(168, 52);
      this.edLemaDo.Name = "edLemaDo";
      this.edLemaDo.Size = new System.Drawing.Size(96, 21);
      this.edLemaDo.TabIndex = 31;
      // 
      // edLemaOd
      // 
      this.edLemaOd.Location = new System.Drawing.Point(68, 52);
      this.edLemaOd.Name = "edLemaOd";
      this.edLemaOd.Size = new System.Drawing.Size(96, 21);
      this.edLemaOd.TabIndex = 30;
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(8, 60);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(40, 13);
      this.label6.TabIndex = 12;
      this.label6.Text = "Lemma";
      // 
      // edSurfaceDo
      // 
      this.edSurfaceDo.Location = new System.Drawing.Point(168, 76);
      this.edSurfaceDo.Name = "edSurfaceDo";
      this.edSurfaceDo.Size = new System.Drawing.Size(96, 21);
      this.edSurfaceDo.TabIndex = 41;
      // 
      // edSurfaceOd
      // 
      this.edSurfaceOd.Location = new System.Drawing.Point(68, 76);
      this.edSurfaceOd.Name = "edSurfaceOd";
      this.edSurfaceOd.Size = new System.Drawing.Size(96, 21);
      this.edSurfaceOd.TabIndex = 40;
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(8, 84);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(44, 13);
      this.label7.TabIndex = 15;
      this.label7.Text = "Surface";
      // 
      // edSurfaceC
      // 
      this.edSurfaceC.Location = new System.Drawing.Point(268, 76);
      this.edSurfaceC.Name = "edSurfaceC";
      this.edSurfaceC.Size = new System.Drawing.Size(96, 21);
      this.edSurfaceC.TabIndex = 42;
      // 
      // edLemaC
      // 
      this.edLemaC.Location = new System.Drawing.Point(268, 52);
      this.edLemaC.Name = "edLemaC";
      this.edLemaC.Size = new System.Drawing.Size(96, 21);
      this.edLemaC.TabIndex = 32;
      // 
      // label8
      // 
      this.label8.AutoSize = true;
      this.label8.Location = new System.Drawing.Point(268, 8);
      this.label8.Name = "label8";
      this.label8.Size = new System.Drawing.Size(14, 13);
      this.label8.TabIndex = 18;
      this.label8.Text = "C";
      // 
      // label9
      // 
      this.label9.Location = new System.Drawing.Point(12, 132);
      this.label9.Name = "label9";
      this.label9.Size = new System.Drawing.Size(184, 16);
      this.label9.TabIndex = 22;
      this.label9.Text = "Link and chunk constraints";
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
      this.dlgSave.Filter = "XML files (*.xml)|*.xml|CONLL files (*.conllu)|*.conllu|Tab-separated text (*.txt)" +
    "|*.txt|All files (*.*)|*.*";
      this.dlgSave.Title = "Export search results";
      // 
      // edSurfaceD
      // 
      this.edSurfaceD.Location = new System.Drawing.Point(368, 76);
      this.edSurfaceD.Name = "edSurfaceD";
      this.edSurfaceD.Size = new System.Drawing.Size(96, 21);
      this.edSurfaceD.TabIndex = 43;
      // 
      // edLemaD
      // 
      this.edLemaD.Location = new System.Drawing.Point(368, 52);
      this.edLemaD.Name = "edLemaD";
      this.edLemaD.Size = new System.Drawing.Size(96, 21);
      this.edLemaD.TabIndex = 33;
      // 
      // label10
      // 
      this.label10.AutoSize = true;
      this.label10.Location = new System.Drawing.Point(368, 8);
      this.label10.Name = "label10";
      this.label10.Size = new System.Drawing.Size(14, 13);
      this.label10.TabIndex = 27;
      this.label10.Text = "D";
      // 
      // panelOmejitev
      // 
      this.panelOmejitev.Controls.Add(this.cbOmejitevMed);
      this.panelOmejitev.Controls.Add(this.cbOmejitevOd);
      this.panelOmejitev.Controls.Add(this.edOmejitevOpis);
      this.panelOmejitev.Controls.Add(this.btnOmejitevEdit);
      this.panelOmejitev.Controls.Add(this.btnOmejitevBrisi);
      this.panelOmejitev.Controls.Add(this.labOmejitevTip);
      this.panelOmejitev.Controls.Add(this.labOmejitevDo);
      this.panelOmejitev.Controls.Add(this.cbOmejitevDo);
      this.panelOmejitev.Controls.Add(this.labOmejitevOd);
      this.panelOmejitev.Controls.Add(this.cbOmejitevObstaja);
      this.panelOmejitev.Location = new System.Drawing.Point(4, 632);
      this.panelOmejitev.Name = "panelOmejitev";
      this.panelOmejitev.Size = new System.Drawing.Size(712, 21);
      this.panelOmejitev.TabIndex = 62;
      this.panelOmejitev.Visible = false;
      // 
      // cbOmejitevMed
      // 
      this.cbOmejitevMed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbOmejitevMed.FormattingEnabled = true;
      this.cbOmejitevMed.Location = new System.Drawing.Point(180, 0);
      this.cbOmejitevMed.Name = "cbOmejitevMed";
      this.cbOmejitevMed.Size = new System.Drawing.Size(80, 21);
      this.cbOmejitevMed.TabIndex = 47;
      this.cbOmejitevMed.Visible = false;
      // 
      // cbOmejitevOd
      // 
      this.cbOmejitevOd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbOmejitevOd.FormattingEnabled = true;
      this.cbOmejitevOd.Location = new System.Drawing.Point(264, 0);
      this.cbOmejitevOd.Name = "cbOmejitevOd";
      this.cbOmejitevOd.Size = new System.Drawing.Size(44, 21);
      this.cbOmejitevOd.TabIndex = 34;
      this.cbOmejitevOd.Visible = false;
      // 
      // edOmejitevOpis
      // 
      this.edOmejitevOpis.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.edOmejitevOpis.Location = new System.Drawing.Point(456, 0);
      this.edOmejitevOpis.Name = "edOmejitevOpis";
      this.edOmejitevOpis.ReadOnly = true;
      this.edOmejitevOpis.Size = new System.Drawing.Size(220, 21);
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
      this.labOmejitevTip.Location = new System.Drawing.Point(400, 4);
      this.labOmejitevTip.Name = "labOmejitevTip";
      this.labOmejitevTip.Size = new System.Drawing.Size(42, 13);
      this.labOmejitevTip.TabIndex = 39;
      this.labOmejitevTip.Text = "of type";
      this.labOmejitevTip.Visible = false;
      // 
      // labOmejitevDo
      // 
      this.labOmejitevDo.AutoSize = true;
      this.labOmejitevDo.Location = new System.Drawing.Point(316, 4);
      this.labOmejitevDo.Name = "labOmejitevDo";
      this.labOmejitevDo.Size = new System.Drawing.Size(19, 13);
      this.labOmejitevDo.TabIndex = 37;
      this.labOmejitevDo.Text = "do";
      this.labOmejitevDo.Visible = false;
      // 
      // cbOmejitevDo
      // 
      this.cbOmejitevDo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbOmejitevDo.FormattingEnabled = true;
      this.cbOmejitevDo.Location = new System.Drawing.Point(348, 0);
      this.cbOmejitevDo.Name = "cbOmejitevDo";
      this.cbOmejitevDo.Size = new System.Drawing.Size(44, 21);
      this.cbOmejitevDo.TabIndex = 36;
      this.cbOmejitevDo.Visible = false;
      // 
      // labOmejitevOd
      // 
      this.labOmejitevOd.AutoSize = true;
      this.labOmejitevOd.Location = new System.Drawing.Point(140, 4);
      this.labOmejitevOd.Name = "labOmejitevOd";
      this.labOmejitevOd.Size = new System.Drawing.Size(31, 13);
      this.labOmejitevOd.TabIndex = 35;
      this.labOmejitevOd.Text = "a link";
      this.labOmejitevOd.Visible = false;
      // 
      // cbOmejitevObstaja
      // 
      this.cbOmejitevObstaja.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbOmejitevObstaja.FormattingEnabled = true;
      this.cbOmejitevObstaja.Location = new System.Drawing.Point(40, 0);
      this.cbOmejitevObstaja.Name = "cbOmejitevObstaja";
      this.cbOmejitevObstaja.Size = new System.Drawing.Size(92, 21);
      this.cbOmejitevObstaja.TabIndex = 32;
      this.cbOmejitevObstaja.Visible = false;
      // 
      // panelOmejitve
      // 
      this.panelOmejitve.AutoScroll = true;
      this.panelOmejitve.Controls.Add(this.btnOmejitevDodaj);
      this.panelOmejitve.Location = new System.Drawing.Point(8, 148);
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
      this.lvResults.Location = new System.Drawing.Point(8, 180);
      this.lvResults.Name = "lvResults";
      this.lvResults.Size = new System.Drawing.Size(716, 136);
      this.lvResults.TabIndex = 64;
      this.lvResults.UseCompatibleStateImageBehavior = false;
      this.lvResults.View = System.Windows.Forms.View.Details;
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
      this.cbMsdA.Location = new System.Drawing.Point(68, 28);
      this.cbMsdA.Name = "cbMsdA";
      this.cbMsdA.Size = new System.Drawing.Size(96, 21);
      this.cbMsdA.TabIndex = 20;
      // 
      // cbMsdB
      // 
      this.cbMsdB.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
      this.cbMsdB.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
      this.cbMsdB.FormattingEnabled = true;
      this.cbMsdB.Location = new System.Drawing.Point(168, 28);
      this.cbMsdB.Name = "cbMsdB";
      this.cbMsdB.Size = new System.Drawing.Size(96, 21);
      this.cbMsdB.TabIndex = 21;
      // 
      // cbMsdC
      // 
      this.cbMsdC.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
      this.cbMsdC.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
      this.cbMsdC.FormattingEnabled = true;
      this.cbMsdC.Location = new System.Drawing.Point(268, 28);
      this.cbMsdC.Name = "cbMsdC";
      this.cbMsdC.Size = new System.Drawing.Size(96, 21);
      this.cbMsdC.TabIndex = 22;
      // 
      // cbMsdD
      // 
      this.cbMsdD.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
      this.cbMsdD.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
      this.cbMsdD.FormattingEnabled = true;
      this.cbMsdD.Location = new System.Drawing.Point(368, 28);
      this.cbMsdD.Name = "cbMsdD";
      this.cbMsdD.Size = new System.Drawing.Size(96, 21);
      this.cbMsdD.TabIndex = 23;
      // 
      // labNumResults
      // 
      this.labNumResults.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.labNumResults.Location = new System.Drawing.Point(584, 44);
      this.labNumResults.Name = "labNumResults";
      this.labNumResults.Size = new System.Drawing.Size(136, 13);
      this.labNumResults.TabIndex = 69;
      this.labNumResults.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // cbForEachA
      // 
      this.cbForEachA.AutoSize = true;
      this.cbForEachA.Location = new System.Drawing.Point(88, 8);
      this.cbForEachA.Name = "cbForEachA";
      this.cbForEachA.Size = new System.Drawing.Size(66, 17);
      this.cbForEachA.TabIndex = 10;
      this.cbForEachA.Text = "for each";
      this.cbForEachA.UseVisualStyleBackColor = true;
      // 
      // cbForEachB
      // 
      this.cbForEachB.AutoSize = true;
      this.cbForEachB.Location = new System.Drawing.Point(184, 8);
      this.cbForEachB.Name = "cbForEachB";
      this.cbForEachB.Size = new System.Drawing.Size(66, 17);
      this.cbForEachB.TabIndex = 11;
      this.cbForEachB.Text = "for each";
      this.cbForEachB.UseVisualStyleBackColor = true;
      // 
      // cbForEachC
      // 
      this.cbForEachC.AutoSize = true;
      this.cbForEachC.Location = new System.Drawing.Point(284, 8);
      this.cbForEachC.Name = "cbForEachC";
      this.cbForEachC.Size = new System.Drawing.Size(66, 17);
      this.cbForEachC.TabIndex = 12;
      this.cbForEachC.Text = "for each";
      this.cbForEachC.UseVisualStyleBackColor = true;
      // 
      // cbForEachD
      // 
      this.cbForEachD.AutoSize = true;
      this.cbForEachD.Location = new System.Drawing.Point(384, 8);
      this.cbForEachD.Name = "cbForEachD";
      this.cbForEachD.Size = new System.Drawing.Size(66, 17);
      this.cbForEachD.TabIndex = 13;
      this.cbForEachD.Text = "for each";
      this.cbForEachD.UseVisualStyleBackColor = true;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(8, 108);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(34, 13);
      this.label1.TabIndex = 71;
      this.label1.Text = "UPOS";
      // 
      // cbUposD
      // 
      this.cbUposD.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
      this.cbUposD.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
      this.cbUposD.FormattingEnabled = true;
      this.cbUposD.Location = new System.Drawing.Point(368, 100);
      this.cbUposD.Name = "cbUposD";
      this.cbUposD.Size = new System.Drawing.Size(96, 21);
      this.cbUposD.TabIndex = 48;
      // 
      // cbUposC
      // 
      this.cbUposC.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
      this.cbUposC.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
      this.cbUposC.FormattingEnabled = true;
      this.cbUposC.Location = new System.Drawing.Point(268, 100);
      this.cbUposC.Name = "cbUposC";
      this.cbUposC.Size = new System.Drawing.Size(96, 21);
      this.cbUposC.TabIndex = 47;
      // 
      // cbUposB
      // 
      this.cbUposB.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
      this.cbUposB.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
      this.cbUposB.FormattingEnabled = true;
      this.cbUposB.Location = new System.Drawing.Point(168, 100);
      this.cbUposB.Name = "cbUposB";
      this.cbUposB.Size = new System.Drawing.Size(96, 21);
      this.cbUposB.TabIndex = 46;
      // 
      // cbUposA
      // 
      this.cbUposA.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
      this.cbUposA.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
      this.cbUposA.FormattingEnabled = true;
      this.cbUposA.Location = new System.Drawing.Point(68, 100);
      this.cbUposA.Name = "cbUposA";
      this.cbUposA.Size = new System.Drawing.Size(96, 21);
      this.cbUposA.TabIndex = 45;
      // 
      // LinkSearchForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(728, 693);
      this.Controls.Add(this.cbUposD);
      this.Controls.Add(this.cbUposC);
      this.Controls.Add(this.cbUposB);
      this.Controls.Add(this.cbUposA);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.cbForEachD);
      this.Controls.Add(this.cbForEachC);
      this.Controls.Add(this.cbForEachB);
      this.Controls.Add(this.cbForEachA);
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
      this.Name = "LinkSearchForm";
      this.Text = "Link and chunk search";
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.LinkSearchForm_FormClosed);
      this.Load += new System.EventHandler(this.LinkSearchForm_Load);
      this.Resize += new System.EventHandler(this.LinkSearchForm_Resize);
      this.panelOmejitev.ResumeLayout(false);
      this.panelOmejitev.PerformLayout();
      this.panelOmejitve.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

		}
		#endregion
		/// <summary>
		/// Gathers the distinct non-empty values of the current document's words, using
		/// dictionaries as sets. Sorted MSD values then fill all four MSD combo boxes, and sorted
		/// UPOS values fill all four UPOS combo boxes.
		/// </summary>
		public void InitForm() {
      Dictionary<string, bool> MSDs = new Dictionary<string, bool>();
      Dictionary<string, bool> surfaces = new Dictionary<string, bool>();
      Dictionary<string, bool> lemmas = new Dictionary<string, bool>();
      Dictionary<string, bool> upos = new Dictionary<string, bool>();
      string tag;
      foreach (TSentence2 sent in MainForm.g_MainForm.currentDoc.sents) {
        foreach (TWordInSentence2 word in sent.words) {
          tag = word.ana;
          if (tag != null && tag != "") MSDs[tag] = true;
          tag = word.surface;
          if (tag != null && tag != "") surfaces[tag] = true;
          tag = word.lemma;
          if (tag != null && tag != "") lemmas[tag] = true;
          tag = word.upos;
          if (tag != null && tag != "") upos[tag] = true;
        }
      }
			List<string> sortedMSDs = new List<string>();
			foreach (string _tag in MSDs.Keys) sortedMSDs.Add( _tag );
			sortedMSDs.Sort();
			List<string> sortedSurfaces = new List<string>();
			foreach (string _tag in surfaces.Keys) sortedSurfaces.Add( _tag );
			sortedSurfaces.Sort();
			List<string> sortedUpos = new List<string>();
			foreach (string _tag in upos.Keys) sortedUpos.Add( _tag );
			sortedUpos.Sort();
      ComboBox[] cc = new ComboBox[] { cbMsdA, cbMsdB, cbMsdC, cbMsdD };
			foreach (ComboBox c in cc) {
				c.Items.Clear();
				foreach (string _tag in sortedMSDs) c.Items.Add( _tag );
			}
      cc = new ComboBox[] { cbUposA, cbUposB, cbUposC, cbUposD };
			foreach (ComboBox c in cc) {
				c.Items.Clear();
				foreach (string _tag in sortedUpos) c.Items.Add( _tag );
			}
		}

		/// <summary>
		/// Sizes the constraint container before laying out the results list, because the list's
		/// top depends on the container's bottom.
		/// </summary>
		private void LinkSearchForm_Load( object sender, EventArgs e ) {
			ResetPanelOmejitveHeight();
			LinkSearchForm_Resize( sender, e );
			labNumResults.Text = "";
		}

		private void LinkSearchForm_FormClosed( object sender, FormClosedEventArgs e ) {
			if (g_LinkSearchForm == this) g_LinkSearchForm = null;
		}

		/// <summary>
		/// Glob match by dynamic programming: '*' matches any run of characters, '?' matches
		/// exactly one, and other characters compare case-sensitively. A null or empty pattern
		/// matches everything. L0 is the previous pattern row and L1 the current one. L1[j] tells
		/// whether the pattern so far matches the first j characters of s. Example: s "abc" and p
		/// "a*". After 'a', L1 is [F,T,F,F]. After '*', it becomes [F,T,T,T], so the result is
		/// true.
		/// </summary>
		public static bool WildcardMatch( string s, string p ) {
			if (p == null || p == "") return true;
			int m = s.Length;
			int n = p.Length;
			bool[] L0 = new bool[m + 1];
			bool[] L1 = new bool[m + 1];
			for (int j = 0; j <= m; j++) L1[j] = false;
			L1[0] = true;
			for (int i = 0; i < n; i++) {
				bool[] tmp = L0;
				L0 = L1;
				L1 = tmp;
				char pattern_c = p[i];
				// The empty prefix of s stays matched only while every pattern character so far is
				// '*'.
				L1[0] = L0[0] && pattern_c == '*';
				for (int j = 1; j <= m; j++) {
					if (pattern_c == '*')
						L1[j] = L1[j - 1] || L0[j];
					else if (pattern_c == '?')
						L1[j] = L0[j - 1];
					else
						L1[j] = L0[j - 1] && s[j - 1] == pattern_c;
				}
			}
			return L1[m];
		}

		/// <summary>
		/// Adds a column at a placeholder width. ResizeColumns sets the real width after the
		/// search.
		/// </summary>
		private void AddColumn( string header ) {
			ColumnHeader ch = new ColumnHeader();
			ch.Text = header;
			ch.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			ch.Width = 50;
			lvResults.Columns.Add( ch );
		}

		/// <summary>
		/// Runs the search in five steps: parse edited constraint descriptions, collect node
		/// settings, order the nodes, sort the constraints into stages, then search each sentence
		/// of the current document. The results replace the previous list contents.
		/// </summary>
		private void btnIsci_Click( object sender, EventArgs e ) {
			Color errorColor = Color.FromArgb( 255, 226, 226 );
			//preverim tudi omejitve
			for (int i = 0; i < linkConstraints.Count; i++) {
				TLinkConstraint omejitev = linkConstraints[i];
				string opis = omejitev.edOpis.Text;
				if (opis != omejitev.type.ToString()) {
					TLinkConstraintType t = TLinkConstraintType.FromString( opis );
					if (t == null) {
						panelOmejitve.ScrollControlIntoView( omejitev.panel );
						omejitev.panel.BackColor = errorColor;
						omejitev.edOpis.Focus();
						Utils.ExclaimBox( this, string.Format( "Invalid constraint description: \"{0}\".  The description must be of one of the following forms: *:*, x:*, x:y, x:!y, !x:*, !x:y, where x is a link/chunk level name and y is a link/chunk type.", opis ), "Invalid link/chunk description" );
						return;
					}
					omejitev.type = t;
				}
			}

			bool[] nodeUsed = new bool[] { false, false, false, false };
			string[] nodeNames = new string[] { "A", "B", "C", "D" };
			bool[,] nodeLinks = new bool[4, 4];
			ComboBox[] cbMSD = new ComboBox[] { cbMsdA, cbMsdB, cbMsdC, cbMsdD };
			ComboBox[] cbUPOS = new ComboBox[] { cbUposA, cbUposB, cbUposC, cbUposD };
			CheckBox[] cbForEach = new CheckBox[] { cbForEachA, cbForEachB, cbForEachC, cbForEachD };
			TextBox[] edLema = new TextBox[] { edLemaOd, edLemaDo, edLemaC, edLemaD };
			TextBox[] edSurface = new TextBox[] { edSurfaceOd, edSurfaceDo, edSurfaceC, edSurfaceD };
			string[] nodeWILDCARD_msd = new string[4];
			string[] nodeWILDCARD_lemma = new string[4];
			string[] nodeWILDCARD_surface = new string[4];
			string[] nodeWILDCARD_upos = new string[4];
			bool[] nodeForEach = new bool[4];
			// A node is "used" when any of its four pattern fields is non-empty. The next loop
			// also marks every node that a valid constraint touches.
			for (int i = 0; i < 4; i++) {
				nodeUsed[i] = false;
				nodeForEach[i] = cbForEach[i].Checked;
				nodeWILDCARD_msd[i] = cbMSD[i].Text; if (nodeWILDCARD_msd[i] != "") nodeUsed[i] = true;
				nodeWILDCARD_lemma[i] = edLema[i].Text; if (nodeWILDCARD_lemma[i] != "") nodeUsed[i] = true;
				nodeWILDCARD_surface[i] = edSurface[i].Text; if (nodeWILDCARD_surface[i] != "") nodeUsed[i] = true;
				nodeWILDCARD_upos[i] = cbUPOS[i].Text; if (nodeWILDCARD_upos[i] != "") nodeUsed[i] = true;
				for (int j = 0; j < 4; j++)
					nodeLinks[i, j] = false;
			}

			//preverim ali so vse omejitve pravilno izpolnjene
			List<TLinkConstraint> linkConstraints2 = new List<TLinkConstraint>();
			// Rows with a missing combo selection are tinted and left out, but the search still
			// goes on with the others. nodeLinks decides which node-pair columns the results get.
			for (int i = 0; i < linkConstraints.Count; i++) {
				TLinkConstraint omejitev = linkConstraints[i];
				omejitev.ReadControls();
				if (!omejitev.valid) {
					omejitev.panel.BackColor = errorColor;
					continue;
				}
				linkConstraints2.Add( omejitev );
				omejitev.panel.BackColor = panelOmejitev.BackColor;
				int uIndex = (int)omejitev.from;
				int vIndex = (int)omejitev.to;
				nodeUsed[uIndex] = true;
				nodeUsed[vIndex] = true;
				// Pairs touching a for-each node get no column, because for-each nodes have no
				// single word in a result.
				if (nodeForEach[uIndex] || nodeForEach[vIndex]) continue;
				nodeLinks[uIndex, vIndex] = true;
				// A "between" constraint shows both directions of the pair.
				if (omejitev.isBetweenAnd) nodeLinks[vIndex, uIndex] = true;
			}


			//doloèim indekse vozlišè
			int[] nodeIndexes = new int[] { -1, -1, -1, -1 };
			int[] nodeOrder = new int[] { -1, -1, -1, -1 };
			int nNodesUsed = 0, nExistNodes = 0;
			for (int i = 0; i < 4; i++) {
				nodeIndexes[i] = -1;
				nodeOrder[i] = -1;
				if (nodeUsed[i]) {
					nNodesUsed++;
					if (!nodeForEach[i]) nExistNodes++;
				}
			}

			//error check
			if (nExistNodes == 0) {
				System.Windows.Forms.MessageBox.Show( this, "No search conditions (for A, B, C, or D) have been defined, or all the nodes are universally quantified.", "Link search", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation );
				return;
			}

			// Existential nodes come first, then for-each nodes. Example: A marked "for each" with
			// B and C used gives nodeOrder [B, C, A, -1], with A at 2, B at 0 and C at 1.
			int nNext = 0;
			//najprej obravnavam obstojna vozlišèa
			for (int i = 0; i < 4; i++)
				if (nodeUsed[i] && !nodeForEach[i]) {
					nodeOrder[nNext] = i;
					nodeIndexes[i] = nNext;
					nNext++;
				}
			//nato še vsa ostala
			for (int i = 0; i < 4; i++)
				if (nodeUsed[i] && nodeForEach[i]) {
					nodeOrder[nNext] = i;
					nodeIndexes[i] = nNext;
					nNext++;
				}
			//stage 0: A, and everything depending only on A
			List<TLinkConstraint>[] constraintStages = new List<TLinkConstraint>[5];
			for (int i = 0; i <= nNodesUsed; i++)
				constraintStages[i] = new List<TLinkConstraint>();
			foreach (TLinkConstraint c in linkConstraints2) {
				int u = (int)c.from, v = (int)c.to;
				int uOrder = nodeIndexes[u], vOrder = nodeIndexes[v];
				int stage = (nodeForEach[u] == nodeForEach[v]) ? Math.Max( uOrder, vOrder ) : nNodesUsed;
				constraintStages[stage].Add( c );
			}
			// Columns are Sentence, then each existential node, then each linked node pair. The
			// same order is used for the exported parts.
			lvResults.BeginUpdate();
			lvResults.Items.Clear();
			lvResults.Columns.Clear();
			AddColumn( "Sentence" );
			for (int n = 0; n < 4; n++)
				if (nodeUsed[n] && !nodeForEach[n]) AddColumn( nodeNames[n] );
			for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) if (nodeLinks[i, j]) AddColumn( nodeNames[i] + " -> " + nodeNames[j] );

			foreach (TSentence2 sent in MainForm.g_MainForm.currentDoc.sents) {
				// Sentences without a links list are skipped entirely.
				if (sent.links == null) continue;
				int nWords = sent.words.Count;
				int nLinks = sent.links.Count;
				// A word is a candidate for a node only when all four patterns match it. An empty
				// pattern matches everything, so a node with no patterns has every word as a
				// candidate. The dictionary serves membership tests and the list keeps word order
				// for enumeration.
				Dictionary<int, int>[] allCandsD = new Dictionary<int, int>[4];
				List<int>[] nodeCandsL = new List<int>[4];
				for (int i = 0; i < 4; i++) {
					allCandsD[i] = new Dictionary<int, int>();
					nodeCandsL[i] = new List<int>();
					for (int j = 0; j < nWords; j++) {
						if (!WildcardMatch( sent.words[j].surface, nodeWILDCARD_surface[i] )) continue;
						if (!WildcardMatch( sent.words[j].ana, nodeWILDCARD_msd[i] )) continue;
						if (!WildcardMatch( sent.words[j].lemma, nodeWILDCARD_lemma[i] )) continue;
						if (!WildcardMatch( sent.words[j].upos, nodeWILDCARD_upos[i] )) continue;
						allCandsD[i].Add( j, j );
						nodeCandsL[i].Add( j );
					}
				}

				// Indexes links by ordered word pair under key u*nWords+v. Several links between
				// the same pair accumulate in one list. A link whose endpoint cannot be resolved
				// to an index is dropped.
				Dictionary<int, List<TLinkTag>> allLinksD = new Dictionary<int, List<TLinkTag>>();
				foreach (TLink2 l in sent.links) {
					int u = sent.GetWordIndex( l.wFrom, !l.isUnderLink );
					int v = sent.GetWordIndex( l.wTo, !l.isUnderLink );
					if (u < 0 || v < 0) continue;
					int uv = u * nWords + v;
					if (!allLinksD.ContainsKey( uv )) allLinksD.Add( uv, new List<TLinkTag>() );
					allLinksD[uv].Add( new TLinkTag( l.type, l.subType ) );
				}
				foreach (TChunk2 ch in sent.chunks) {
					int m = ch.words.Count;
					int[] ii = new int[m];
					for (int k = 0; k < m; k++) ii[k] = sent.GetWordIndex( ch.words[k], false );
					// Each chunk is stored like a set of links between every ordered pair of its
					// words, including a word with itself. This lets the same type constraints
					// match chunk membership. Each unordered pair is visited once and written in
					// both directions; a word that cannot be found is left out, as for links.
					for (int k1 = 0; k1 < m; k1++)
						for (int k2 = 0; k2 <= k1; k2++) {
							int u = ii[k1];
							int v = ii[k2];
							if (u < 0 || v < 0) continue;
							int uv = u * nWords + v;
							if (!allLinksD.ContainsKey( uv )) allLinksD.Add( uv, new List<TLinkTag>() );
							allLinksD[uv].Add( new TLinkTag( ch.type, ch.subType ) );
							if (u == v) continue;
							int vu = v * nWords + u;
							if (!allLinksD.ContainsKey( vu )) allLinksD.Add( vu, new List<TLinkTag>() );
							allLinksD[vu].Add( new TLinkTag( ch.type, ch.subType ) );
						}
				}

				foreach (TLinkConstraint c in linkConstraints2) {
					c.matches = new Dictionary<int, string>();
				}
				// Precomputes, for every ordered word pair and every valid constraint, whether the
				// constraint holds, so the search only does lookups. The endpoints must be
				// candidates of the from and to nodes; for "between", either orientation is
				// accepted. "exists" needs at least one tag matching the type, and "doesn't exist"
				// needs none.
				for (int u = 0; u < nWords; u++)
					for (int v = 0; v < nWords; v++) {
						int uv = u * nWords + v;
						int vu = v * nWords + u;
						List<TLinkTag> tags = null;
						List<TLinkTag> rtags = null;
						if (allLinksD.ContainsKey( uv )) tags = allLinksD[uv];
						// For u equal to v both keys are the same list; reading it again as
						// reverse tags would count a word's chunk tags twice.
						if (vu != uv && allLinksD.ContainsKey( vu )) rtags = allLinksD[vu];
						bool hasTags = tags != null && tags.Count > 0;
						bool hasRevTags = rtags != null && rtags.Count > 0;
						List<TLinkTag> newTags = new List<TLinkTag>();
						foreach (TLinkConstraint c in linkConstraints2) {
							bool ii1 = allCandsD[(int)c.from].ContainsKey( u ) && allCandsD[(int)c.to].ContainsKey( v );
							bool ii2 = allCandsD[(int)c.to].ContainsKey( u ) && allCandsD[(int)c.from].ContainsKey( v );
							if (c.isBetweenAnd) { if (!ii1 && !ii2) continue; }
							else { if (!ii1) continue; }
							newTags.Clear();
							if (tags != null) foreach (TLinkTag tag in tags) if (c.WildcardMatch( tag )) newTags.Add( tag );
							if (c.isBetweenAnd && rtags != null) foreach (TLinkTag tag in rtags) if (c.WildcardMatch( tag )) newTags.Add( tag );
							if (c.exists && newTags.Count <= 0) continue;
							if (!c.exists && newTags.Count > 0) continue;
							string s = "";
							// Example: one matching tag is stored as its own text, and tags p and
							// q as "{p, q}". A "doesn't exist" match stores "".
							if (newTags.Count == 1) s = newTags[0].ToString();
							else if (newTags.Count > 1) { s = "{"; for (int q = 0; q < newTags.Count; q++) s += ((q > 0 ? ", " : "") + newTags[q].ToString()); s += "}"; }
							c.matches.Add( uv, s );
						}
					}

				//zdaj pregledam vse možne kombinacije
				List<int[]> matches = new List<int[]>();
				int[] nodes = new int[] { -1, -1, -1, -1 };
				// Declared as null first so that the anonymous methods below can call themselves
				// and each other.
				TSearchRecursiveFunc_Exist SearchRecursiveFunc_Exist = null;
				TSearchRecursiveFunc_ForEach SearchRecursiveFunc_ForEach = null;

				// Tries each candidate word of the existential node at this stage, skipping words
				// already held by another node, so all nodes get distinct words. It checks the
				// constraints of this stage, then recurses to the next existential stage. After
				// the last existential stage it records the assignment directly when no for-each
				// node exists, and otherwise only if the for-each check succeeds. The finally
				// block clears the slot even when continue skips ahead.
				SearchRecursiveFunc_Exist = delegate( int stage ) {
					//izpolnim prvo vozlišèe
					int n1 = nodeOrder[stage];
					Debug.Assert( (n1 >= 0 ) );
					Debug.Assert( nodeUsed[n1] );
					Debug.Assert( !nodeForEach[n1] );
					for (int i = 0; i < nodeCandsL[n1].Count; i++) {
						int word = nodeCandsL[n1][i];
						if (Array.IndexOf( nodes, word ) >= 0) continue;	//ta beseda je že vzeta
						try {
							nodes[n1] = word;
							//preverim, ali se izpolnijo vse omejitve te stopnje
							bool ok = true;
							foreach (TLinkConstraint link in constraintStages[stage]) {
								if (!link.HasMatch( nodes, nWords )) { ok = false; break; }
							}
							if (!ok) continue;
							//gremo naprej do lista ali pa do univerzalnega vozlišèa
							if (stage + 1 < nExistNodes) SearchRecursiveFunc_Exist( stage + 1 );
							else if (!(stage + 1 < nNodesUsed) || SearchRecursiveFunc_ForEach( stage + 1 )) matches.Add((int[])nodes.Clone());
						} finally {
							nodes[n1] = -1;
						}
					}
				};

				// Returns true when every candidate of this for-each node that is free and passes
				// its own stage constraints leads to success further on. At the last node, success
				// means all constraints of the extra stage hold. The first failure returns false
				// at once. Candidates rejected by this node's own stage constraints are skipped,
				// not counted as failures, and a node with no usable candidates returns true.
				SearchRecursiveFunc_ForEach = delegate (int stage) {
					bool retVal = true;
					//izpolnim prvo vozlišèe
					int n1 = nodeOrder[stage];
					Debug.Assert( (n1 >= 0) );
					Debug.Assert( nodeUsed[n1] );
					Debug.Assert( nodeForEach[n1] );
					for (int i = 0; i < nodeCandsL[n1].Count; i++) {
						int word = nodeCandsL[n1][i];
						if (Array.IndexOf( nodes, word ) >= 0) continue;	//ta beseda je že vzeta
						try {
							nodes[n1] = word;
							//preverim, ali se izpolnijo vse omejitve te stopnje
							bool ok = true;
							for (int j = 0; j < constraintStages[stage].Count; ++j) {
								TLinkConstraint link = constraintStages[stage][j];
								if (!link.HasMatch(nodes, nWords)) { ok = false; break; }
							}
							if (!ok) { nodes[n1] = -1; continue; }
							//gremo naprej do lista ali pa do univerzalnega vozlišèa
							if (!(stage + 1 < nNodesUsed)) {
								retVal = true;
								for (int j = 0; j < constraintStages[stage+1].Count; ++j) {
									TLinkConstraint link = constraintStages[stage+1][j];
									if (!link.HasMatch(nodes, nWords)) { retVal = true; return false; }
								}
							} else {
								if (!SearchRecursiveFunc_ForEach(stage + 1) ) return false;
							}
						} finally {
							nodes[n1] = -1;
						}
					}
					return retVal;
				};

				// Stage 0 always holds an existential node, because at least one exists and
				// existential nodes are ordered first.
				SearchRecursiveFunc_Exist( 0 );

				// Builds one row per match. The list shows surfaces, and the export parts also
				// carry lemma, MSD, UPOS and word id. Pair columns show every tag stored between
				// the two words, not only those matching a constraint. widFrom and widTo come from
				// the first linked pair and are used for double-click navigation.
				foreach (int[] match in matches) {
					ListViewItem item = new ListViewItem( sent.id );
					List<string> parts = new List<string>();
					parts.Add( sent.id );
					for (int i = 0; i < 4; i++)
						if (nodeUsed[i] && !nodeForEach[i]) {
							int j = match[i];
							string t = sent.words[j].surface;
							string lemma = sent.words[j].lemma;
							string msd = sent.words[j].ana;
							string upos = sent.words[j].upos;
							item.SubItems.Add( t );
							parts.Add( string.Format( "{0}/{1}/{2}/{3}/{4}", t, lemma, msd, upos, sent.words[j].GetIdWithoutEyeOfGodSuffix() ) );
						}
					string widFrom = "", widTo = "";
					for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) {
							if (!nodeLinks[i, j]) continue;
							int iw = match[i], jw = match[j];
							int k = (iw >= 0 && jw >= 0) ? (iw * nWords + jw) : -1;
							if (widFrom == "" && (iw >= 0 && jw >= 0)) { widFrom = sent.words[iw].id; widTo = sent.words[jw].id; }
							string s = "";
							List<TLinkTag> links = null;
							if (allLinksD.ContainsKey( k )) links = allLinksD[k];
							if (links != null) {
								links.Sort();
								s = "";
								for (int q = 0; q < links.Count; q++) s += ((q > 0 ? ", " : "") + links[q].ToString());
							}
							item.SubItems.Add( s );
							parts.Add( s );
						}
					// The sentence surface is the last part; TSearchResult joins all parts with
					// tabs.
					parts.Add( sent.GetSentenceSurfaceForSearchResults() );
					item.Tag = new TSearchResult( sent.id, parts, widFrom, widTo );
					lvResults.Items.Add(item);
				}
			}
			// Already inside BeginUpdate here, so ResizeColumns is told not to call it again.
			ResizeColumns(lvResults, false);
			int nResults = lvResults.Items.Count;
			labNumResults.Text = string.Format( "{0} result{1}", nResults, (nResults == 1) ? "" : "s" );
			lvResults.EndUpdate();
		}

		private void lbResults_DoubleClick( object sender, EventArgs e ) {
		}

		/// <summary>
		/// Stored in each result item's Tag. The save methods read sentenceId and tabSepLine, and
		/// the double-click handler reads the word ids.
		/// </summary>
		class TSearchResult {
			public string sentenceId;
			public string widFrom;
			public string widTo;
			public string tabSepLine;
			public TSearchResult( string sentenceId_, List<string> parts, string widFrom_, string widTo_ ) {
				sentenceId = sentenceId_;
				tabSepLine = string.Join( "\t", parts.ToArray() );
				widFrom = widFrom_;
				widTo = widTo_;

			}
		}

		/// <summary>
		/// Clears only the node pattern fields. The for-each boxes and the constraint rows stay as
		/// they are.
		/// </summary>
		private void btnClear_Click( object sender, EventArgs e ) {
			TextBox[] tbx = new TextBox[] { edLemaOd, edLemaDo, edLemaC, edLemaD, edSurfaceOd, edSurfaceDo, edSurfaceC, edSurfaceD };
			foreach (TextBox tb in tbx) tb.Text = "";
			ComboBox[] cbx = new ComboBox[] { cbMsdA, cbMsdB, cbMsdC, cbMsdD, cbUposA, cbUposB, cbUposC, cbUposD };
			foreach (ComboBox cb in cbx) cb.Text = "";
		}

		/// <summary>
		/// Collects the distinct sentence ids of the results and writes those sentences in document
		/// order. Each one is cloned and serialized, then imported under a new searchResults root,
		/// as indented UTF-8 XML with "\n" line ends.
		/// </summary>
		private void SaveAsXml( string fn ) {
			Dictionary<string, string> sentencesToSave = new Dictionary<string, string>();
			foreach (ListViewItem item in lvResults.Items) sentencesToSave[((TSearchResult)item.Tag).sentenceId] = "";

			XmlDocument xdoc = new XmlDocument();
			XmlElement root = xdoc.CreateElement( "searchResults" );
			xdoc.AppendChild( root );
			foreach (TSentence2 sent in MainForm.g_MainForm.currentDoc.sents) {
				if (!sentencesToSave.ContainsKey( sent.id )) continue;
				TSentence2 sent2 = sent.Clone( true );
				sent2.SaveToXml();
				XmlNode node = xdoc.ImportNode( sent2.elt, true );
				root.AppendChild( node );
			}
			XmlWriterSettings xset = new XmlWriterSettings();
			xset.Encoding = Encoding.UTF8;
			xset.NewLineChars = "\n";
			xset.Indent = true;
			xset.IndentChars = "  ";
			xset.NewLineOnAttributes = false;
			XmlWriter xw = XmlWriter.Create( fn, xset );
			xdoc.Save( xw );
			xw.Close();
		}

		/// <summary>
		/// Checks every result sentence first and returns before the writer is created if any
		/// cannot be saved, so no partial file is started. Sentences are then cloned, converted and
		/// written in document order.
		/// </summary>
		private void SaveAsConll(string fn) {
			Dictionary<string, string> sentencesToSave = new Dictionary<string, string>();
      foreach (ListViewItem item in lvResults.Items) sentencesToSave[((TSearchResult)item.Tag).sentenceId] = "";

      foreach (TSentence2 sent in MainForm.g_MainForm.currentDoc.sents) {
				if (!sentencesToSave.ContainsKey( sent.id )) continue;
				bool canSave, shouldConvertToXml;
				sent.CanSaveToConll( this, out canSave, false, out shouldConvertToXml );
				if (!canSave) {
					return;
				}
			}
			TConllFileWriter writer = new TConllFileWriter( fn );
			foreach (TSentence2 sent in MainForm.g_MainForm.currentDoc.sents) {
				if (!sentencesToSave.ContainsKey( sent.id )) continue;
				TSentence2 sent2 = sent.Clone( true );
				sent2.SaveToConll();
				writer.Write( sent2.conllLines );
			}
			writer.Close();
    }

		/// <summary>
		/// The header lists the column headers, each ending in a tab, then "Sentence Surface". This
		/// lines up with each row's parts: id, node details, pair tags and sentence surface.
		/// </summary>
		private void SaveAsTxt( string fn ) {
			TextWriter tw = new StreamWriter( fn, false, Encoding.UTF8 );
			foreach (ColumnHeader ch in lvResults.Columns)
				tw.Write( ch.Text + "\t" );
			tw.WriteLine( "Sentence Surface" );
			foreach (ListViewItem item in lvResults.Items) {
				tw.WriteLine( ((TSearchResult)item.Tag).tabSepLine );
			}
			tw.Close();
		}

		/// <summary>
		/// Picks the format by extension. ".xml" is refused for CONLL documents, any extension
		/// starting with ".conll" covers ".conll" and ".conllu", and anything else is written as
		/// tab-separated text. Any exception is reported in a message box.
		/// </summary>
		private void btnSave_Click( object sender, EventArgs e ) {
			//shranim
			if (dlgSave.ShowDialog( this ) != DialogResult.OK) return;
			string fn = dlgSave.FileName;
			try {
				if (fn.ToLower().EndsWith( ".xml" )) {
					if (MainForm.g_MainForm.currentDoc.isConllDoc) {
						MessageBox.Show( this, "The current document is in the CONLL format, so saving search results to XML is not supported.", "Save search results", MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
						return;
					}
					SaveAsXml( fn );
				} else if (Path.GetExtension(fn).ToLower().StartsWith(".conll")) SaveAsConll( fn );
				else SaveAsTxt( fn );
			} catch (Exception ex) {
				MessageBox.Show( this, "Error saving search results to \"" + fn + "\":\n\n" + ex.ToString(), "Save search results", MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
			}
		}

		/// <summary>
		/// Vertical pitch of one constraint row: the template height plus 4, which is 25 for the
		/// 21-pixel template.
		/// </summary>
		int LinkConstraintPanelDX { get { return panelOmejitev.Height + 4; } }
		/// <summary>
		/// The container's left offset (8) doubles as the layout margin.
		/// </summary>
		int SpaceUnit { get { return panelOmejitve.Left; } }

		/// <summary>
		/// Grows the container to fit the rows plus the add button, capped at five rows. Example: 2
		/// rows give 2*25+21 = 71, and 7 rows give the cap 5*25+21 = 146. It then moves the results
		/// list below the container and refits it.
		/// </summary>
		private void ResetPanelOmejitveHeight() {
			int vmax = 5 * LinkConstraintPanelDX + btnOmejitevDodaj.Height;
			int v = linkConstraints.Count * LinkConstraintPanelDX + btnOmejitevDodaj.Height;
			if (v > vmax) v = vmax;
			if (panelOmejitve.Height != v) panelOmejitve.Height = v;
			lvResults.Top = panelOmejitve.Bottom + SpaceUnit;
			ResizeLbResults();
		}

		/// <summary>
		/// Places the new row where the add button was, then moves the button down one pitch.
		/// Incrementing the tab index keeps the new row ahead of the button in tab order.
		/// </summary>
		private void btnOmejitevDodaj_Click( object sender, EventArgs e ) {
			TLinkConstraint omejitev = new TLinkConstraint();
			panelOmejitve.SuspendLayout();
			omejitev.InitPanel( this );
			omejitev.panel.Location = this.btnOmejitevDodaj.Location;
			omejitev.panel.TabIndex = this.btnOmejitevDodaj.TabIndex;
			linkConstraints.Add( omejitev );
			panelOmejitve.Controls.Add( omejitev.panel );
			btnOmejitevDodaj.Top += LinkConstraintPanelDX;
			btnOmejitevDodaj.TabIndex += 1;
			ResetPanelOmejitveHeight();
			panelOmejitve.ResumeLayout();
			panelOmejitve.ScrollControlIntoView( btnOmejitevDodaj );
		}

		/// <summary>
		/// Finds the row whose delete button was clicked, shifts every later row and the add button
		/// up one pitch, then removes the row.
		/// </summary>
		private void btnOmejitevBrisi_Click( object sender, EventArgs e ) {
			int i;
			for (i = 0; i < linkConstraints.Count; i++) if (sender == linkConstraints[i].btnDelete) break;
			if (!(i < linkConstraints.Count)) return;
			panelOmejitve.SuspendLayout();
			for (int j = i + 1; j < linkConstraints.Count; j++) linkConstraints[j].panel.Top -= LinkConstraintPanelDX;
			btnOmejitevDodaj.Top -= LinkConstraintPanelDX;
			panelOmejitve.Controls.Remove( linkConstraints[i].panel );
			linkConstraints.RemoveAt( i );
			ResetPanelOmejitveHeight();
			panelOmejitve.ResumeLayout();
		}

		/// <summary>
		/// Shows the format help under the description box. The very long duration keeps it up
		/// until LostFocus hides it.
		/// </summary>
		private void edOmejitevOpis_GotFocus( object sender, EventArgs e ) {
			TextBox tb = (TextBox)sender;
			toolTip1.Show("Valid forms: *:*, x:*, x:y, x:!y, !x:*, !x:y, where x is a link/chunk level name and y is a link/chunk type.", tb, 0, tb.Height, 86000000);
		}

		private void edOmejitevOpis_LostFocus( object sender, EventArgs e ) {
			toolTip1.Hide((TextBox)sender);
		}

		private void edOmejitevOpis_KeyPress( object sender, KeyPressEventArgs e ) {
		}

		/// <summary>
		/// Enter in a description box starts the search, marked handled so the box does not process
		/// the key.
		/// </summary>
		private void edOmejitevOpis_KeyDown( object sender, KeyEventArgs e ) {
			if (e.KeyCode == Keys.Return) {
				e.Handled = true;
				this.btnIsci_Click(this.btnIsci, e);
			}
		}

		private void cbOmejitevMed_Click( object sender, EventArgs e ) {
			int i;
			for (i = 0; i < linkConstraints.Count; i++) if (sender == linkConstraints[i].cbMed) break;
			if (!(i < linkConstraints.Count)) return;
			TLinkConstraint omejitev = linkConstraints[i];
			bool v = false;
			if (!TLinkConstraint.GetCurrentItem<bool>( omejitev.cbMed, ref v )) return;
			omejitev.labTo.Text = v ? "and" : "to";
		}

		/// <summary>
		/// Typed text that parses replaces the row's type; text that does not parse is ignored
		/// here. The description is refreshed only when the dialog's Show returns true.
		/// </summary>
		private void btnOmejitevEdit_Click( object sender, EventArgs e ) {
			int i;
			for (i = 0; i < linkConstraints.Count; i++) if (sender == linkConstraints[i].btnEdit) break;
			if (!(i < linkConstraints.Count)) return;
			TLinkConstraint omejitev = linkConstraints[i];
			string s = omejitev.edOpis.Text;
			if (s != omejitev.type.ToString()) {
				TLinkConstraintType t = TLinkConstraintType.FromString( s );
				if (t!=null) omejitev.type = t;
			}
			using (LinkConstraintForm form = new LinkConstraintForm())
				if (!form.Show( this, omejitev.type, false )) return;
			omejitev.InitEdDesc();
		}

		/// <summary>
		/// Fills the width minus a margin on each side and the height down to half a margin above
		/// the bottom label. Both sizes are kept at least one margin.
		/// </summary>
		private void ResizeLbResults() {
			Size cRect = this.ClientSize;
			Point spaceUnit = new Point( SpaceUnit, SpaceUnit );
			int width = cRect.Width - spaceUnit.X * 2;
			if (width < spaceUnit.X) width = spaceUnit.X;
			int height = labBottom.Top - spaceUnit.Y / 2 - lvResults.Top;
			if (height < spaceUnit.Y) height = spaceUnit.Y;
			lvResults.Size = new Size( width, height );
		}

		private void LinkSearchForm_Resize( object sender, EventArgs e ) {
			ResizeLbResults();
			panelOmejitve.Width = lvResults.Width;
		}

		/// <summary>
		/// Shows the result's sentence in the main window and then the first linked pair. When the
		/// results have no pair columns, widFrom and widTo are "".
		/// </summary>
		private void lvResults_DoubleClick( object sender, EventArgs e ) {
			ListViewItem item = null;
			if (lvResults.SelectedItems.Count > 0) item = lvResults.SelectedItems[0];
			if (item == null) return;
			TSearchResult sr = (TSearchResult)item.Tag;
			MainForm.g_MainForm.ShowSentence( sr.sentenceId );
			MainForm.g_MainForm.ShowLink( sr.widFrom, sr.widTo, true, true );
		}

		/// <summary>
		/// Sizes each column to the widest of its header and cell texts. "MMM" is prepended to each
		/// text as padding. The Graphics object is disposed before any width is changed.
		/// </summary>
		private void ResizeColumns( ListView lv, bool doBeginUpdate ) {
			Graphics g = lv.CreateGraphics();
			int nCols = lv.Columns.Count;
			int[] cw = new int[nCols];
			for (int i = 0; i < nCols; i++)
				cw[i] = (int)g.MeasureString( "MMM" + lv.Columns[i].Text, lv.Font ).Width;
			foreach (ListViewItem item in lv.Items) {
				for (int j = 0; j < nCols; j++) {
					string stext = item.SubItems[j].Text;
					int w2 = (int)g.MeasureString( "MMM" + stext, lv.Font ).Width;
					if (w2 > cw[j]) cw[j] = w2;
				}
			}
			g.Dispose();
			if (doBeginUpdate) lv.BeginUpdate();
			for (int i = 0; i < nCols; i++)
				if (cw[i] != lv.Columns[i].Width) lv.Columns[i].Width = cw[i];
			if (doBeginUpdate) lv.EndUpdate();
		}

		/// <summary>
		/// Delegate types that let the recursive anonymous search methods in btnIsci_Click refer to
		/// themselves. The argument is a position in the search order.
		/// </summary>
		private delegate void TSearchRecursiveFunc_Exist( int iInOrder );
		private delegate bool TSearchRecursiveFunc_ForEach( int iInOrder );

	}

}
