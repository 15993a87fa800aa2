/*
 * Lets the user search the current document's chunks for ones that contain up to four distinct
 * words, A to D, each described by MSD, lemma, surface and UPOS patterns, optionally limited to
 * chunks whose type matches at least one of a list of constraint rows. The constructor fills the
 * MSD and UPOS drop-downs from the document, and the add and delete buttons build and remove
 * constraint rows by copying the hidden template row in panelOmejitev. The search button rebuilds
 * the result list, keeping per row a TSearchResult that the double-click handler uses to jump to
 * the chunk in the main window and the save handlers use to export. Row layout depends on the
 * shared chunkConstraints list, which must stay in step with the panels inside panelOmejitve.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml;

namespace SentenceMarkup
{
    public partial class ChunkSearchForm : Form
    {
        public enum TNode
        {
            A,
            B,
            C,
            D
        }


        public ChunkSearchForm() 
        {
            // The designer controls must exist before InitForm fills the combo boxes, and
            // chunkConstraints must exist before the Load handler sizes the constraint area from
            // its count.
            InitializeComponent();
            g_ChunkSearchForm = this;
            
            chunkConstraints = new List<TChunkConstraint>();
            InitForm();
        }

        /// <summary>
        /// Pairs a value with its display text; ComboBox shows an item through ToString, so the
        /// text is what appears in the list.
        /// </summary>
        private class TComboItem<T>
        {
            public T value;
            public string text;

            public TComboItem(T value_, string text_)
            {
                this.value = value_;
                this.text = text_;
            }

            public override string ToString()
            {
                return this.text;
            }
        }

        

        /// <summary>
        /// Scans every word of every sentence in the main form's current document and uses
        /// dictionaries as sets, so each non-empty value appears once however many words share it.
        /// Only the MSD and UPOS sets are loaded into combo boxes, each sorted with List.Sort, and
        /// all four slot boxes of a kind get the same list.
        /// </summary>
        public void InitForm()
        {
            Dictionary<string, bool> MSDs = new Dictionary<string, bool>();
            Dictionary<string, bool> surfaces = new Dictionary<string, bool>();
            Dictionary<string, bool> lemmas = new Dictionary<string, bool>();
            Dictionary<string, bool> upos = new Dictionary<string, bool>();

            string s;
            foreach (TSentence2 sent in MainForm.g_MainForm.currentDoc.sents)
            {
                foreach (TWordInSentence2 word in sent.words)
                {
                    s = word.ana;
                    if (s != null && s != "") MSDs[s] = true;
                    s = word.surface;
                    if (s != null && s != "") surfaces[s] = true;
                    s = word.lemma;
                    if (s != null && s != "") lemmas[s] = true;
                    s = word.upos;
                    if (s != null && s != "") upos[s] = true;
                }
            }

            List<string> sortedMSDs = new List<string>();
            foreach (string s2 in MSDs.Keys) sortedMSDs.Add(s2);
            sortedMSDs.Sort();

            List<string> sortedLemmas = new List<string>();
            foreach (string s2 in lemmas.Keys) sortedLemmas.Add(s2);
            sortedLemmas.Sort();

            List<string> sortedSurfaces = new List<string>();
            foreach (string s2 in surfaces.Keys) sortedSurfaces.Add(s2);
            sortedSurfaces.Sort();

            List<string> sortedUpos = new List<string>();
            foreach (string s2 in upos.Keys) sortedUpos.Add(s2);
            sortedUpos.Sort();

            
            foreach (ComboBox cb in new ComboBox[] { cbMsdA, cbMsdB, cbMsdC, cbMsdD })
            {
                // Clearing first lets the method run again on a changed document without doubling
                // the entries.
                cb.Items.Clear();
                foreach (string s2 in sortedMSDs) cb.Items.Add(s2);
            }
            
            foreach (ComboBox cb in new ComboBox[] { cbUposA, cbUposB, cbUposC, cbUposD })
            {
                cb.Items.Clear();
                foreach (string s2 in sortedUpos) cb.Items.Add(s2);
            }
        }

        /// <summary>
        /// Set by the constructor and cleared when this instance closes, so other code can reach
        /// the open search window.
        /// </summary>
        public static ChunkSearchForm g_ChunkSearchForm = null;

        private void ChunkSearchForm_Load(object sender, EventArgs e)
        {
            // Sizes the constraint area for zero rows and places the result list under it before
            // the first layout pass.
            ResetPanelOmejitveHeight();
            ChunkSearchForm_Resize(sender, e);
            labNumResults.Text = "";
        }

        private void ChunkSearchForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The check keeps a newer window registered if an older one closes after it.
            if (g_ChunkSearchForm == this) g_ChunkSearchForm = null;
        }
        
        private void AddColumn(string header)
        {
            ColumnHeader h = new ColumnHeader();
            h.Text = header;
            h.TextAlign = HorizontalAlignment.Left;
            // The width is only a start; ResizeColumns widens each column to its content after a
            // search.
            h.Width = 50;
            this.lvResults.Columns.Add(h);
        }

        /// <summary>
        /// One constraint row: a chunk type pattern plus the panel, buttons and text box that show
        /// and edit it. The owner finds a row by comparing an event sender with btnDelete or
        /// btnEdit, so these controls must belong to exactly one row.
        /// </summary>
        private class TChunkConstraint
        {
            public const string anyType = "*";
            public const string anyUpperType = "*skl";
            public const string anyLowerType = "*sem";

            public LinkSearchForm.TLinkConstraintType type;
            public bool valid;

            //Izgled:
            public Panel panel;
            public Button btnDelete;
            public Button btnEdit;
            public TextBox edOpis;
            
            public TChunkConstraint()
            {
                type = new LinkSearchForm.TLinkConstraintType();
                valid = true;
            }

            /// <summary>
            /// Sets valid to true with nothing else checked, so the search treats every row as
            /// valid.
            /// </summary>
            public void ReadControls()
            {
                valid = true;
            }

            public void InitEdDesc()
            {
                edOpis.Text = type == null ? "" : type.ToString();
            }

            /// <summary>
            /// Builds the row's controls by copying position, size, images and text from the
            /// owner's hidden template row, so changing the template in the designer changes new
            /// rows too. The owner's panelOmejitve and template controls must already be laid out
            /// when this runs.
            /// </summary>
            public void InitPanel(ChunkSearchForm owner)
            {
                panel = new Panel();
                Label label = new Label();
                btnDelete = new Button();
                btnEdit = new Button();
                edOpis = new TextBox();
                
                //panel
                panel.Controls.Add(this.btnDelete);
                panel.Controls.Add(label);
                panel.Controls.Add(edOpis);
                panel.Controls.Add(btnEdit);
                panel.Location = new System.Drawing.Point(0, 0);
                panel.Name = "panelOmejitev";
                panel.Size = new System.Drawing.Size(owner.panelOmejitve.ClientSize.Width, owner.panelOmejitev.Height);
                panel.TabIndex = 0;
                panel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                panel.Visible = true;

                //label
                label.AutoSize = true;
                label.Location = owner.labOmejitevTip.Location;
                label.Name = "labOmejitevTip";
                label.Size = owner.labOmejitevTip.Size;
                label.TabIndex = 6;
                label.Text = owner.labOmejitevTip.Text;
                label.Visible = true;
                
                //btnDelete
                btnDelete.ImageIndex = owner.btnOmejitevBrisi.ImageIndex;
                btnDelete.ImageList = owner.btnOmejitevBrisi.ImageList;
                btnDelete.Location = owner.btnOmejitevBrisi.Location;
                btnDelete.Name = "btnOmejitevBrisi";
                btnDelete.Size = owner.btnOmejitevBrisi.Size;
                btnDelete.TabIndex = 0;
                btnDelete.Text = owner.btnOmejitevBrisi.Text;

                //btnEdit
                btnEdit.ImageIndex = owner.btnOmejitevEdit.ImageIndex;
                btnEdit.ImageList = owner.btnOmejitevEdit.ImageList;
                btnEdit.Size = owner.btnOmejitevEdit.Size;
                // Right-aligns the button inside the row and centres it vertically; with the
                // template sizes the panel and button are both 21 high, so the top is 0.
                btnEdit.Location = new System.Drawing.Point(panel.Width - btnEdit.Width, (panel.Height - btnEdit.Height) / 2);
                btnEdit.Name = "btnOmejitevEdit";
                btnEdit.TabIndex = 8;
                btnEdit.UseVisualStyleBackColor = true;
                btnEdit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                
                //edOpis
                edOpis.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                edOpis.Location = owner.edOmejitevOpis.Location;
                edOpis.Name = "edOmejitevOpis";
                edOpis.ReadOnly = false;
                // Keeps the template's gap between text box and edit button: the template has
                // button left 684 and text box right 136 + 540 = 676, a gap of 8. With a 716 wide
                // panel the button sits at 688, so the text box is 688 - 8 - 136 = 544 wide.
                edOpis.Size = new System.Drawing.Size(
                    btnEdit.Left - (owner.btnOmejitevEdit.Left - owner.edOmejitevOpis.Right) - edOpis.Left, owner.edOmejitevOpis.Height);
                edOpis.TabIndex = 9;
                edOpis.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                //event handlers
                btnDelete.Click += new EventHandler(owner.btnOmejitevBrisi_Click);
                btnEdit.Click += new EventHandler(owner.btnOmejitevEdit_Click);
                edOpis.GotFocus += new EventHandler(owner.edOmejitevOpis_GotFocus);
                edOpis.LostFocus += new EventHandler(owner.edOmejitevOpis_LostFocus);

                //init
                InitEdDesc();
            }

            /// <summary>
            /// Returns false when no type is set.
            /// </summary>
            public bool WildcardMatch(TLinkTag tag)
            {
                return type != null && type.WildcardMatch(tag);
            }
        }

        private List<TChunkConstraint> chunkConstraints;


        /// <summary>
        /// Runs the search in three steps: parse edited constraint descriptions, read the A to D
        /// criteria, then scan every chunk and list those that pass. Stops at the first description
        /// that cannot be parsed, leaving the previous results in the list.
        /// </summary>
        private void btnIsci_Click(object sender, EventArgs ae)
        {
            Color errorBackColor = Color.FromArgb(255, 226, 226);

            for (int r1i = 0; r1i < chunkConstraints.Count; r1i++)
            {
                TChunkConstraint r1 = chunkConstraints[r1i];
                string transcription = r1.edOpis.Text;
                // Parsing only when the text differs from the current type's string keeps a type
                // set through the dialog from being rebuilt from its own text.
                if (transcription != r1.type.ToString())
                {
                    LinkSearchForm.TLinkConstraintType type = LinkSearchForm.TLinkConstraintType.FromString(transcription);
                    if (type == null)
                    {
                        // Marks the bad row and moves focus to it so the user can see which
                        // description to correct.
                        panelOmejitve.ScrollControlIntoView(r1.panel);
                        r1.panel.BackColor = errorBackColor;
                        r1.edOpis.Focus();
                        Utils.ExclaimBox(this, string.Format(
                            "Invalid constraint description: \"{0}\".  " + 
                            "The description must be of one of the following forms: *:*, x:*, x:y, x:!y, !x:*, !x:y, " +
                            "where x is a link/chunk level name and y is a link/chunk type.", transcription),
                            "Invalid link/chunk description");
                        return;
                    }
                    else
                    {
                        r1.type = type;
                    }
                }
            }
            

            const int aA = 0, bB = 1, cC = 2, dD = 3;
            bool[] use = new bool[4];

            string[] names = new string[4] { "A", "B", "C", "D" };
            string[] msd = new string[4];
            string[] lema = new string[4];
            string[] surface = new string[4];
            string[] upos = new string[4];
            
            ComboBox[] cbMSD = new ComboBox[4] { cbMsdA, cbMsdB, cbMsdC, cbMsdD };
            ComboBox[] cbUPOS = new ComboBox[4] { cbUposA, cbUposB, cbUposC, cbUposD };
            TextBox[] edLema = new TextBox[4] { edLemaOd, edLemaDo, edLemaC, edLemaD };
            TextBox[] edSurface = new TextBox[4] { edSurfaceOd, edSurfaceDo, edSurfaceC, edSurfaceD };
            
            // A slot takes part in the search when any of its four fields is non-empty; a slot
            // with all fields blank gets no column and no word.
            for (int i = 0; i < 4; i++)
            {
                use[i] = false;

                msd[i] = cbMSD[i].Text;
                if (msd[i] != "") use[i] = true;
                lema[i] = edLema[i].Text;
                if (lema[i] != "") use[i] = true;
                surface[i] = edSurface[i].Text;
                if (surface[i] != "") use[i] = true;
                upos[i] = cbUPOS[i].Text;
                if (upos[i] != "") use[i] = true;
            }

            
            // Rows are reset to the normal background here, which also clears the error colour
            // left by an earlier failed parse.
            List<TChunkConstraint> effectiveChunkConstraints = new List<TChunkConstraint>();
            for (int r1i = 0; r1i < chunkConstraints.Count; r1i++)
            {
                TChunkConstraint r1 = chunkConstraints[r1i];
                r1.ReadControls();
                if (!r1.valid)
                {
                    r1.panel.BackColor = errorBackColor;
                }
                else
                {
                    effectiveChunkConstraints.Add(r1);
                    r1.panel.BackColor = panelOmejitev.BackColor;
                }
            }

            int numDesiredWords = 0;
            for (int i = 0; i < 4; i++) if (use[i]) numDesiredWords++;

            // All items and columns are rebuilt inside one BeginUpdate, so ResizeColumns below is
            // told not to start its own.
            lvResults.BeginUpdate();
            lvResults.Items.Clear();
            lvResults.Columns.Clear();

            AddColumn("Sentence");
            AddColumn("Type");
            AddColumn("Surface");
            // Three fixed columns come first, then one per used slot in A to D order, e.g. using A
            // and C gives Sentence, Type, Surface, A, C.
            for (int i = 0; i < 4; i++) if (use[i]) AddColumn(names[i]);
            
            foreach (TSentence2 sent in MainForm.g_MainForm.currentDoc.sents)
            {
                // Sentences with no links list are skipped entirely, including their chunks.
                if (sent.links == null) continue;

                int numWords = sent.words.Count;
                int numLinks = sent.links.Count;
                Dictionary<int, int>[] w2w = new Dictionary<int,int>[4];
                List<int>[] validWordIndexList = new List<int>[4];
                
                // For each slot, w2w collects the sentence word indexes that match every pattern
                // of that slot; it is used only as a set with key and value equal. An empty UPOS
                // pattern is skipped explicitly so it filters nothing.
                for (int i = 0; i < 4; i++)
                {
                    w2w[i] = new Dictionary<int,int>();
                    validWordIndexList[i] = new List<int>();
                    for (int w = 0; w < numWords; w++)
                    {
                        if (!LinkSearchForm.WildcardMatch(sent.words[w].surface, surface[i])) continue;
                        if (!LinkSearchForm.WildcardMatch(sent.words[w].ana, msd[i])) continue;
                        if (!LinkSearchForm.WildcardMatch(sent.words[w].lemma, lema[i])) continue;
                        if (upos[i] != null && upos[i] != "" && !LinkSearchForm.WildcardMatch(sent.words[w].upos, upos[i])) continue;
                        w2w[i].Add(w, w);
                        validWordIndexList[i].Add(w);
                    }
                }


                // Chunk type filter: with constraint rows present a chunk must match at least one
                // of them; with no rows every chunk passes.
                foreach (TChunk2 chunk in sent.chunks)
                {
                    bool skip = false;
                    foreach (TChunkConstraint tc in effectiveChunkConstraints)
                    {
                        if (tc.type.WildcardMatch(chunk.type, chunk.subType))
                        {
                            skip = true;
                            break;
                        }
                    }
                    if (effectiveChunkConstraints.Count > 0 && !skip) continue;


                    // chunkWordIndex maps a position inside the chunk to the sentence word index,
                    // and possibleChunkWordIndeses[j] lists the chunk positions whose word can
                    // fill slot j.
                    int cWords = chunk.words.Count;
                    int[] chunkWordIndex = new int[cWords];
                    List<int>[] possibleChunkWordIndeses = new List<int>[4];
                    for (int i = 0; i < 4; i++) possibleChunkWordIndeses[i] = new List<int>();

                    for (int i = 0; i < cWords; i++)
                    {
                        int widx = sent.GetWordIndex(chunk.words[i], false);
                        chunkWordIndex[i] = widx;
                        for (int j = 0; j < 4; j++)
                        {
                            // Only indexes of real words were put in w2w, so a chunk word whose
                            // index is negative never becomes a slot candidate.
                            if (w2w[j].ContainsKey(widx)) possibleChunkWordIndeses[j].Add(i);
                        }
                    }

                    // Looks for one choice of distinct chunk positions for the used slots, trying
                    // A, then B, C and D in nested loops. An unused slot runs its loop once with
                    // -1, which the duplicate checks ignore. For example, with A candidates {0, 1}
                    // and B candidates {0}, A = 0 clashes with B = 0, so A = 1 and B = 0 is
                    // accepted. A used slot with no candidates runs zero times, so the chunk
                    // fails; with no used slots the first pass succeeds and every chunk that
                    // passes the type filter is listed.
                    int[] combination = new int[4];
                    bool gotMatch = false;
                    for (int iA = 0; iA < (use[aA] ? possibleChunkWordIndeses[aA].Count : 1); iA++)
                    {
                        combination[aA] = use[aA] ? possibleChunkWordIndeses[aA][iA] : -1;
                        for (int iB = 0; iB < (use[bB] ? possibleChunkWordIndeses[bB].Count : 1); iB++)
                        {
                            combination[bB] = use[bB] ? possibleChunkWordIndeses[bB][iB] : -1;
                            if (combination[bB] >= 0 && combination[bB] == combination[aA]) continue;

                            for (int iC = 0; iC < (use[cC] ? possibleChunkWordIndeses[cC].Count : 1); iC++)
                            {
                                combination[cC] = use[cC] ? possibleChunkWordIndeses[cC][iC] : -1;
                                if (combination[cC] >= 0 && (combination[cC] == combination[aA] || combination[cC] == combination[bB])) continue;

                                for (int iD = 0; iD < (use[dD] ? possibleChunkWordIndeses[dD].Count : 1); iD++)
                                {
                                    combination[dD] = use[dD] ? possibleChunkWordIndeses[dD][iD] : -1;
                                    if (combination[dD] >= 0 && (combination[dD] == combination[aA] || combination[dD] == combination[bB] || combination[dD] == combination[cC])) continue;

                                    gotMatch = true;
                                    break;
                                }
                                if (gotMatch) break;
                            }
                            if (gotMatch) break;
                        }
                        if (gotMatch) break;
                    }
                    if (!gotMatch) continue;

                    // The row text is the sentence id; the Type column uses the configured type
                    // name when the settings know the type, otherwise the raw type, followed by
                    // the subtype.
                    ListViewItem lvi = new ListViewItem(sent.id); //sent number (string)
                    
                    TChunkType2 ct = TSaveSettings2.settings.GetChunkType(chunk.type);
                    lvi.SubItems.Add(string.Format("{0}:{1}", ct == null ? chunk.type : ct.typeName, chunk.subType));

                    // fullLine is the export row: the three visible cells, then for each used slot
                    // surface/lemma/MSD/UPOS/id, then the whole sentence. The list view shows only
                    // the surface for each slot.
                    List<string> fullLine = new List<string>();
                    
                    List<string> surfaces = new List<string>();
                    foreach (int w in chunkWordIndex)
                        surfaces.Add(w < 0 ? "<INVALID>" : sent.words[w].surface);
                    lvi.SubItems.Add(string.Join(" ", surfaces.ToArray()));

                    foreach (ListViewItem.ListViewSubItem lvsi in lvi.SubItems) fullLine.Add(lvsi.Text);
                    // Only the first combination found is shown, so when several word choices fit,
                    // a slot column shows the earliest one in loop order.
                    for (int i = 0; i < 4; i++) if (use[i])
                    {
                        // combination[i] is a chunk position, so it is mapped through
                        // chunkWordIndex to get the sentence word.
                        int w = chunkWordIndex[combination[i]];
                        string surf = sent.words[w].surface;
                        string lema2 = sent.words[w].lemma;
                        string ana = sent.words[w].ana;
                        string upos2 = sent.words[w].upos;
                        lvi.SubItems.Add(surf);
                        fullLine.Add(string.Format("{0}/{1}/{2}/{3}/{4}", surf, lema2, ana, upos2, sent.words[w].GetIdWithoutEyeOfGodSuffix()));
                    }
                    fullLine.Add(sent.GetSentenceSurfaceForSearchResults());
                    lvi.Tag = new TSearchResult(sent.id, chunk.id, fullLine);
                    
                    lvResults.Items.Add(lvi);
                }
            }

            ResizeColumns(lvResults, false);

            int numResults = lvResults.Items.Count;
            // Gives "1 result" but "0 results" and "2 results".
            labNumResults.Text = string.Format("{0} result{1}", numResults, numResults == 1 ? "" : "s");
            lvResults.EndUpdate();
        }

        private void lbResults_DoubleClick(object sender, EventArgs ea)
        {
        }

        /// <summary>
        /// Clears only the A to D fields; constraint rows and the current results stay.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs ea)
        {
            TextBox[] tbx = new TextBox[] 
            { 
                edLemaOd, edLemaDo, edLemaC, edLemaD,
                edSurfaceOd, edSurfaceDo, edSurfaceC, edSurfaceD
            };
            foreach (TextBox tb in tbx) tb.Text = "";

            ComboBox[] cbx = new ComboBox[] 
            {
                cbMsdA, cbMsdB, cbMsdC, cbMsdD, cbUposA, cbUposB, cbUposC, cbUposD
            };
            foreach (ComboBox cb in cbx) cb.Text = "";
        }
            
        /// <summary>
        /// Exports the whole sentences that hold at least one result, each once even when several
        /// of its chunks matched, in document order, not result order. Each sentence is cloned,
        /// serialised with SaveToXml and its element imported into a new document under a
        /// searchResults root, then written as UTF-8 with LF line ends and two-space indent.
        /// </summary>
        private void SaveAsXml(string fn)
        {
            Dictionary<string, string> sentIDs = new Dictionary<string, string>();

            foreach (ListViewItem lvi in lvResults.Items)
            {
                string sentenceId = ((TSearchResult)lvi.Tag).sentenceId;
                sentIDs[sentenceId] = "";
            }

            XmlDocument doc = new XmlDocument();
            XmlElement resultsRoot = doc.CreateElement("searchResults");
            doc.AppendChild(resultsRoot);

            foreach (TSentence2 sent in MainForm.g_MainForm.currentDoc.sents)
            {
                if (!sentIDs.ContainsKey(sent.id)) continue;

                TSentence2 sentSubset = sent.Clone(true);
                                            
                sentSubset.SaveToXml();

                XmlNode sentenceNodeSubset = doc.ImportNode(sentSubset.elt, true);

                resultsRoot.AppendChild(sentenceNodeSubset);
            }

            XmlWriterSettings settings = new XmlWriterSettings();

            settings.Encoding = Encoding.UTF8;
            settings.NewLineChars = "\n";
            settings.Indent = true;
            settings.IndentChars = "  ";
            settings.NewLineOnAttributes = false;

            XmlWriter wr = XmlWriter.Create(fn, settings);
            doc.Save(wr);
            wr.Close();
        }

        /// <summary>
        /// Writes a header of the list view column titles, each followed by a tab, then "Sentence
        /// Surface", which lines up with the extra last field in each row's tabSepLine. With slots
        /// A and C used, the header has five titles plus the sentence column, matching the six
        /// fields of each row.
        /// </summary>
        private void SaveAsTxt(string fn)
        {
            TextWriter wr = new StreamWriter(fn, false, Encoding.UTF8);

            foreach (ColumnHeader ch in lvResults.Columns)
            {
                wr.Write(ch.Text + "\t");
            }
            wr.WriteLine("Sentence Surface");

            foreach (ListViewItem lvi in lvResults.Items)
            {
                wr.WriteLine(((TSearchResult)lvi.Tag).tabSepLine);
            }

            wr.Close();
        }
        /// <summary>
        /// Kept in each result row's Tag: the ids used to jump to the chunk and the tab-joined
        /// export line built from the fullLine parts.
        /// </summary>
        class TSearchResult
        {
            public string sentenceId;
            public string chunkId;
            public string tabSepLine;

            public TSearchResult(string sentenceId_, string chunkId_, List<string> parts)
            {
                sentenceId = sentenceId_;
                chunkId = chunkId_;
                tabSepLine = string.Join("\t", parts.ToArray());
            }
        }

        /// <summary>
        /// The extension decides the format without regard to case, so "out.XML" is saved as XML
        /// and any other name as tab-separated text. Any exception from either export is reported
        /// in a message box with the file name and the exception text instead of ending the
        /// program.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs ea)
        {
            if (dlgSave.ShowDialog(this) != DialogResult.OK) return;
            string fn = dlgSave.FileName;
            try
            {
                if (fn.ToLower().EndsWith(".xml"))
                {
                    if (MainForm.g_MainForm.currentDoc.isConllDoc)
                    {
                        MessageBox.Show(this, "The current document is in the CONLL format, so saving search results to XML is not supported.",
                            "Save search results", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    SaveAsXml(fn);
                }
                else
                {
                    SaveAsTxt(fn);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(this, "Napaka pri izvažanju rezultatov iskanja v datoteko \"" + fn + "\":\n\n" + exc.ToString(),
                    "Izvoz rezultatov iskanja", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Vertical distance between constraint rows: template row height plus 4, so 21 + 4 = 25
        /// with the designer sizes.
        /// </summary>
        private int ChunkConstraintPanelDX
        {
            get { return panelOmejitev.Height + 4; }
        }
        /// <summary>
        /// The left margin of the constraint area, 8 in the designer, reused as the general spacing
        /// unit.
        /// </summary>
        private int SpaceUnit
        {
            get { return panelOmejitve.Left; }
        }

        /// <summary>
        /// Shows up to five rows plus the add button and scrolls the rest: two rows give 2 * 25 +
        /// 21 = 71, and ten rows are capped at 5 * 25 + 21 = 146. The result list is then moved
        /// under the area and resized to fill the space down to the bottom label.
        /// </summary>
        private void ResetPanelOmejitveHeight()
        {
            int newHeight = chunkConstraints.Count * ChunkConstraintPanelDX + btnOmejitevDodaj.Height;
            int maxHeight = 5 * ChunkConstraintPanelDX + btnOmejitevDodaj.Height;
            if (newHeight > maxHeight) newHeight = maxHeight;
            if (panelOmejitve.Height != newHeight) panelOmejitve.Height = newHeight;

            lvResults.Top = panelOmejitve.Bottom + SpaceUnit;
            ResizeLbResults();
        }

        /// <summary>
        /// The new row takes the add button's place and tab index, and the button moves down one
        /// row pitch. Layout is suspended while the row is built and positioned so the panel is not
        /// laid out in between.
        /// </summary>
        private void btnOmejitevDodaj_Click(object sender, EventArgs ea)
        {
            TChunkConstraint newConstraint = new TChunkConstraint();

            panelOmejitve.SuspendLayout();

            newConstraint.InitPanel(this);
            newConstraint.panel.Location = btnOmejitevDodaj.Location;
            newConstraint.panel.TabIndex = btnOmejitevDodaj.TabIndex;

            chunkConstraints.Add(newConstraint);

            panelOmejitve.Controls.Add(newConstraint.panel);
            btnOmejitevDodaj.Top += ChunkConstraintPanelDX;
            btnOmejitevDodaj.TabIndex += 1;

            ResetPanelOmejitveHeight();
            panelOmejitve.ResumeLayout();
            // Keeps the add button visible once the area has reached its height cap and scrolls.
            panelOmejitve.ScrollControlIntoView(btnOmejitevDodaj);
        }

        /// <summary>
        /// Finds the row by matching the sender with each row's delete button; a sender that
        /// matches no row does nothing.
        /// </summary>
        private void btnOmejitevBrisi_Click(object sender, EventArgs ea)
        {
            int index = 0;
            while (index < chunkConstraints.Count && sender != chunkConstraints[index].btnDelete) index++;
            if (index >= chunkConstraints.Count) return;

            panelOmejitve.SuspendLayout();
            // Rows below the removed one and the add button each move up one row pitch, so no gap
            // remains.
            for (int i = index + 1; i < chunkConstraints.Count; i++)
            {
                chunkConstraints[i].panel.Top -= ChunkConstraintPanelDX;
            }
            btnOmejitevDodaj.Top -= ChunkConstraintPanelDX;
            panelOmejitve.Controls.Remove(chunkConstraints[index].panel);
            chunkConstraints.RemoveAt(index);
            ResetPanelOmejitveHeight();
            panelOmejitve.ResumeLayout();
        }

        private void edOmejitevOpis_GotFocus(object sender, EventArgs e)
        {
            TextBox edOpis = (TextBox)sender;
            // The last argument is the display time in milliseconds, 86000000 ms or about 23.9
            // hours, so the hint stays while the box has focus and LostFocus hides it.
            toolTip1.Show("Valid forms: *:*, x:*, x:y, x:!y, !x:*, !x:y, where x is a chunk level name and y is a chunk type.",
                edOpis, 0, edOpis.Height, 86000000);
        }

        private void edOmejitevOpis_LostFocus(object sender, EventArgs e)
        {
            TextBox edOpis = (TextBox)sender;
            toolTip1.Hide(edOpis);
        }

        /// <summary>
        /// Parses any typed description first so the dialog opens with the edited type; text that
        /// does not parse is ignored here and the previous type is kept. When the dialog returns
        /// false the description is left as it is; otherwise it is rewritten from the row's type.
        /// </summary>
        private void btnOmejitevEdit_Click(object sender, EventArgs ea)
        {
            int index = 0;
            while (index < chunkConstraints.Count && sender != chunkConstraints[index].btnEdit) index++;
            if (index >= chunkConstraints.Count) return;

            TChunkConstraint chunkConstraint = chunkConstraints[index];

            string transcription = chunkConstraint.edOpis.Text;
            if (transcription != chunkConstraint.type.ToString())
            {
                LinkSearchForm.TLinkConstraintType type = LinkSearchForm.TLinkConstraintType.FromString(transcription);
                if (type != null)
                {
                    chunkConstraint.type = type;
                }
            }

            using (LinkConstraintForm linkConstraintForm = new LinkConstraintForm())
                if (!linkConstraintForm.Show(this, chunkConstraint.type, true)) return;

            chunkConstraint.InitEdDesc();
        }

        /// <summary>
        /// Fills the client width less a margin on each side and the height down to the bottom
        /// label less half a margin, both at least one spacing unit. With client width 728 and
        /// margin 8 the list is 712 wide.
        /// </summary>
        private void ResizeLbResults()
        {
            int spaceUnit = SpaceUnit;
            int width = ClientSize.Width - 2 * spaceUnit;
            if (width < spaceUnit) width = spaceUnit;
            int height = labBottom.Top - spaceUnit / 2 - lvResults.Top;
            if (height < spaceUnit) height = spaceUnit;
            lvResults.Size = new System.Drawing.Size(width, height);

        }

        private void ChunkSearchForm_Resize(object sender, EventArgs e)
        {
            ResizeLbResults();
            // The constraint area keeps the same width as the result list.
            panelOmejitve.Width = lvResults.Width;
        }

        /// <summary>
        /// Uses the first selected row: the main window first shows the sentence and then selects
        /// the chunk by id.
        /// </summary>
        private void lvResults_DoubleClick(object sender, EventArgs e)
        {
            ListViewItem selectedItem = null;
            if (lvResults.SelectedItems.Count > 0) selectedItem = lvResults.SelectedItems[0];
            if (selectedItem == null) return;

            TSearchResult tag = (TSearchResult)selectedItem.Tag;
            MainForm.g_MainForm.ShowSentence(tag.sentenceId);
            MainForm.g_MainForm.ShowChunk(tag.chunkId);
        }

        /// <summary>
        /// Resize all cells of lv to fit their contents
        /// </summary>
        private void ResizeColumns(ListView lv, bool doBeginUpdate = true)
        {
            Graphics g = lv.CreateGraphics();
            int numColumns = lv.Columns.Count;
            int[] maxWidth = new int[numColumns];
            // Prefixing "MMM" adds padding so text is not cut off at the column edge; headers are
            // measured too so a column is never narrower than its title.
            for (int i = 0; i < numColumns; i++) maxWidth[i] = (int)g.MeasureString("MMM" + lv.Columns[i].Text, lv.Font).Width;

            foreach (ListViewItem lvi in lv.Items)
            {
                for (int i = 0; i < numColumns; i++)
                {
                    // Reads one cell per column from each row; every row built by the search has
                    // exactly as many cells as there are columns.
                    string str = lvi.SubItems[i].Text;
                    int w = (int)g.MeasureString("MMM" + str, lv.Font).Width;
                    if (w > maxWidth[i]) maxWidth[i] = w;
                }
            }
            g.Dispose();

            if (doBeginUpdate) lv.BeginUpdate();
            for (int i = 0; i < numColumns; i++)
            {
                if (maxWidth[i] != lv.Columns[i].Width) lv.Columns[i].Width = maxWidth[i];
            }
            if (doBeginUpdate) lv.EndUpdate();
        }

        private void lvResults_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }










        private void btnOmejitevEdit_Click_1(object sender, EventArgs e)
        {

        }
    }
}
