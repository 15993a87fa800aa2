/*
 * Implements the modal settings dialog. ShowDlg copies the global TSaveSettings2 into a private
 * clone, and every edit in the dialog works on that clone until OK replaces the global object and
 * saves it. The lvTypes list view is drawn as a two-level tree: each link or chunk level is a
 * group row, followed, when expanded, by one indented row per subtype, and each row's Tag holds
 * the data object it shows. Toolbar handlers change the clone's lists and the rows in step,
 * SelectedItemToGui and GuiToSelectedItem copy values between the selected row and the edit
 * panels, and ValidateTree asserts after most steps that rows and data still match. The
 * ignoreEvents counter stops control changes made by code from being written back, and a
 * subclassed window procedure plus a 30 ms timer handle clicks on the expand icon and delayed
 * reselection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace SentenceMarkup
{
	/// <summary>
	/// Summary description for SettingsForm2.
	/// </summary>
	public class SettingsForm2 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Indices into the ilTree image list. On a group row, Image_Collapse means the row is
		/// currently expanded (its subtype rows follow it) and Image_Expand means it is collapsed;
		/// subtype rows get Image_Empty from InitItem.
		/// </summary>
		const int Image_Expand   = 0;
		const int Image_Collapse = 1;
		const int Image_Empty    = 2;
		
		/// <summary>
		/// Prepended to subtype names so they appear indented under their group row in the first
		/// column.
		/// </summary>
		const string IndentPrefix = "    ";

		/// <summary>
		/// Subclasses the lvTypes window in SettingsForm2_Load, so left clicks can be seen before
		/// the list view handles them.
		/// </summary>
		TSubclassWindow mySubclassWnd;
		/// <summary>
		/// NativeWindow that offers each message to OnMessage first and forwards it to the original
		/// window procedure only when the handler leaves Handled false.
		/// </summary>
		class TSubclassWindow: NativeWindow
		{
			//Constructor for SimpleSubclassWindow
			public TSubclassWindow()
			{
				IsSubclassed = false;
			}

			//Create an event delegate to custom
			//window procedure
			public delegate void MessageEventHandler(ref Message m, out bool Handled);
			//Create an event that is raised when
			//a specified windows message is sent
			//to our subclassed control or form
			public event MessageEventHandler OnMessage;

			//Indicates whether our control is
			//currently subclassed or not
			public bool IsSubclassed;

			//Implement the WndProc method to
			//filter messages and return messages
			//to the default window procedure
			//if they are not filtered
			protected override void WndProc(ref Message m)
			{
				//Control or form is currently
				//in a subclassed state so
				//let our event do its work
				if(IsSubclassed)
				{
					// With no handler attached, messages go straight to the base procedure.
					if(OnMessage != null)
					{
						bool Handled = false;
						OnMessage(ref m, out Handled);
						// A handled message skips base.WndProc, so the control never sees it.
						if(Handled) return;
					}
				}
				//Return any messages unhandled back
				//to the default windows procedure
				base.WndProc(ref m);
			}

			//Subclass the control or form whose
			//handle is specified
			public void AddControl(Control C)
			{
				// Attaches to the control's existing window handle; reading Handle creates the
				// handle if it doesn't exist yet.
				AssignHandle(C.Handle);
			}

			//Stop subclassing our control or form
			public override void ReleaseHandle()
			{
				// Detaches from the control's window, after which messages no longer pass through
				// this WndProc.
				base.ReleaseHandle();
			}

		}
		/// <summary>
		/// Working copy of the settings, made in ShowDlg. All edits go here and only become global
		/// when the dialog closes with OK.
		/// </summary>
		TSaveSettings2 settings;
		/// <summary>
		/// Nesting counter: while it is above zero, the control-change and selection handlers
		/// return early. Code that fills controls or rebuilds rows therefore doesn't trigger
		/// GuiToSelectedItem or SelectedItemToGui.
		/// </summary>
		int ignoreEvents = 0;
		
		/// <summary>
		/// Row that timer1_Tick scrolls to and selects on its next tick; it is set after a toggle
		/// so the selection is applied outside the click handling.
		/// </summary>
		ListViewItem timer_itemToSelect = null;	// used in timer1_Tick
		
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.TabControl tabsMain;
		private System.Windows.Forms.TabPage tabTypes;
		private System.Windows.Forms.ListView lvTypes;
		private System.Windows.Forms.ToolStrip tbTypes;
		private System.Windows.Forms.ToolStripButton tbbAddType;
		private System.Windows.Forms.ToolStripButton tbbAddSubtype;
		private System.Windows.Forms.ToolStripButton tbbDelete;
		private System.Windows.Forms.ToolStripButton tbbMoveUp;
		private System.Windows.Forms.ToolStripButton tbbMoveDown;
		private System.Windows.Forms.Panel panelType;
		private System.Windows.Forms.Panel panelChunkTypeProperties;
		private System.Windows.Forms.RadioButton rbOverlapAny;
		private System.Windows.Forms.RadioButton rbOverlapNested;
		private System.Windows.Forms.RadioButton rbOverlapNone;
		private System.Windows.Forms.Label labAllowOverlap;
		private System.Windows.Forms.CheckBox cbSaveAsSeg;
		private System.Windows.Forms.Label labTypeForm;
		private System.Windows.Forms.Panel panelTypeForm;
		private System.Windows.Forms.RadioButton rbTypeChunks;
		private System.Windows.Forms.RadioButton rbTypeLinks;
		private System.Windows.Forms.TextBox edTypePrefix;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox edTypeName;
		private System.Windows.Forms.Label labTypeName;
		private System.Windows.Forms.Panel panelSubtype;
		private System.Windows.Forms.TextBox edSubtypeShortcut;
		private System.Windows.Forms.Label labSubtypeShortcut;
		private System.Windows.Forms.TextBox edSubtypeName;
		private System.Windows.Forms.Label labSubtypeName;
		private System.Windows.Forms.ColorDialog dlgColor;
		private System.Windows.Forms.Button btnSubtypeColor;
		private System.Windows.Forms.TextBox edSubtypeColor;
		private System.Windows.Forms.Label labSubtypeColor;
		private System.Windows.Forms.CheckBox cbContiguous;
		private System.Windows.Forms.ColumnHeader colName;
		private System.Windows.Forms.ColumnHeader colShortcut;
		private System.Windows.Forms.ColumnHeader colColor;
		private System.Windows.Forms.ImageList ilTree;
		private System.Windows.Forms.TabPage tabMisc;
		private System.Windows.Forms.CheckBox cbForceMsdFromList;
		private System.Windows.Forms.Button btnFnMsdList;
		private System.Windows.Forms.TextBox edFnMsdList;
		private System.Windows.Forms.Label labFnMsdList;
		private System.Windows.Forms.OpenFileDialog dlgOpen;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Panel panelLinkTypeProperties;
		private System.Windows.Forms.CheckBox cbMayLinkToEye;
		private System.Windows.Forms.Button btnSelectFont;
		private System.Windows.Forms.TextBox edSentenceFont;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.FontDialog dlgFont;
		private System.ComponentModel.IContainer components = null;

		public SettingsForm2()
		{
			InitializeComponent();
			// The link and chunk property panels share one spot inside panelType;
			// SelectedItemToGui and rb_Click show only the one that matches the level kind.
			panelLinkTypeProperties.Location = panelChunkTypeProperties.Location;
		}

		void InitItem(ListViewItem item, string name, string shortcut, Color color) 
		{
			// Subtype rows need three cells (name, shortcut, color). When the count differs, as
			// after a group InitItem has cleared it, the list is rebuilt before indices 1 and 2
			// are used.
			if (item.SubItems.Count != 3)
			{
				item.SubItems.Clear();
				item.SubItems.Add("");
				item.SubItems.Add("");
				item.SubItems.Add("");
			}
			// Needed so the color cell can have its own back and fore colors.
			item.UseItemStyleForSubItems = false;
			item.Text = IndentPrefix + name;
			item.ImageIndex = Image_Empty;
			item.SubItems[1].Text = shortcut;
			// Example: the color (255, 128, 0) shows as the text "(255, 128, 0)" on that color,
			// with black or white text chosen by IsBright for contrast.
			item.SubItems[2].Text = string.Format("({0}, {1}, {2})", color.R, color.G, color.B);
			item.SubItems[2].ForeColor = TSentenceLayouter2.IsBright(color) ? Color.Black : Color.White;
			item.SubItems[2].BackColor = color;
		}

		/// <summary>
		/// The Tag links the row to its data object; later handlers find the subtype through it.
		/// </summary>
		void InitItem(ListViewItem item, TChunkSubType2 st)
		{
			InitItem(item, st.name, st.shortcutKey, st.color);
			item.Tag = st;
		}

		void InitItem(ListViewItem item, TLinkSubType2 st)
		{
			InitItem(item, st.name, st.shortcutKey, st.color);
			item.Tag = st;
		}
		
		/// <summary>
		/// Group rows leave ImageIndex alone, so callers set or keep the expand/collapse state
		/// themselves.
		/// </summary>
		void InitItem(ListViewItem item, TChunkType2 ct)
		{
			item.SubItems.Clear();
			item.Text = ct.typeName;
			item.Tag = ct;
		}

		void InitItem(ListViewItem item, TLinkType2 ct)
		{
			item.SubItems.Clear();
			item.Text = ct.typeName;
			item.Tag = ct;
		}
		
		/// <summary>
		/// Rebuilds every row from settings: all link levels first, then all chunk levels, each
		/// expanded with its subtype rows after it. BeginUpdate and EndUpdate suppress repainting
		/// while the rows are added.
		/// </summary>
		void InitTree()
		{
			lvTypes.BeginUpdate();
			lvTypes.Items.Clear();
			
			ListViewItem item1, item2;

			foreach (TLinkType2 ct in settings.lts)
			{
				item1 = lvTypes.Items.Add("");
				InitItem(item1, ct);
				item1.ImageIndex = Image_Collapse;
				foreach (TLinkSubType2 st in ct.subTypes)
				{
					item2 = lvTypes.Items.Add("");
					InitItem(item2, st);
				}
			}

			foreach (TChunkType2 ct in settings.cts)
			{
				item1 = lvTypes.Items.Add("");
				InitItem(item1, ct);
				item1.ImageIndex = Image_Collapse;
				foreach (TChunkSubType2 st in ct.subTypes)
				{
					item2 = lvTypes.Items.Add("");
					InitItem(item2, st);
				}
			}
			lvTypes.EndUpdate();
			ValidateTree();
		}

		void InitEdSentenceFont()
		{
			// Example: Tahoma at 10 pt, bold and not italic, reads "Tahoma, 10 pt, bold".
			edSentenceFont.Text = 
				string.Format("{0}, {1} pt{2}{3}", settings.wordFontName, 
				settings.wordFontSizePt,
				settings.wordFontBold ? ", bold" : "",
				settings.wordFontItalic ? ", italic" : "");
		}

		/// <summary>
		/// Returns true only when the dialog closed with OK, in which case the clone has replaced
		/// TSaveSettings2.settings and been saved.
		/// </summary>
		public bool ShowDlg(IWin32Window owner)
		{
			// Filling the tree and the Misc controls would fire change handlers, so they stay
			// muted until the clone is fully shown.
			ignoreEvents = 1;
			settings = TSaveSettings2.settings.Clone();
			InitTree();
			// Positions the right-hand panels for the current size before the dialog appears.
			tabTypes_Resize(null, null);

			cbForceMsdFromList.Checked = settings.forceMsdFromList;
			edFnMsdList.Text = settings.fnMsdList;
			
			ignoreEvents = 0;

			InitEdSentenceFont();
			
			DialogResult dr = ShowDialog(owner);
			if (dr == DialogResult.OK)
			{
				TSaveSettings2 s = TSaveSettings2.settings;

				// for cleanup
				foreach (TLinkType2 lt in s.lts)
					lt.subTypes.Clear();
				foreach (TChunkType2 ct in s.cts)
					ct.subTypes.Clear();
				s.msdList.Clear();
				s.msdHash.Clear();
				s.lts = null;
				s.cts = null;
				s = null;

				// The clone becomes the global settings and is written out by SaveSettings.
				TSaveSettings2.settings = settings;
				TSaveSettings2.SaveSettings();
			}
			return dr == DialogResult.OK;
		}

		/***************************************************************/
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// An empty file name is stored as is. A non-empty name must point to an existing file;
			// otherwise the dialog stays open on the Misc tab with the field focused.
			string s = edFnMsdList.Text;
			if (s == null) 
				s = "";
			
			if (s != "" && !System.IO.File.Exists(s))
			{
				Utils.ExclaimBox(this, string.Format("Cannot find the file \"{0}\".", s), "Error");
				tabsMain.SelectedTab = tabMisc;
				edFnMsdList.Focus();
			}
			else
			{
				settings.fnMsdList = s;
				// Reloads the clone's list from the chosen file before the dialog closes.
				settings.InitMsdList();

				// Setting DialogResult to OK lets SettingsForm2_FormClosing skip its discard
				// prompt.
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		/// <summary>
		/// Adds a new empty level after the group of the selected row. It is a chunk level when the
		/// selection is a chunk level or chunk subtype, and a link level otherwise, including when
		/// nothing is selected.
		/// </summary>
		private void tbbAddType_Click(object sender, System.EventArgs e)
		{
			ValidateTree();
			
			ListViewItem item = null;
			if (lvTypes.SelectedItems.Count > 0) 
				item = lvTypes.SelectedItems[0];

			bool isAdd2chunk = item != null && item.Tag != null && 
				(item.Tag is TChunkType2 || item.Tag is TChunkSubType2);
			
			// Walks up from the selection to its group row, which is the item itself or the
			// nearest group row above it.
			int indx = item == null ? 0 : item.Index;

			TChunkType2 ct = null;
			TLinkType2 lt = null;
			
			if (item != null)
			{
				ListViewItem item2 = null;
				
				// get the list-group item in the current group (chunk/link)
				while (indx >= 0)
				{
					item2 = lvTypes.Items[indx];
					if (item2.Tag is TChunkType2 || item2.Tag is TLinkType2)
						break;
					item2 = null;
					indx--;
				}
				Trace.Assert(item2 != null);
				if (item2.Tag is TChunkType2)
					ct = (TChunkType2) item2.Tag;
				else if (item2.Tag is TLinkType2)
					lt = (TLinkType2) item2.Tag;
				else // can't happen
					Trace.Assert(false);
			}

			ListViewItem item1 = new ListViewItem();
			// A new level has no subtypes and is marked expanded, which ValidateTree accepts
			// because zero subtype rows follow it.
			item1.ImageIndex = Image_Collapse;

			if (isAdd2chunk)
			{
				TChunkType2 ct2 = new TChunkType2("<new level>", true, "<prefix>", TChunkOverlap.Any, false);
				// The new chunk level goes right after the owning level in cts.
				settings.cts.Insert(ct == null ? 0 : (1 + settings.cts.IndexOf(ct)), ct2);
				InitItem(item1, ct2);
			}
			else
			{
				TLinkType2 lt2 = new TLinkType2("<new level>", "<prefix>", true);
				// lt is null when nothing is selected, so in that case the new link level goes to
				// the front of lts.
				settings.lts.Insert(lt == null ? 0 : (1 + settings.lts.IndexOf(lt)), lt2);
				InitItem(item1, lt2);
			}
			
			if (item == null)
				lvTypes.Items.Insert(0, item1);
			else
			{
				// Example: with rows [L1, sA, sB, C1] and sA selected, the scan starts at 2, skips
				// sB and stops at C1, so the new level is inserted at row 3, after all of L1's
				// subtypes.
				int indx2 = item.Index + 1;
				// skip over all subtypes.
				while (indx2 < lvTypes.Items.Count)
				{
					ListViewItem item2 = lvTypes.Items[indx2];
					if (item2.Tag == null || (!(item2.Tag is TLinkSubType2) && !(item2.Tag is TChunkSubType2)))
						break;
					indx2++;
				}
				lvTypes.Items.Insert(indx2, item1); // insert above first chunk-subtype
			}
			lvTypes.EnsureVisible(item1.Index);
			lvTypes.SelectedItems.Clear();
			// Selecting the row fires ItemSelectionChanged, which shows the new level in
			// panelType.
			item1.Selected = true;
			ValidateTree();
		}

		private void tabTypes_Resize(object sender, System.EventArgs e)
		{
			// Keeps panelType at the right edge, with the same margin that tabsMain has from the
			// form's left. Example: page width 868, panel width 356 and margin 4 give Left 508.
			// panelSubtype is placed at the same spot.
			int edge = tabsMain.Left;
			
			panelType.Left = tabTypes.Width - panelType.Width - edge;
			panelSubtype.Location = panelType.Location;
		}
		private void lvTypes_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
		}

		/// <summary>
		/// Expands or collapses a group row by inserting or removing its subtype rows; subtype rows
		/// are ignored.
		/// </summary>
		void ToggleItem(ListViewItem lvi)
		{
			ValidateTree();
			if (!(lvi.Tag is TChunkType2 || lvi.Tag is TLinkType2)) return;
			ignoreEvents++;

			lvTypes.BeginUpdate();
			
			if (lvi.ImageIndex == Image_Expand)
			{
				// Expand it
				lvi.ImageIndex = Image_Collapse;
				
				int indx = lvi.Index;
				if (lvi.Tag is TChunkType2)
				{
					TChunkType2 ct = (TChunkType2) lvi.Tag;
					foreach (TChunkSubType2 st in ct.subTypes)
					{
						// ++indx places each subtype right after the previous one, keeping the
						// list order.
						ListViewItem item = lvTypes.Items.Insert(++indx, "");
						InitItem(item, st);
					}
				}
				else if (lvi.Tag is TLinkType2)
				{
					TLinkType2 lt = (TLinkType2) lvi.Tag;
					foreach (TLinkSubType2 st in lt.subTypes)
					{
						ListViewItem item = lvTypes.Items.Insert(++indx, "");
						InitItem(item, st);
					}
				}
				// Scrolls to the last inserted subtype and then back to the group row, so as much
				// of the group as fits is visible.
				lvTypes.EnsureVisible(indx);
				lvTypes.EnsureVisible(lvi.Index);
			}
			else if (lvi.ImageIndex == Image_Collapse)
			{
				// Collapse it
				lvi.ImageIndex = Image_Expand;
				int indx = lvi.Index + 1;
				// Removes rows after the group until the next non-subtype row. Each removal shifts
				// the next row into indx, so indx itself doesn't advance.
				while (indx < lvTypes.Items.Count)
				{
					ListViewItem item = lvTypes.Items[indx];
					if (!(item.Tag is TChunkSubType2 || item.Tag is TLinkSubType2))
						break;

					lvTypes.Items.RemoveAt(indx);
				}
			}
			// The timer reselects the toggled group once the current mouse handling is over.
			timer_itemToSelect = lvi;
			lvTypes.EndUpdate();
			ignoreEvents--;
			
			ValidateTree();
		}
		private void lvTypes_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Double-clicking a group row toggles it; double-clicks on subtype rows or on empty
			// space do nothing.
			ListViewItem i = lvTypes.GetItemAt(e.X, e.Y);
			if (i == null)
				return;
			if (!(i.Tag is TChunkType2 || i.Tag is TLinkType2))
				return;

			ToggleItem(i);
			timer_itemToSelect = i;

		}
		private void lvTypes_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		/// <summary>
		/// The chosen color is kept in the read-only box's Tag, and GuiToSelectedItem and
		/// btnSubtypeColor_Click read it back from there, so the Tag must be set before either of
		/// them runs.
		/// </summary>
		void InitEdSubtypeColor(Color c)
		{
			ignoreEvents++;
			edSubtypeColor.Text = string.Format("({0}, {1}, {2})", c.R, c.G, c.B);
			edSubtypeColor.BackColor = c;
			edSubtypeColor.ForeColor = TSentenceLayouter2.IsBright(c) ? Color.Black : Color.White;
			edSubtypeColor.Tag = c;
			ignoreEvents--;
		}

		/// <summary>
		/// Fills the edit panels from the selected row: panelType for a level, panelSubtype for a
		/// subtype, and neither when nothing is selected. The counter is raised inside try/finally
		/// so the early return also restores it, and the field changes made here don't write back.
		/// </summary>
		void SelectedItemToGui()
		{
			try {
			ignoreEvents++;

			ValidateTree();
			ListViewItem li = null;
			if (lvTypes.SelectedItems.Count > 0)
				li = lvTypes.SelectedItems[0];

			if (li == null || li.Tag == null) 
			{
				panelType.Visible = false;
				panelSubtype.Visible = false;
				return;
			}
			if (li.Tag is TChunkType2 || li.Tag is TLinkType2)
			{
				panelType.Visible = true;
				panelSubtype.Visible = false;

				TChunkType2 ct = li.Tag is TChunkType2 ? (TChunkType2) li.Tag : null;
				TLinkType2  lt = li.Tag is TLinkType2  ? (TLinkType2)  li.Tag : null;

				edTypeName.Text = ct == null ? lt.typeName : ct.typeName;
				edTypePrefix.Text = ct == null ? lt.anaPrefix : ct.anaPrefix;
				if (ct == null)
					rbTypeLinks.Checked = true;
				else
					rbTypeChunks.Checked = true;

				// Only one of the two property panels is shown, chosen by level kind.
				if (ct == null)
					panelChunkTypeProperties.Visible = false;
				else
				{
					panelChunkTypeProperties.Visible = true;
					
					cbSaveAsSeg.Checked  = ct.savedAsSeg;
					cbContiguous.Checked = ct.contiguous;
					if (ct.overlap == TChunkOverlap.Any)
						rbOverlapAny.Checked = true;
					else if (ct.overlap == TChunkOverlap.Nested)
						rbOverlapNested.Checked = true;
					else if (ct.overlap == TChunkOverlap.None)
						rbOverlapNone.Checked = true;
				}

				if (lt == null)
					panelLinkTypeProperties.Visible = false;
				else
				{
					panelLinkTypeProperties.Visible = true;
					cbMayLinkToEye.Checked  = lt.mayLinkToEyeOfGod;
				}
			}
			else if (li.Tag is TChunkSubType2 || li.Tag is TLinkSubType2)
			{
				panelType.Visible = false;
				panelSubtype.Visible = true;

				TChunkSubType2 ct = li.Tag is TChunkSubType2 ? (TChunkSubType2) li.Tag : null;
				TLinkSubType2  lt = li.Tag is TLinkSubType2  ? (TLinkSubType2)  li.Tag : null;

				edSubtypeName.Text     = ct == null ? lt.name : ct.name;
				edSubtypeShortcut.Text = ct == null ? lt.shortcutKey : ct.shortcutKey;
				InitEdSubtypeColor(ct == null ? lt.color : ct.color);
			}
			ValidateTree();
			} finally { ignoreEvents --; }
		}
		
		/***************************************************************/
		private void lvTypes_ItemSelectionChanged(object sender, System.Windows.Forms.ListViewItemSelectionChangedEventArgs e)
		{
			// Skipped during programmatic row changes, which set the selection themselves.
			if (ignoreEvents > 0)
				return;
			SelectedItemToGui();
		}

		/// <summary>
		/// Writes the edit panels back into the selected row's data object and redraws that row. If
		/// a level's Chunks/Links radio no longer matches its kind, the object is first replaced by
		/// a new one of the other kind.
		/// </summary>
		void GuiToSelectedItem()
		{
			ValidateTree();
			ListViewItem li = null;
			if (lvTypes.SelectedItems.Count > 0)
				li = lvTypes.SelectedItems[0];

			if (li == null || li.Tag == null) return;
			if (li.Tag is TChunkType2 || li.Tag is TLinkType2)
			{
				// A hidden panelType means the panels show something else, so their values must
				// not be written into this level.
				if (!panelType.Visible) return;
				
				TChunkType2 ct = li.Tag is TChunkType2 ? (TChunkType2) li.Tag : null;
				TLinkType2  lt = li.Tag is TLinkType2  ? (TLinkType2)  li.Tag : null;
				
				bool isChunk = ct != null;
				bool wantChunk = rbTypeChunks.Checked;
				// Image_Collapse on a group row means its subtypes are shown below it.
				bool isExpanded = li.ImageIndex == Image_Collapse;

				if (isChunk != wantChunk)
				{
					// change the item type
					if (wantChunk)
					{
						// change to chunk
						TChunkType2 ct2 = new TChunkType2();
						// The new chunk level goes after the nearest chunk row above this one in
						// cts, or first when there is none; the row itself stays where it is.
						settings.lts.Remove(lt);
						int indx = li.Index - 1;
						while (indx >= 0 && !(lvTypes.Items[indx].Tag is TChunkType2))
							indx --;

						if (indx < 0)
							settings.cts.Insert(0, ct2);
						else
							settings.cts.Insert(settings.cts.IndexOf((TChunkType2) lvTypes.Items[indx].Tag) + 1, ct2);

						// transfer the subtypes
						foreach (TLinkSubType2 st in lt.subTypes)
						{
							// Each subtype is copied into a new object of the other kind with the
							// same name, shortcut and color. If the level is expanded, the visible
							// subtype rows are retagged one per index so that ValidateTree's
							// identity checks hold.
							ct2.subTypes.Add(new TChunkSubType2(st.name, st.shortcutKey, st.color));
						}
						
						// update gui
						if (isExpanded)
							for (int i = 0; i < lt.subTypes.Count; i++)
								InitItem(lvTypes.Items[li.Index + 1 + i], ct2.subTypes[i]);

						// ct now points at the new level, so the shared code below stores the
						// panel values into it and retags the row.
						ct = ct2;
						lt = null;
					}
					else
					{
						// change to link
						TLinkType2 lt2 = new TLinkType2();
						settings.cts.Remove(ct);
						// Same search as above, for the nearest link row.
						int indx = li.Index - 1;
						while (indx >= 0 && !(lvTypes.Items[indx].Tag is TLinkType2))
							indx --;

						if (indx < 0)
							settings.lts.Insert(0, lt2);
						else
							settings.lts.Insert(settings.lts.IndexOf((TLinkType2) lvTypes.Items[indx].Tag) + 1, lt2);
						
						// transfer the subtypes
						foreach (TChunkSubType2 st in ct.subTypes)
							lt2.subTypes.Add(new TLinkSubType2(st.name, st.shortcutKey, st.color));

						// update gui
						if (isExpanded) 
							for (int i = 0; i < ct.subTypes.Count; i++)
								InitItem(lvTypes.Items[li.Index + 1 + i], lt2.subTypes[i]);

						lt = lt2;
						ct = null;
					}
					
				}

				// store the back into teh source data
				if (ct != null)
				{
					ct.typeName = edTypeName.Text;
					ct.anaPrefix = edTypePrefix.Text;
					ct.contiguous = cbContiguous.Checked;
					// Maps the radio state to overlap: Any if its button is checked, else Nested,
					// else None.
					ct.overlap = rbOverlapAny.Checked ? TChunkOverlap.Any :
						rbOverlapNested.Checked ? TChunkOverlap.Nested : TChunkOverlap.None;
					ct.savedAsSeg = cbSaveAsSeg.Checked;
					InitItem(li, ct);
				}
				else
				{
					lt.typeName = edTypeName.Text;
					lt.anaPrefix = edTypePrefix.Text;
					lt.mayLinkToEyeOfGod = cbMayLinkToEye.Checked;
					InitItem(li, lt);
				}
			}
			else if (li.Tag is TChunkSubType2)
			{
				TChunkSubType2 ct = (TChunkSubType2) li.Tag;
				ct.name = edSubtypeName.Text;
				ct.shortcutKey = edSubtypeShortcut.Text;
				// The color comes from the box's Tag, set by InitEdSubtypeColor.
				ct.color = (Color) edSubtypeColor.Tag;
				InitItem(li, ct);
			}
			else if (li.Tag is TLinkSubType2)
			{
				TLinkSubType2 lt = (TLinkSubType2) li.Tag;
				lt.name = edSubtypeName.Text;
				lt.shortcutKey = edSubtypeShortcut.Text;
				lt.color = (Color) edSubtypeColor.Tag;
				InitItem(li, lt);
			}
			ValidateTree();
		}
		private void edTypeName_TextChanged(object sender, System.EventArgs e)
		{
		}
		private void btnSubtypeColor_Click(object sender, System.EventArgs e)
		{
			// Starts the color dialog on the current color; cancelling leaves everything
			// unchanged.
			dlgColor.Color = (Color) edSubtypeColor.Tag;
			if (dlgColor.ShowDialog(this) != DialogResult.OK) return;
			InitEdSubtypeColor(dlgColor.Color);
			// InitEdSubtypeColor raises ignoreEvents, so the new color reaches the data only
			// through this explicit call.
			GuiToSelectedItem();
		}
		private void ed_TextChanged(object sender, System.EventArgs e)
		{
			// Shared by all the text boxes in both panels, so every edit is written to the data at
			// once.
			if (ignoreEvents > 0) return;
			GuiToSelectedItem();
		}
		private void cb_CheckedChanged(object sender, System.EventArgs e)
		{
			if (ignoreEvents > 0) return;
			GuiToSelectedItem();
		}
		private void rb_Click(object sender, System.EventArgs e)
		{
			if (ignoreEvents > 0) return;
			GuiToSelectedItem();
			// GuiToSelectedItem has already converted the level; this swaps the visible property
			// panel to match.
			if (sender == rbTypeChunks || sender == rbTypeLinks) 					 // toggled chunk/link
			{
				panelChunkTypeProperties.Visible = rbTypeChunks.Checked;
				panelLinkTypeProperties.Visible  = rbTypeLinks.Checked;
			}
		}
		private void cbForceMsdFromList_CheckedChanged(object sender, System.EventArgs e)
		{
			if (ignoreEvents > 0) return;
			// Stored straight into the clone; this setting isn't tied to the selected row.
			settings.forceMsdFromList = cbForceMsdFromList.Checked;
		}

		private void btnFnMsdList_Click(object sender, System.EventArgs e)
		{
			string s = edFnMsdList.Text;
			if (s == null) s = "";
			
			dlgOpen.FileName = s;
			try {
				// GetDirectoryName can throw for a malformed path. The exception is ignored and
				// InitialDirectory is left as it was.
				dlgOpen.InitialDirectory = System.IO.Path.GetDirectoryName(s);
			} catch (Exception) {}
			
			if (dlgOpen.ShowDialog(this) != DialogResult.OK) return;

			// Only the text box changes here; the name is checked and stored when OK is pressed.
			edFnMsdList.Text = dlgOpen.FileName;
		}

		/// Perform internal check that the tree view is OK
		void ValidateTree()
		{
			// as a precondition
			int nChunks = 0, nLinks = 0;
			
			// Each outer pass handles one group row, and its inner loop consumes the subtype rows
			// that follow, leaving i on the next group row. Example: rows [L1, a, b, C1] with L1
			// expanded give subTypeIndx 2 for L1, which must equal lt.subTypes.Count, and the walk
			// resumes at C1.
			for (int i = 0; i < lvTypes.Items.Count; )
			{
				ListViewItem li = lvTypes.Items[i];
				Trace.Assert(li != null);
				Trace.Assert(li.Tag != null);
				if (li.Tag is TChunkType2)
				{
					TChunkType2 ct = (TChunkType2) li.Tag;
					int subTypeIndx = 0;
					for (i++; i < lvTypes.Items.Count; i++)
					{
						ListViewItem li2 = lvTypes.Items[i];
						Trace.Assert(li2 != null);
						Trace.Assert(li2.Tag != null);
						// A link subtype row under a chunk level means the rows are out of order.
						Trace.Assert(!(li2.Tag is TLinkSubType2));
						if (!(li2.Tag is TChunkSubType2))
							break;
						TChunkSubType2 cst = (TChunkSubType2) li2.Tag;
						// The rows must hold the level's subtypes in list order, matched by
						// reference.
						Trace.Assert(cst == ct.subTypes[subTypeIndx]);
						subTypeIndx ++;
					}

					// A collapsed level must have no subtype rows after it, and an expanded one
					// must show all of its subtypes.
					if (li.ImageIndex == Image_Expand)
						Trace.Assert(subTypeIndx == 0);
					else if (li.ImageIndex == Image_Collapse)
						Trace.Assert(subTypeIndx == ct.subTypes.Count);
					else
						Trace.Assert(false);

					nChunks ++;
				}
				else if (li.Tag is TLinkType2)
				{
					TLinkType2 lt = (TLinkType2) li.Tag;
					int subTypeIndx = 0;
					for (i++; i < lvTypes.Items.Count; i++)
					{
						ListViewItem li2 = lvTypes.Items[i];
						Trace.Assert(li2 != null);
						Trace.Assert(li2.Tag != null);
						Trace.Assert(!(li2.Tag is TChunkSubType2));
						if (!(li2.Tag is TLinkSubType2))
							break;
						TLinkSubType2 lst = (TLinkSubType2) li2.Tag;
						Trace.Assert(lst == lt.subTypes[subTypeIndx]);
						subTypeIndx ++;
					}

					if (li.ImageIndex == Image_Expand)
						Trace.Assert(subTypeIndx == 0);
					else if (li.ImageIndex == Image_Collapse)
						Trace.Assert(subTypeIndx == lt.subTypes.Count);
					else
						Trace.Assert(false);

					nLinks ++;
				}
				else
					Trace.Assert(false);
			}

			// The number of group rows of each kind must match the number of levels in that list.
			Trace.Assert(nChunks == settings.cts.Count);
			Trace.Assert(nLinks == settings.lts.Count);
		}

		/// <summary>
		/// Adds a new subtype to the selected level, or to the level of the selected subtype. It is
		/// inserted just before the selected subtype, or at the end when the level row itself is
		/// selected, and takes the selected subtype's color, or black.
		/// </summary>
		private void tbbAddSubtype_Click(object sender, System.EventArgs e)
		{
			ValidateTree();
			ListViewItem sel = null;
			if (lvTypes.SelectedItems.Count > 0)
				sel = lvTypes.SelectedItems[0];

			if (sel == null || sel.Tag == null) 
				return;
			
			int indx = sel.Index;
			
			int indx2 = sel.Index;

			// go to parent
			ListViewItem par = null;
			while (indx2 >= 0)
			{
				ListViewItem li = lvTypes.Items[indx2];
				if (li.Tag is TChunkType2 || li.Tag is TLinkType2)
				{
					par = li; 
					break;
				}
				indx2--;
			}
			if (par == null) 
				return; // odd

			// find type -1 from selection
			Color color = Color.Black;
			if (sel.Tag is TChunkSubType2)
				color = ((TChunkSubType2) sel.Tag).color;
			else if (sel.Tag is TLinkSubType2)
				color =  ((TLinkSubType2) sel.Tag).color;

			// expand parent if need be
			if (par.ImageIndex == Image_Expand)
			{
				// A collapsed level shows no subtype rows, so the selection can only be the level
				// itself; the level is expanded first so the new row has a place.
				Trace.Assert(sel == par);
				ToggleItem(par);
			}

			ListViewItem li2 = null;
			if (par.Tag is TChunkType2)
			{
				TChunkType2 ct = (TChunkType2) par.Tag;
				TChunkSubType2 st2 = new TChunkSubType2("<new type>", "", color);

				int subIndx = ct.subTypes.Count;
				if (sel.Tag is TChunkSubType2)
					subIndx = ct.subTypes.IndexOf((TChunkSubType2) sel.Tag);
				
				ct.subTypes.Insert(subIndx, st2);
				li2 = new ListViewItem();
				// Example: a level at row 4 with subtypes [a, b, c] and b selected gives subIndx
				// 1, so the new subtype goes between a and b and its row is 4 + 1 + 1 = 6.
				lvTypes.Items.Insert(par.Index + 1 + subIndx, li2);
				InitItem(li2, st2);
			}
			else if (par.Tag is TLinkType2)
			{
				TLinkType2 ct = (TLinkType2) par.Tag;
				TLinkSubType2 st2 = new TLinkSubType2("<new type>", "", color);

				int subIndx = ct.subTypes.Count;
				if (sel.Tag is TLinkSubType2)
					subIndx = ct.subTypes.IndexOf((TLinkSubType2) sel.Tag);
				
				ct.subTypes.Insert(subIndx, st2);
				li2 = new ListViewItem();
				lvTypes.Items.Insert(par.Index + 1 + subIndx, li2);
				InitItem(li2, st2);
			}
			else
			{
				Trace.Assert(false);
				return;
			}
			
			lvTypes.SelectedItems.Clear();
			li2.Selected = true;
			lvTypes.EnsureVisible(li2.Index);
			ValidateTree();

		}

		/// <summary>
		/// Runs every 30 ms. An exception before the field is cleared leaves it set, so the
		/// selection is tried again on the next tick.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// ListViews want to be different when they are mouse/key selected
			// so we need to assign selection changed events in a timer handler
			if (timer_itemToSelect != null)
			{
				try {
					lvTypes.EnsureVisible(timer_itemToSelect.Index);
					lvTypes.SelectedItems.Clear();
					timer_itemToSelect.Selected = true;
					timer_itemToSelect = null;
				}	catch (Exception) {}
			}
		}

		private void SettingsForm2_Load(object sender, System.EventArgs e)
		{
			// Subclassing needs the handle of lvTypes. IsSubclassed is set last, after the handler
			// is attached, so WndProc only starts forwarding messages from then on.
			mySubclassWnd = new TSubclassWindow();
			mySubclassWnd.AddControl(lvTypes);
			mySubclassWnd.OnMessage += mySubclassWnd_OnMessage;
			mySubclassWnd.IsSubclassed = true;
		}

		private void mySubclassWnd_OnMessage(ref System.Windows.Forms.Message m, out bool Handled)
		{
			Handled = false;
			if (m.Msg == 0x0201/*WM_LBUTTONDOWN*/)
			{
				// LParam carries the client coordinates: x in the low 16 bits and y in the next
				// 16.
				int x = (int) (m.LParam.ToInt64() & 0xffff);
				int y = (int) ((m.LParam.ToInt64() >> 16) & 0xffff);
				ListViewItem li = lvTypes.GetItemAt(x, y);
				if (li == null) 
					return;
				if (!(li.Tag is TChunkType2 || li.Tag is TLinkType2))
					return;
				// Treats a square at the row's left edge, as wide as the row is high, as the
				// expand/collapse icon. Example: with 16-pixel rows, a click at x = 10 toggles the
				// level and is swallowed, so the list view doesn't select it; a click at x = 20
				// goes through normally.
				if (x < li.Bounds.Height)
				{
					ToggleItem(li);
					Handled = true;
				}
			}
		}

		/// <summary>
		/// Deletes the selected subtype, or, after confirmation, the selected level with all its
		/// subtypes, from both the clone and the list. It then selects the row now at the same
		/// index, or the last row.
		/// </summary>
		private void tbbDelete_Click(object sender, System.EventArgs e)
		{
			ValidateTree();
			ListViewItem sel = null;
			if (lvTypes.SelectedItems.Count > 0)
				sel = lvTypes.SelectedItems[0];

			if (sel == null || sel.Tag == null) 
				return;
			
			int indx = sel.Index;
			
			if (sel.Tag is TChunkSubType2 || sel.Tag is TLinkSubType2)
			{
				// delete the sub type
				int indx2 = indx;
				
				// find parent
				TChunkType2 par1 = null;
				TLinkType2  par2 = null;
				// Finds the owning level by walking up from the selected row.
				while (indx2 >= 0)
				{
					ListViewItem li = lvTypes.Items[indx2];
					if (li.Tag is TChunkType2)
					{
						par1 = (TChunkType2) li.Tag;
						break;
					}
					if (li.Tag is TLinkType2)
					{
						par2 = (TLinkType2) li.Tag;
						break;
					}
					indx2--;
				}

				ignoreEvents ++;
				
				if (sel.Tag is TChunkSubType2)
				{
					TChunkSubType2 st = (TChunkSubType2) sel.Tag;
					Trace.Assert(par1 != null);
					int i = par1.subTypes.IndexOf(st);
					// The subtype's row must sit right after its level, at its position in the
					// list.
					Trace.Assert(indx2 + i + 1 == indx);
					par1.subTypes.RemoveAt(i);
				}
				else if (sel.Tag is TLinkSubType2)
				{
					TLinkSubType2 st = (TLinkSubType2) sel.Tag;
					Trace.Assert(par2 != null);
					int i = par2.subTypes.IndexOf(st);
					Trace.Assert(indx2 + i + 1 == indx);
					par2.subTypes.RemoveAt(i);
				}
				// The selection is cleared inside the ignoreEvents block, so removing the selected
				// row doesn't refresh the panels midway.
				lvTypes.SelectedItems.Clear();
				lvTypes.Items.RemoveAt(indx);

				ignoreEvents --;
			}
			else if (sel.Tag is TChunkType2 || sel.Tag is TLinkType2)
			{
				// delete entire level
				DialogResult dr = MessageBox.Show(this, "Are you sure you want to delete this markup level (and all its markup types)?", "Delete level", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
				// Button2 makes No the default; any answer but Yes keeps the level.
				if (dr != DialogResult.Yes) return;

				TChunkType2 par1 = null;
				TLinkType2  par2 = null;
				if (sel.Tag is TChunkType2) par1 = (TChunkType2) sel.Tag;
				if (sel.Tag is TLinkType2)  par2 = (TLinkType2) sel.Tag;
				int subTypesN = par1 == null ? par2.subTypes.Count : par1.subTypes.Count;
				
				ignoreEvents ++;
				
				// update the tree
				if (sel.ImageIndex == Image_Collapse)
				{
					// An expanded level occupies subTypesN + 1 rows from indx, and removing at
					// indx repeatedly deletes them all, group row first.
					Trace.Assert(indx + subTypesN < lvTypes.Items.Count);
					// remove sub-types
					for (int i = 0; i <= subTypesN; i++)
						lvTypes.Items.RemoveAt(indx);
				}
				else
					lvTypes.Items.RemoveAt(indx);

				// update the data
				if (par1 != null) settings.cts.Remove(par1);
				if (par2 != null) settings.lts.Remove(par2);
				
				ignoreEvents --;
			}

			// The new selection is made with events on, so SelectedItemToGui refreshes the panels;
			// with no rows left, nothing is selected.
			if (lvTypes.Items.Count == 0)
				;
			else if (indx >= lvTypes.Items.Count)
				lvTypes.Items[lvTypes.Items.Count - 1].Selected = true;
			else
				lvTypes.Items[indx].Selected = true;
			ValidateTree();
		}

		/// <summary>
		/// Handles both Move up and Move down: both buttons call it, and the sender picks the
		/// direction. Rows are never moved; the data is swapped and the affected rows are rewritten
		/// in place.
		/// </summary>
		private void tbbMoveUp_Click(object sender, System.EventArgs e)
		{
			ValidateTree();
			ListViewItem sel = null;
			if (lvTypes.SelectedItems.Count > 0)
				sel = lvTypes.SelectedItems[0];

			if (sel == null || sel.Tag == null) 
				return;
			
			int indx = sel.Index;
			bool isMoveUp = sender == tbbMoveUp;
			
			if (sel.Tag is TChunkSubType2 || sel.Tag is TLinkSubType2)
			{
				// make info about parent
				int indx2 = indx;
				
				// go up to find parent
				TChunkType2 par1 = null;
				TLinkType2  par2 = null;
				while (indx2 >= 0)
				{
					ListViewItem li = lvTypes.Items[indx2];
					if (li.Tag is TChunkType2)
					{
						par1 = (TChunkType2) li.Tag;
						break;
					}
					if (li.Tag is TLinkType2)
					{
						par2 = (TLinkType2) li.Tag;
						break;
					}
					indx2--;
				}

				TChunkSubType2 st1 = null;
				TLinkSubType2  st2 = null;
				if (sel.Tag is TChunkSubType2) st1 = (TChunkSubType2) sel.Tag;
				else st2 = (TLinkSubType2) sel.Tag;

				int typeIndx = par1 != null ? par1.subTypes.IndexOf(st1) : par2.subTypes.IndexOf(st2);
				int typesN = par1 != null ? par1.subTypes.Count : par2.subTypes.Count;
				
				Trace.Assert(indx2 + 1 + typeIndx == indx);
				// determine location in the lists
				int typeIndx2 = -1;
				if (isMoveUp)
				{
					// The first subtype can't move up, and the last one can't move down.
					if (typeIndx <= 0) return;
					typeIndx2 = typeIndx - 1;
				}
				else
				{
					if (typeIndx >= typesN - 1) return;
					typeIndx2 = typeIndx + 1;
				}
				// swap data items
				ListViewItem li2 = lvTypes.Items[indx2 + 1 + typeIndx2];
				
				// Swapping the two neighbours in the list and reinitialising their two rows gives
				// the same result as moving the rows.
				if (par1 != null)
				{
					Trace.Assert(st1 != null);
					TChunkSubType2 st1swap = par1.subTypes[typeIndx2];
					Trace.Assert(st1swap == (TChunkSubType2) li2.Tag);
					par1.subTypes[typeIndx2] = st1;
					par1.subTypes[typeIndx] = st1swap;
					InitItem(li2, st1);
					InitItem(sel, st1swap);
				}
				else
				{
					Trace.Assert(st2 != null);
					TLinkSubType2 st2swap = par2.subTypes[typeIndx2];
					Trace.Assert(st2swap == (TLinkSubType2) li2.Tag);
					par2.subTypes[typeIndx2] = st2;
					par2.subTypes[typeIndx] = st2swap;
					InitItem(li2, st2);
					InitItem(sel, st2swap);
				}
				ignoreEvents ++;
				lvTypes.SelectedItems.Clear();
				ignoreEvents --;
				lvTypes.EnsureVisible(li2.Index);
				// The selection follows the moved subtype to its new row.
				li2.Selected = true;
			}
			else if (sel.Tag is TChunkType2 || sel.Tag is TLinkType2)
			{
				// find the index of the (-1)th group item
				int adj = isMoveUp ? -1 : +1;
				// Scans in the move direction for the neighbouring level's group row, skipping
				// subtype rows. At the top or bottom there is none, and nothing happens.
				int indx2 = indx + adj;
				ListViewItem li2 = null;
				while (0 <= indx2 && indx2 < lvTypes.Items.Count)
				{
					li2 = lvTypes.Items[indx2];
					if (li2.Tag is TChunkType2 || li2.Tag is TLinkType2)
						break;
					li2 = null;
					indx2 += adj;
				}
				if (li2 == null) return;

				bool isChunk1 = (sel.Tag is TChunkType2);
				bool isChunk2 = (li2.Tag is TChunkType2);

				TChunkType2 ct1 = isChunk1 ? (TChunkType2) sel.Tag : null;
				TChunkType2 ct2 = isChunk2 ? (TChunkType2) li2.Tag : null;
				TLinkType2  lt1 = !isChunk1 ? (TLinkType2) sel.Tag : null;
				TLinkType2  lt2 = !isChunk2 ? (TLinkType2) li2.Tag : null;

				// modify the data to make it appear that the items swapped (kind of!)
				int s1, s2;
				// Only levels of the same kind share a list, so only then are list entries
				// swapped; a chunk level passing a link level changes the row order alone.
				if (isChunk1 && isChunk2)
				{
					s1 = settings.cts.IndexOf(ct1);
					s2 = settings.cts.IndexOf(ct2);
					Trace.Assert(s1 + adj == s2);
					settings.cts[s1] = ct2;
					settings.cts[s2] = ct1;
				}
				else if (!isChunk1 && !isChunk2)
				{
					s1 = settings.lts.IndexOf(lt1);
					s2 = settings.lts.IndexOf(lt2);
					Trace.Assert(s1 + adj == s2);
					settings.lts[s1] = lt2;
					settings.lts[s2] = lt1;
				}

				bool isExpanded1 = sel.ImageIndex == Image_Collapse;
				bool isExpanded2 = li2.ImageIndex == Image_Collapse;
				// Together the two groups fill one block of rows that starts at the upper group
				// row. The block is rewritten with the moved level first when moving up, and
				// second when moving down.
				int groupStart1 = isMoveUp ? indx2 : indx;
				
				// x1, x2 are indexes of types {1, 2} in the new arrangement
				int sub1cnt = isExpanded1 ? (isChunk1 ? ct1.subTypes.Count : lt1.subTypes.Count) : 0;
				// Example, moving down: the selected level at row 3 shows 1 subtype and the next
				// level at row 5 shows 2. x2 is 3 and x1 is 3 + 1 + 2 = 6, so rows 3 to 5 get the
				// lower level and rows 6 to 7 the moved one.
				int x1 = groupStart1 + (isMoveUp ? 0 : (1 + (isExpanded2 ? (isChunk2 ? ct2.subTypes.Count : lt2.subTypes.Count) : 0)));
				// Example, moving up: with the selected level at row 6 (1 subtype shown) and its
				// neighbour at row 3 (2 shown), x1 is 3 and x2 is 3 + 1 + 1 = 5.
				int x2 = groupStart1 + (isMoveUp ? 1 + sub1cnt : 0);

				// update GUI
				ignoreEvents ++;
				lvTypes.BeginUpdate();

				if (isChunk1)
				{
					InitItem(lvTypes.Items[x1], ct1);
					// InitItem leaves ImageIndex as it was, so the expansion state is set
					// explicitly; a row that held a subtype needs it as well.
					lvTypes.Items[x1].ImageIndex = isExpanded1 ? Image_Collapse : Image_Expand;
					if (isExpanded1)
						for (int i = 0; i < ct1.subTypes.Count; i++)
							InitItem(lvTypes.Items[x1 + 1 + i], ct1.subTypes[i]);
				}
				else
				{
					InitItem(lvTypes.Items[x1], lt1);
					lvTypes.Items[x1].ImageIndex = isExpanded1 ? Image_Collapse : Image_Expand;
					if (isExpanded1)
						for (int i = 0; i < lt1.subTypes.Count; i++)
							InitItem(lvTypes.Items[x1 + 1 + i], lt1.subTypes[i]);
				}

				if (isChunk2)
				{
					InitItem(lvTypes.Items[x2], ct2);
					lvTypes.Items[x2].ImageIndex = isExpanded2 ? Image_Collapse : Image_Expand;
					if (isExpanded2)
						for (int i = 0; i < ct2.subTypes.Count; i++)
							InitItem(lvTypes.Items[x2 + 1 + i], ct2.subTypes[i]);
				}
				else
				{
					InitItem(lvTypes.Items[x2], lt2);
					lvTypes.Items[x2].ImageIndex = isExpanded2 ? Image_Collapse : Image_Expand;
					if (isExpanded2)
						for (int i = 0; i < lt2.subTypes.Count; i++)
							InitItem(lvTypes.Items[x2 + 1 + i], lt2.subTypes[i]);
				}

				// Scrolls to the moved level's last shown row and then to its group row.
				lvTypes.EnsureVisible(x1 + sub1cnt);
				lvTypes.EnsureVisible(x1);
				lvTypes.SelectedItems.Clear();

				lvTypes.EndUpdate();
				ignoreEvents --;
				
				// Selected after events are back on, so the panels show the moved level.
				lvTypes.Items[x1].Selected = true;
			}
			ValidateTree();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
		}

		private void SettingsForm2_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Closing in any way but OK while the clone differs from the global settings asks for
			// confirmation; No or Cancel keeps the dialog open.
			if (DialogResult != DialogResult.OK && !settings.Equals(TSaveSettings2.settings))
			{
				DialogResult dr = MessageBox.Show(this, "Are you sure you want to discard the changes?", "Settings", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
				if (dr != DialogResult.Yes)
				{
					e.Cancel = true;
					return;
				}
				else
				{
				}
			}
		}

		private void btnSelectFont_Click(object sender, System.EventArgs e)
		{
			// The dialog starts on the current font, with bold and italic combined as style flags.
			dlgFont.Font = new Font(settings.wordFontName, settings.wordFontSizePt, 
				(settings.wordFontBold   ? FontStyle.Bold   : 0) |
				(settings.wordFontItalic ? FontStyle.Italic : 0));
			// A failure in the font dialog is reported and leaves the settings unchanged.
			try {
				if (dlgFont.ShowDialog(this) != DialogResult.OK) 
					return;
			} catch (Exception ex)
			{
				Utils.ExclaimBox(this, "An error occurred while selecting the font.  Note that OpenType fonts are not supported.\n\n" + ex.ToString());
				return;
			}
			settings.wordFontName = dlgFont.Font.Name;
			settings.wordFontItalic = dlgFont.Font.Italic;
			settings.wordFontBold = dlgFont.Font.Bold;
			// The size is stored in points, whatever unit the chosen font uses.
			settings.wordFontSizePt = dlgFont.Font.SizeInPoints;
			InitEdSentenceFont();
		}

		/// <summary>
		/// Disposes the designer's component container, which holds the image list and the timer,
		/// then the form itself.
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm2));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.tabsMain = new System.Windows.Forms.TabControl();
			this.tabTypes = new System.Windows.Forms.TabPage();
			this.panelSubtype = new System.Windows.Forms.Panel();
			this.btnSubtypeColor = new System.Windows.Forms.Button();
			this.edSubtypeColor = new System.Windows.Forms.TextBox();
			this.labSubtypeColor = new System.Windows.Forms.Label();
			this.edSubtypeShortcut = new System.Windows.Forms.TextBox();
			this.labSubtypeShortcut = new System.Windows.Forms.Label();
			this.edSubtypeName = new System.Windows.Forms.TextBox();
			this.labSubtypeName = new System.Windows.Forms.Label();
			this.panelType = new System.Windows.Forms.Panel();
			this.panelLinkTypeProperties = new System.Windows.Forms.Panel();
			this.cbMayLinkToEye = new System.Windows.Forms.CheckBox();
			this.panelChunkTypeProperties = new System.Windows.Forms.Panel();
			this.cbContiguous = new System.Windows.Forms.CheckBox();
			this.rbOverlapAny = new System.Windows.Forms.RadioButton();
			this.rbOverlapNested = new System.Windows.Forms.RadioButton();
			this.rbOverlapNone = new System.Windows.Forms.RadioButton();
			this.labAllowOverlap = new System.Windows.Forms.Label();
			this.cbSaveAsSeg = new System.Windows.Forms.CheckBox();
			this.labTypeForm = new System.Windows.Forms.Label();
			this.panelTypeForm = new System.Windows.Forms.Panel();
			this.rbTypeChunks = new System.Windows.Forms.RadioButton();
			this.rbTypeLinks = new System.Windows.Forms.RadioButton();
			this.edTypePrefix = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.edTypeName = new System.Windows.Forms.TextBox();
			this.labTypeName = new System.Windows.Forms.Label();
			this.lvTypes = new System.Windows.Forms.ListView();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.colShortcut = new System.Windows.Forms.ColumnHeader();
			this.colColor = new System.Windows.Forms.ColumnHeader();
			this.ilTree = new System.Windows.Forms.ImageList(this.components);
			this.tbTypes = new System.Windows.Forms.ToolStrip();
			this.tbbAddType = new System.Windows.Forms.ToolStripButton();
			this.tbbAddSubtype = new System.Windows.Forms.ToolStripButton();
			this.tbbDelete = new System.Windows.Forms.ToolStripButton();
			this.tbbMoveUp = new System.Windows.Forms.ToolStripButton();
			this.tbbMoveDown = new System.Windows.Forms.ToolStripButton();
			this.tabMisc = new System.Windows.Forms.TabPage();
			this.cbForceMsdFromList = new System.Windows.Forms.CheckBox();
			this.btnFnMsdList = new System.Windows.Forms.Button();
			this.edFnMsdList = new System.Windows.Forms.TextBox();
			this.labFnMsdList = new System.Windows.Forms.Label();
			this.dlgColor = new System.Windows.Forms.ColorDialog();
			this.dlgOpen = new System.Windows.Forms.OpenFileDialog();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.dlgFont = new System.Windows.Forms.FontDialog();
			this.edSentenceFont = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.btnSelectFont = new System.Windows.Forms.Button();
			this.tabsMain.SuspendLayout();
			this.tabTypes.SuspendLayout();
			this.panelSubtype.SuspendLayout();
			this.panelType.SuspendLayout();
			this.panelLinkTypeProperties.SuspendLayout();
			this.panelChunkTypeProperties.SuspendLayout();
			this.panelTypeForm.SuspendLayout();
			this.tbTypes.SuspendLayout();
			this.tabMisc.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(84, 552);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(76, 24);
			this.btnCancel.TabIndex = 12;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.Location = new System.Drawing.Point(4, 552);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(76, 24);
			this.btnOk.TabIndex = 11;
			this.btnOk.Text = "OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// tabsMain
			// 
			this.tabsMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabsMain.Controls.Add(this.tabTypes);
			this.tabsMain.Controls.Add(this.tabMisc);
			this.tabsMain.Location = new System.Drawing.Point(4, 12);
			this.tabsMain.Name = "tabsMain";
			this.tabsMain.SelectedIndex = 0;
			this.tabsMain.Size = new System.Drawing.Size(876, 532);
			this.tabsMain.TabIndex = 13;
			// 
			// tabTypes
			// 
			this.tabTypes.Controls.Add(this.panelSubtype);
			this.tabTypes.Controls.Add(this.panelType);
			this.tabTypes.Controls.Add(this.lvTypes);
			this.tabTypes.Controls.Add(this.tbTypes);
			this.tabTypes.Location = new System.Drawing.Point(4, 22);
			this.tabTypes.Name = "tabTypes";
			this.tabTypes.Padding = new System.Windows.Forms.Padding(3);
			this.tabTypes.Size = new System.Drawing.Size(868, 506);
			this.tabTypes.TabIndex = 0;
			this.tabTypes.Text = "Markup levels";
			this.tabTypes.UseVisualStyleBackColor = true;
			this.tabTypes.Resize += new System.EventHandler(this.tabTypes_Resize);
			// 
			// panelSubtype
			// 
			this.panelSubtype.Controls.Add(this.btnSubtypeColor);
			this.panelSubtype.Controls.Add(this.edSubtypeColor);
			this.panelSubtype.Controls.Add(this.labSubtypeColor);
			this.panelSubtype.Controls.Add(this.edSubtypeShortcut);
			this.panelSubtype.Controls.Add(this.labSubtypeShortcut);
			this.panelSubtype.Controls.Add(this.edSubtypeName);
			this.panelSubtype.Controls.Add(this.labSubtypeName);
			this.panelSubtype.Location = new System.Drawing.Point(508, 288);
			this.panelSubtype.Name = "panelSubtype";
			this.panelSubtype.Size = new System.Drawing.Size(352, 148);
			this.panelSubtype.TabIndex = 3;
			this.panelSubtype.Visible = false;
			// 
			// btnSubtypeColor
			// 
			this.btnSubtypeColor.Location = new System.Drawing.Point(208, 60);
			this.btnSubtypeColor.Name = "btnSubtypeColor";
			this.btnSubtypeColor.Size = new System.Drawing.Size(32, 21);
			this.btnSubtypeColor.TabIndex = 6;
			this.btnSubtypeColor.Text = "...";
			this.btnSubtypeColor.UseVisualStyleBackColor = true;
			this.btnSubtypeColor.Click += new System.EventHandler(this.btnSubtypeColor_Click);
			// 
			// edSubtypeColor
			// 
			this.edSubtypeColor.Location = new System.Drawing.Point(68, 60);
			this.edSubtypeColor.Name = "edSubtypeColor";
			this.edSubtypeColor.ReadOnly = true;
			this.edSubtypeColor.Size = new System.Drawing.Size(136, 21);
			this.edSubtypeColor.TabIndex = 8;
			this.edSubtypeColor.TabStop = false;
			// 
			// labSubtypeColor
			// 
			this.labSubtypeColor.AutoSize = true;
			this.labSubtypeColor.Location = new System.Drawing.Point(8, 64);
			this.labSubtypeColor.Name = "labSubtypeColor";
			this.labSubtypeColor.Size = new System.Drawing.Size(36, 13);
			this.labSubtypeColor.TabIndex = 7;
			this.labSubtypeColor.Text = "Color:";
			// 
			// edSubtypeShortcut
			// 
			this.edSubtypeShortcut.Location = new System.Drawing.Point(68, 32);
			this.edSubtypeShortcut.Name = "edSubtypeShortcut";
			this.edSubtypeShortcut.Size = new System.Drawing.Size(136, 21);
			this.edSubtypeShortcut.TabIndex = 5;
			this.edSubtypeShortcut.TextChanged += new System.EventHandler(this.ed_TextChanged);
			// 
			// labSubtypeShortcut
			// 
			this.labSubtypeShortcut.AutoSize = true;
			this.labSubtypeShortcut.Location = new System.Drawing.Point(8, 36);
			this.labSubtypeShortcut.Name = "labSubtypeShortcut";
			this.labSubtypeShortcut.Size = new System.Drawing.Size(52, 13);
			this.labSubtypeShortcut.TabIndex = 4;
			this.labSubtypeShortcut.Text = "Shortcut:";
			// 
			// edSubtypeName
			// 
			this.edSubtypeName.Location = new System.Drawing.Point(68, 4);
			this.edSubtypeName.Name = "edSubtypeName";
			this.edSubtypeName.Size = new System.Drawing.Size(136, 21);
			this.edSubtypeName.TabIndex = 3;
			this.edSubtypeName.TextChanged += new System.EventHandler(this.ed_TextChanged);
			// 
			// labSubtypeName
			// 
			this.labSubtypeName.AutoSize = true;
			this.labSubtypeName.Location = new System.Drawing.Point(8, 8);
			this.labSubtypeName.Name = "labSubtypeName";
			this.labSubtypeName.Size = new System.Drawing.Size(38, 13);
			this.labSubtypeName.TabIndex = 2;
			this.labSubtypeName.Text = "Name:";
			// 
			// panelType
			// 
			this.panelType.Controls.Add(this.panelLinkTypeProperties);
			this.panelType.Controls.Add(this.panelChunkTypeProperties);
			this.panelType.Controls.Add(this.labTypeForm);
			this.panelType.Controls.Add(this.panelTypeForm);
			this.panelType.Controls.Add(this.edTypePrefix);
			this.panelType.Controls.Add(this.label1);
			this.panelType.Controls.Add(this.edTypeName);
			this.panelType.Controls.Add(this.labTypeName);
			this.panelType.Location = new System.Drawing.Point(504, 28);
			this.panelType.Name = "panelType";
			this.panelType.Size = new System.Drawing.Size(356, 252);
			this.panelType.TabIndex = 2;
			this.panelType.Visible = false;
			// 
			// panelLinkTypeProperties
			// 
			this.panelLinkTypeProperties.Controls.Add(this.cbMayLinkToEye);
			this.panelLinkTypeProperties.Location = new System.Drawing.Point(44, 172);
			this.panelLinkTypeProperties.Name = "panelLinkTypeProperties";
			this.panelLinkTypeProperties.Size = new System.Drawing.Size(296, 64);
			this.panelLinkTypeProperties.TabIndex = 7;
			// 
			// cbMayLinkToEye
			// 
			this.cbMayLinkToEye.AutoSize = true;
			this.cbMayLinkToEye.Location = new System.Drawing.Point(4, 8);
			this.cbMayLinkToEye.Name = "cbMayLinkToEye";
			this.cbMayLinkToEye.Size = new System.Drawing.Size(211, 17);
			this.cbMayLinkToEye.TabIndex = 1;
			this.cbMayLinkToEye.Text = "Links on this level may involve the root";
			this.cbMayLinkToEye.UseVisualStyleBackColor = true;
			this.cbMayLinkToEye.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
			// 
			// panelChunkTypeProperties
			// 
			this.panelChunkTypeProperties.Controls.Add(this.cbContiguous);
			this.panelChunkTypeProperties.Controls.Add(this.rbOverlapAny);
			this.panelChunkTypeProperties.Controls.Add(this.rbOverlapNested);
			this.panelChunkTypeProperties.Controls.Add(this.rbOverlapNone);
			this.panelChunkTypeProperties.Controls.Add(this.labAllowOverlap);
			this.panelChunkTypeProperties.Controls.Add(this.cbSaveAsSeg);
			this.panelChunkTypeProperties.Location = new System.Drawing.Point(8, 88);
			this.panelChunkTypeProperties.Name = "panelChunkTypeProperties";
			this.panelChunkTypeProperties.Size = new System.Drawing.Size(284, 144);
			this.panelChunkTypeProperties.TabIndex = 6;
			// 
			// cbContiguous
			// 
			this.cbContiguous.AutoSize = true;
			this.cbContiguous.Location = new System.Drawing.Point(4, 24);
			this.cbContiguous.Name = "cbContiguous";
			this.cbContiguous.Size = new System.Drawing.Size(241, 17);
			this.cbContiguous.TabIndex = 5;
			this.cbContiguous.Text = "Every chunk on this level must be contiguous";
			this.cbContiguous.UseVisualStyleBackColor = true;
			this.cbContiguous.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
			// 
			// rbOverlapAny
			// 
			this.rbOverlapAny.AutoSize = true;
			this.rbOverlapAny.Location = new System.Drawing.Point(16, 116);
			this.rbOverlapAny.Name = "rbOverlapAny";
			this.rbOverlapAny.Size = new System.Drawing.Size(146, 17);
			this.rbOverlapAny.TabIndex = 4;
			this.rbOverlapAny.TabStop = true;
			this.rbOverlapAny.Text = "Arbitrary overlap allowed";
			this.rbOverlapAny.UseVisualStyleBackColor = true;
			this.rbOverlapAny.Click += new System.EventHandler(this.rb_Click);
			// 
			// rbOverlapNested
			// 
			this.rbOverlapNested.AutoSize = true;
			this.rbOverlapNested.Location = new System.Drawing.Point(16, 96);
			this.rbOverlapNested.Name = "rbOverlapNested";
			this.rbOverlapNested.Size = new System.Drawing.Size(179, 17);
			this.rbOverlapNested.TabIndex = 3;
			this.rbOverlapNested.TabStop = true;
			this.rbOverlapNested.Text = "Only if they are nested properly";
			this.rbOverlapNested.UseVisualStyleBackColor = true;
			this.rbOverlapNested.Click += new System.EventHandler(this.rb_Click);
			// 
			// rbOverlapNone
			// 
			this.rbOverlapNone.AutoSize = true;
			this.rbOverlapNone.Location = new System.Drawing.Point(16, 76);
			this.rbOverlapNone.Name = "rbOverlapNone";
			this.rbOverlapNone.Size = new System.Drawing.Size(77, 17);
			this.rbOverlapNone.TabIndex = 2;
			this.rbOverlapNone.TabStop = true;
			this.rbOverlapNone.Text = "No overlap";
			this.rbOverlapNone.UseVisualStyleBackColor = true;
			this.rbOverlapNone.Click += new System.EventHandler(this.rb_Click);
			// 
			// labAllowOverlap
			// 
			this.labAllowOverlap.AutoSize = true;
			this.labAllowOverlap.Location = new System.Drawing.Point(4, 56);
			this.labAllowOverlap.Name = "labAllowOverlap";
			this.labAllowOverlap.Size = new System.Drawing.Size(216, 13);
			this.labAllowOverlap.TabIndex = 1;
			this.labAllowOverlap.Text = "Are chunks on this level allowed to overlap?";
			// 
			// cbSaveAsSeg
			// 
			this.cbSaveAsSeg.AutoSize = true;
			this.cbSaveAsSeg.Location = new System.Drawing.Point(4, 4);
			this.cbSaveAsSeg.Name = "cbSaveAsSeg";
			this.cbSaveAsSeg.Size = new System.Drawing.Size(262, 17);
			this.cbSaveAsSeg.TabIndex = 0;
			this.cbSaveAsSeg.Text = "Save to <seg> instead of <link> (when possible)";
			this.cbSaveAsSeg.UseVisualStyleBackColor = true;
			this.cbSaveAsSeg.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
			// 
			// labTypeForm
			// 
			this.labTypeForm.AutoSize = true;
			this.labTypeForm.Location = new System.Drawing.Point(8, 60);
			this.labTypeForm.Name = "labTypeForm";
			this.labTypeForm.Size = new System.Drawing.Size(35, 13);
			this.labTypeForm.TabIndex = 5;
			this.labTypeForm.Text = "Form:";
			// 
			// panelTypeForm
			// 
			this.panelTypeForm.Controls.Add(this.rbTypeChunks);
			this.panelTypeForm.Controls.Add(this.rbTypeLinks);
			this.panelTypeForm.Location = new System.Drawing.Point(184, 52);
			this.panelTypeForm.Name = "panelTypeForm";
			this.panelTypeForm.Size = new System.Drawing.Size(164, 28);
			this.panelTypeForm.TabIndex = 4;
			// 
			// rbTypeChunks
			// 
			this.rbTypeChunks.AutoSize = true;
			this.rbTypeChunks.Location = new System.Drawing.Point(88, 4);
			this.rbTypeChunks.Name = "rbTypeChunks";
			this.rbTypeChunks.Size = new System.Drawing.Size(60, 17);
			this.rbTypeChunks.TabIndex = 1;
			this.rbTypeChunks.TabStop = true;
			this.rbTypeChunks.Text = "Chunks";
			this.rbTypeChunks.UseVisualStyleBackColor = true;
			this.rbTypeChunks.Click += new System.EventHandler(this.rb_Click);
			// 
			// rbTypeLinks
			// 
			this.rbTypeLinks.AutoSize = true;
			this.rbTypeLinks.Location = new System.Drawing.Point(4, 4);
			this.rbTypeLinks.Name = "rbTypeLinks";
			this.rbTypeLinks.Size = new System.Drawing.Size(48, 17);
			this.rbTypeLinks.TabIndex = 0;
			this.rbTypeLinks.TabStop = true;
			this.rbTypeLinks.Text = "Links";
			this.rbTypeLinks.UseVisualStyleBackColor = true;
			this.rbTypeLinks.Click += new System.EventHandler(this.rb_Click);
			// 
			// edTypePrefix
			// 
			this.edTypePrefix.Location = new System.Drawing.Point(184, 28);
			this.edTypePrefix.Name = "edTypePrefix";
			this.edTypePrefix.Size = new System.Drawing.Size(136, 21);
			this.edTypePrefix.TabIndex = 3;
			this.edTypePrefix.TextChanged += new System.EventHandler(this.ed_TextChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(149, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Prefix when saving to <link>:";
			// 
			// edTypeName
			// 
			this.edTypeName.Location = new System.Drawing.Point(184, 4);
			this.edTypeName.Name = "edTypeName";
			this.edTypeName.Size = new System.Drawing.Size(136, 21);
			this.edTypeName.TabIndex = 1;
			this.edTypeName.TextChanged += new System.EventHandler(this.ed_TextChanged);
			// 
			// labTypeName
			// 
			this.labTypeName.AutoSize = true;
			this.labTypeName.Location = new System.Drawing.Point(8, 8);
			this.labTypeName.Name = "labTypeName";
			this.labTypeName.Size = new System.Drawing.Size(38, 13);
			this.labTypeName.TabIndex = 0;
			this.labTypeName.Text = "Name:";
			// 
			// lvTypes
			// 
			this.lvTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lvTypes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colShortcut,
            this.colColor});
			this.lvTypes.FullRowSelect = true;
			this.lvTypes.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvTypes.HideSelection = false;
			this.lvTypes.Location = new System.Drawing.Point(4, 36);
			this.lvTypes.MultiSelect = false;
			this.lvTypes.Name = "lvTypes";
			this.lvTypes.Size = new System.Drawing.Size(496, 464);
			this.lvTypes.SmallImageList = this.ilTree;
			this.lvTypes.TabIndex = 1;
			this.lvTypes.UseCompatibleStateImageBehavior = false;
			this.lvTypes.View = System.Windows.Forms.View.Details;
			this.lvTypes.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvTypes_ItemSelectionChanged);
			this.lvTypes.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvTypes_MouseDoubleClick);
			this.lvTypes.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lvTypes_MouseDown);
			// 
			// colName
			// 
			this.colName.Text = "Name";
			this.colName.Width = 200;
			// 
			// colShortcut
			// 
			this.colShortcut.Text = "Shortcut";
			this.colShortcut.Width = 120;
			// 
			// colColor
			// 
			this.colColor.Text = "Color";
			this.colColor.Width = 110;
			// 
			// ilTree
			// 
			this.ilTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilTree.ImageStream")));
			this.ilTree.TransparentColor = System.Drawing.Color.Fuchsia;
			this.ilTree.Images.SetKeyName(0, "TreeExpand.bmp");
			this.ilTree.Images.SetKeyName(1, "TreeCollapse.bmp");
			this.ilTree.Images.SetKeyName(2, "TreeEmpty.bmp");
			// 
			// tbTypes
			// 
			this.tbTypes.Dock = System.Windows.Forms.DockStyle.None;
			this.tbTypes.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbbAddType,
            this.tbbAddSubtype,
            this.tbbDelete,
            this.tbbMoveUp,
            this.tbbMoveDown});
			this.tbTypes.Location = new System.Drawing.Point(4, 4);
			this.tbTypes.Name = "tbTypes";
			this.tbTypes.Size = new System.Drawing.Size(221, 25);
			this.tbTypes.TabIndex = 0;
			this.tbTypes.Text = "tbTypes";
			// 
			// tbbAddType
			// 
			this.tbbAddType.Image = ((System.Drawing.Image)(resources.GetObject("tbbAddType.Image")));
			this.tbbAddType.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbbAddType.Name = "tbbAddType";
			this.tbbAddType.Size = new System.Drawing.Size(71, 22);
			this.tbbAddType.Text = "Add level";
			this.tbbAddType.Click += new System.EventHandler(this.tbbAddType_Click);
			// 
			// tbbAddSubtype
			// 
			this.tbbAddSubtype.Image = ((System.Drawing.Image)(resources.GetObject("tbbAddSubtype.Image")));
			this.tbbAddSubtype.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbbAddSubtype.Name = "tbbAddSubtype";
			this.tbbAddSubtype.Size = new System.Drawing.Size(71, 22);
			this.tbbAddSubtype.Text = "Add type";
			this.tbbAddSubtype.Click += new System.EventHandler(this.tbbAddSubtype_Click);
			// 
			// tbbDelete
			// 
			this.tbbDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbbDelete.Image = ((System.Drawing.Image)(resources.GetObject("tbbDelete.Image")));
			this.tbbDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbbDelete.Name = "tbbDelete";
			this.tbbDelete.Size = new System.Drawing.Size(23, 22);
			this.tbbDelete.ToolTipText = "Briši";
			this.tbbDelete.Click += new System.EventHandler(this.tbbDelete_Click);
			// 
			// tbbMoveUp
			// 
			this.tbbMoveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbbMoveUp.Image = ((System.Drawing.Image)(resources.GetObject("tbbMoveUp.Image")));
			this.tbbMoveUp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbbMoveUp.Name = "tbbMoveUp";
			this.tbbMoveUp.Size = new System.Drawing.Size(23, 22);
			this.tbbMoveUp.Text = "toolStripButton1";
			this.tbbMoveUp.Click += new System.EventHandler(this.tbbMoveUp_Click);
			// 
			// tbbMoveDown
			// 
			this.tbbMoveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbbMoveDown.Image = ((System.Drawing.Image)(resources.GetObject("tbbMoveDown.Image")));
			this.tbbMoveDown.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbbMoveDown.Name = "tbbMoveDown";
			this.tbbMoveDown.Size = new System.Drawing.Size(23, 22);
			this.tbbMoveDown.Text = "toolStripButton2";
			this.tbbMoveDown.Click += new System.EventHandler(this.tbbMoveUp_Click);
			// 
			// tabMisc
			// 
			this.tabMisc.Controls.Add(this.btnSelectFont);
			this.tabMisc.Controls.Add(this.edSentenceFont);
			this.tabMisc.Controls.Add(this.label2);
			this.tabMisc.Controls.Add(this.cbForceMsdFromList);
			this.tabMisc.Controls.Add(this.btnFnMsdList);
			this.tabMisc.Controls.Add(this.edFnMsdList);
			this.tabMisc.Controls.Add(this.labFnMsdList);
			this.tabMisc.Location = new System.Drawing.Point(4, 22);
			this.tabMisc.Name = "tabMisc";
			this.tabMisc.Padding = new System.Windows.Forms.Padding(3);
			this.tabMisc.Size = new System.Drawing.Size(868, 506);
			this.tabMisc.TabIndex = 1;
			this.tabMisc.Text = "Miscellaneous";
			this.tabMisc.UseVisualStyleBackColor = true;
			// 
			// cbForceMsdFromList
			// 
			this.cbForceMsdFromList.AutoSize = true;
			this.cbForceMsdFromList.Location = new System.Drawing.Point(4, 56);
			this.cbForceMsdFromList.Name = "cbForceMsdFromList";
			this.cbForceMsdFromList.Size = new System.Drawing.Size(295, 17);
			this.cbForceMsdFromList.TabIndex = 3;
			this.cbForceMsdFromList.Text = "During editing, allow only values from this list to be used";
			this.cbForceMsdFromList.UseVisualStyleBackColor = true;
			this.cbForceMsdFromList.CheckedChanged += new System.EventHandler(this.cbForceMsdFromList_CheckedChanged);
			// 
			// btnFnMsdList
			// 
			this.btnFnMsdList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFnMsdList.Location = new System.Drawing.Point(828, 24);
			this.btnFnMsdList.Name = "btnFnMsdList";
			this.btnFnMsdList.Size = new System.Drawing.Size(32, 24);
			this.btnFnMsdList.TabIndex = 2;
			this.btnFnMsdList.Text = "...";
			this.btnFnMsdList.UseVisualStyleBackColor = true;
			this.btnFnMsdList.Click += new System.EventHandler(this.btnFnMsdList_Click);
			// 
			// edFnMsdList
			// 
			this.edFnMsdList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.edFnMsdList.Location = new System.Drawing.Point(4, 24);
			this.edFnMsdList.Name = "edFnMsdList";
			this.edFnMsdList.Size = new System.Drawing.Size(820, 21);
			this.edFnMsdList.TabIndex = 1;
			// 
			// labFnMsdList
			// 
			this.labFnMsdList.AutoSize = true;
			this.labFnMsdList.Location = new System.Drawing.Point(4, 8);
			this.labFnMsdList.Name = "labFnMsdList";
			this.labFnMsdList.Size = new System.Drawing.Size(358, 13);
			this.labFnMsdList.TabIndex = 0;
			this.labFnMsdList.Text = "File containing a list of possible @ana values:  (UTF-8, one value per line)";
			// 
			// dlgColor
			// 
			this.dlgColor.AnyColor = true;
			// 
			// dlgOpen
			// 
			this.dlgOpen.DefaultExt = "txt";
			this.dlgOpen.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
			this.dlgOpen.Title = "Choose a file containing a list of @ana tags";
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 30;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// dlgFont
			// 
			this.dlgFont.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.dlgFont.ShowEffects = false;
			// 
			// edSentenceFont
			// 
			this.edSentenceFont.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.edSentenceFont.Location = new System.Drawing.Point(188, 80);
			this.edSentenceFont.Name = "edSentenceFont";
			this.edSentenceFont.ReadOnly = true;
			this.edSentenceFont.Size = new System.Drawing.Size(576, 21);
			this.edSentenceFont.TabIndex = 5;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(4, 84);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(179, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "Font to use in the sentence display:";
			// 
			// btnSelectFont
			// 
			this.btnSelectFont.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSelectFont.Location = new System.Drawing.Point(772, 80);
			this.btnSelectFont.Name = "btnSelectFont";
			this.btnSelectFont.Size = new System.Drawing.Size(88, 24);
			this.btnSelectFont.TabIndex = 6;
			this.btnSelectFont.Text = "Select font";
			this.btnSelectFont.UseVisualStyleBackColor = true;
			this.btnSelectFont.Click += new System.EventHandler(this.btnSelectFont_Click);
			// 
			// SettingsForm2
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(883, 580);
			this.Controls.Add(this.tabsMain);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "SettingsForm2";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Settings";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsForm2_FormClosing);
			this.Load += new System.EventHandler(this.SettingsForm2_Load);
			this.tabsMain.ResumeLayout(false);
			this.tabTypes.ResumeLayout(false);
			this.tabTypes.PerformLayout();
			this.panelSubtype.ResumeLayout(false);
			this.panelSubtype.PerformLayout();
			this.panelType.ResumeLayout(false);
			this.panelType.PerformLayout();
			this.panelLinkTypeProperties.ResumeLayout(false);
			this.panelLinkTypeProperties.PerformLayout();
			this.panelChunkTypeProperties.ResumeLayout(false);
			this.panelChunkTypeProperties.PerformLayout();
			this.panelTypeForm.ResumeLayout(false);
			this.panelTypeForm.PerformLayout();
			this.tbTypes.ResumeLayout(false);
			this.tbTypes.PerformLayout();
			this.tabMisc.ResumeLayout(false);
			this.tabMisc.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

	}
}
