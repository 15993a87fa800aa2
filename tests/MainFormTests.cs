/*
 * Drives the main window through TestEnv: each test starts it on a new folder, reaches controls by
 * name, calls event handlers by name, and answers message boxes and modal forms inside a Dialogs
 * scope that also records captions. Covered are opening XML and CoNLL-U files, filling in missing
 * IDs, keeping the open document after a read error, one editor per sentence, the settings dialog,
 * link and chunk search with saving and jumping to a hit, and closing with unsaved editors. Open
 * editors live in the shared Globalno.editForms dictionary keyed by sentence id, which several
 * tests check after closing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SentenceMarkup.Tests
{
    /// <summary>
    /// Jobs 3 to 8: the main window and what it starts.
    /// </summary>
    public class MainFormTests
    {
        [Fact]
        public void OpenListsTheSentencesAndDrawsTheSelectedOne()
        {
            string dir = TestEnv.NewFolder();
            MainForm mf = TestEnv.Start(dir, "example.xml");
            ListBox lb = TestEnv.Find<ListBox>(mf, "lbSentences");
            // Each list entry is the sentence id in brackets followed by its tokens.
            Assert.Equal(new[] { "[s1] Anna reads a good book .", "[s2] Ljubljana is a city in Slovenia ." }, lb.Items.Cast<object>().Select(o => o.ToString()));
            // A different image size after selecting the second sentence shows the picture was
            // redrawn for it.
            Size drawn = TestEnv.Find<PictureBox>(mf, "pbSentence").Image.Size;

            lb.SelectedIndex = 1;
            Assert.NotEqual(drawn, TestEnv.Find<PictureBox>(mf, "pbSentence").Image.Size);

            // Opening a second file replaces the document; CoNLL-U sentence ids come out as c1, c2
            // and so on.
            mf.OpenDocument(Path.Combine(dir, "example.conllu"));
            Assert.True(mf.currentDoc.isConllDoc);
            Assert.Equal("[c1] Anna reads a book .", lb.Items[0].ToString());
            Assert.Equal("UD-SYN", mf.currentDoc.sents[0].links.Single(l => l.wFrom == "c1").type); // the root link
        }

        [Fact]
        public void MissingIdsAreFilledInSavedAndReported()
        {
            string dir = TestEnv.NewFolder();
            string fn = Path.Combine(dir, "noids.xml");
            // The first sentence and all tokens lack xml:id, while the second sentence already has
            // s1.
            string original = "<text><p><s><w>Hello</w><pc>!</pc></s><s xml:id=\"s1\"><w>Bye</w></s></p></text>";
            File.WriteAllText(fn, original);
            MainForm mf = TestEnv.Start(dir, null);
            // Press(OK) answers the message box that OpenDocument shows, and its caption is
            // recorded.
            using (Dialogs d = new Dialogs(Dialogs.Press(DialogResult.OK)))
            {
                mf.OpenDocument(fn);
                Assert.Equal(new[] { "Missing IDs" }, d.Captions);
            }
            // The unnamed sentence gets s2, the next id not yet used, and its tokens get the
            // sentence id plus .t and their position.
            Assert.Equal(new[] { "s2", "s1" }, mf.currentDoc.sents.Select(s => s.id));
            string saved = File.ReadAllText(fn);
            Assert.Contains("<w xml:id=\"s2.t1\">Hello</w>", saved);
            Assert.Contains("<pc xml:id=\"s2.t2\">!</pc>", saved);
            // The file is rewritten in place, and its content before the rewrite is kept beside it
            // with a .bak extension.
            Assert.Equal(original, File.ReadAllText(Path.Combine(dir, "noids.bak")));
        }

        [Fact]
        public void AReadErrorKeepsTheOpenDocument()
        {
            string dir = TestEnv.NewFolder();
            MainForm mf = TestEnv.Start(dir, "example.xml");
            TDocument2 doc = mf.currentDoc;
            // Content that OpenDocument rejects, reporting it in exactly one message box.
            File.WriteAllText(Path.Combine(dir, "bad.xml"), "<text><s xml:id=\"x\"><w xml:id=\"x1\" ana=\"Ncmsn\">a</w></s></text>");
            using (Dialogs d = new Dialogs(Dialogs.Press(DialogResult.OK)))
            {
                mf.OpenDocument(Path.Combine(dir, "bad.xml"));
                Assert.Single(d.Captions);
            }
            // The failed open leaves both the document object and the two listed sentences
            // untouched.
            Assert.Same(doc, mf.currentDoc);
            Assert.Equal(2, TestEnv.Find<ListBox>(mf, "lbSentences").Items.Count);
        }

        [Fact]
        public void ASentenceHasOneEditor()
        {
            string dir = TestEnv.NewFolder();
            MainForm mf = TestEnv.Start(dir, "example.xml");
            mf.OpenEditor();
            // With nothing chosen, the editor opens for the first sentence and is registered under
            // its id.
            EditForm editor = Globalno.editForms["s1"];
            Assert.True(editor.Visible);
            // A second request for the same sentence reuses its editor instead of adding one.
            mf.OpenEditor();
            Assert.Same(editor, Globalno.editForms.Values.Single());

            // Closing the editor removes its entry from the dictionary.
            editor.Close();
            Assert.Empty(Globalno.editForms);
        }

        [Fact]
        public void SettingsAreSavedAndOpenEditorsFollow()
        {
            string dir = TestEnv.NewFolder();
            MainForm mf = TestEnv.Start(dir, "example.xml");
            mf.OpenEditor();
            EditForm editor = Globalno.editForms["s1"];
            Form dialog = null;
            bool newLevelOnTop = false;
            // The callback gets the settings form once it is shown; since the form is modal, every
            // step inside runs while mnuSettings_Click is still waiting.
            using (new Dialogs(f =>
            {
                dialog = f;
                TSaveSettings2 edited = TestEnv.Get<TSaveSettings2>(f, "settings");
                edited.GetLinkType("UD-SYN").AddSubType("xcomp", "x", Color.Red);
                ListView levels = TestEnv.Find<ListView>(f, "lvTypes");
                // With no level selected, the new level goes at the start of both the list and the
                // settings data.
                levels.SelectedItems.Clear();
                TestEnv.Call(f, "tbbAddType_Click", null, EventArgs.Empty);
                newLevelOnTop = edited.lts[0] == levels.Items[0].Tag;
                TestEnv.Find<Button>(f, "btnOk").PerformClick();
            }))
                TestEnv.Call(mf, "mnuSettings_Click", null, EventArgs.Empty);
            Assert.True(dialog.IsDisposed); // its message boxes and file dialogs go with it
            Assert.True(newLevelOnTop); // added with nothing selected: first in the list and in the data

            // After OK, the global settings hold the new subtype and it has been written to the
            // settings file.
            Assert.NotNull(TSaveSettings2.settings.GetLinkSubType("UD-SYN", "xcomp"));
            Assert.Contains("name=\"xcomp\"", File.ReadAllText(TSaveSettings2.GetFileName()));
            // Open editors rebuild their upper-link menu from the new settings.
            ToolStripSplitButton upperMenu = TestEnv.Get<ToolStripSplitButton>(editor, "tbbAddUpperLinkMenu");
            Assert.Contains("xcomp", upperMenu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
        }

        [Fact]
        public void LinkSearchFindsSavesAndShowsTheLink()
        {
            string dir = TestEnv.NewFolder();
            MainForm mf = TestEnv.Start(dir, "example.xml");
            TestEnv.Call(mf, "mnuSearchLinks_Click", null, EventArgs.Empty);
            LinkSearchForm ls = LinkSearchForm.g_LinkSearchForm;
            // One surface filter and one UPOS filter, then a single constraint row added to the
            // panel.
            TestEnv.Find<TextBox>(ls, "edSurfaceDo").Text = "book";
            TestEnv.Find<ComboBox>(ls, "cbUposA").Text = "VERB";
            TestEnv.Call(ls, "btnOmejitevDodaj_Click", null, EventArgs.Empty);
            Panel row = (Panel)TestEnv.Find<Panel>(ls, "panelOmejitve").Controls.Cast<Control>().OfType<Panel>().Single();
            foreach (string cb in new[] { "cbOmejitevObstaja", "cbOmejitevOd" })
                ((ComboBox)row.Controls[cb]).SelectedIndex = 0; // exists, A
            ((ComboBox)row.Controls["cbOmejitevDo"]).SelectedIndex = 1; // B
            Form dialog = null;
            using (new Dialogs(f =>
            {
                dialog = f;
                Assert.True(TestEnv.Find<RadioButton>(f, "rbAny").Checked); // a new constraint is "any"
                TestEnv.Find<ComboBox>(f, "cbType").SelectedItem = "UD-SYN";
                TestEnv.Find<ComboBox>(f, "cbSubtype").SelectedItem = "obj";
                TestEnv.Find<RadioButton>(f, "rbXY").Checked = true;
                TestEnv.Find<Button>(f, "btnOk").PerformClick();
            }))
                ((Button)row.Controls["btnOmejitevEdit"]).PerformClick();
            Assert.True(dialog.IsDisposed);
            // The row shows the chosen constraint as type:subtype.
            Assert.Equal("UD-SYN:obj", ((TextBox)row.Controls["edOmejitevOpis"]).Text);
            TestEnv.Call(ls, "btnIsci_Click", null, EventArgs.Empty);

            ListView results = TestEnv.Find<ListView>(ls, "lvResults");
            // Columns are sentence id, the two words, and every link between them as lowercase
            // type:subtype.
            Assert.Equal(new[] { "s1", "reads", "book", "srl:PAT, ud-syn:obj" }, results.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
            Assert.Single(results.Items);

            string txt = Path.Combine(dir, "results.txt");
            using (new Dialogs(Dialogs.ChooseFile(txt)))
                TestEnv.Call(ls, "btnSave_Click", null, EventArgs.Empty);
            // The hit is on the file's second line, tab-separated: sentence id, each word as
            // surface/lemma/msd/upos/id, the links, then the sentence text.
            Assert.StartsWith("s1\treads/read/Vmpr3s/VERB/s1.t2\tbook/book/Ncsn/NOUN/s1.t5\tsrl:PAT, ud-syn:obj\t Anna reads a good book .", File.ReadAllLines(txt)[1]);
            string xml = Path.Combine(dir, "results.xml");
            using (new Dialogs(Dialogs.ChooseFile(xml)))
                TestEnv.Call(ls, "btnSave_Click", null, EventArgs.Empty);
            // Saving to .xml writes a document that reads back in and holds only the sentences
            // with hits.
            TDocument2 saved = new TDocument2();
            saved.InitFromXml(xml);
            Assert.Equal(new[] { "s1" }, saved.sents.Select(s => s.id));
            string conllu = Path.Combine(dir, "results.conllu"); // s1 has chunks: not CoNLL-U
            // Answered in order: the file chooser first, then the error message box.
            using (Dialogs d = new Dialogs(Dialogs.ChooseFile(conllu), Dialogs.Press(DialogResult.OK)))
            {
                TestEnv.Call(ls, "btnSave_Click", null, EventArgs.Empty);
                Assert.Equal("Error saving to CONLL", d.Captions.Last());
            }
            // The failed CoNLL-U save leaves no file behind.
            Assert.False(File.Exists(conllu));

            // Selecting the other sentence first proves that the double-click moves the selection.
            TestEnv.Find<ListBox>(mf, "lbSentences").SelectedIndex = 1;
            results.Items[0].Selected = true;
            TestEnv.Call(ls, "lvResults_DoubleClick", null, EventArgs.Empty);
            TSentence2 shown = mf.currentDoc.sents[0];
            Assert.Same(shown, TestEnv.Find<ListBox>(mf, "lbSentences").SelectedItem);
            // The jump marks as selected exactly the links between the hit's two words.
            Assert.Equal(new[] { "obj", "PAT" }, shown.links.Where(l => l.selected).Select(l => l.subType));
        }

        [Fact]
        public void ChunkSearchFindsAndShowsTheChunk()
        {
            string dir = TestEnv.NewFolder();
            MainForm mf = TestEnv.Start(dir, "example.xml");
            TestEnv.Call(mf, "mnuSearchChunks_Click", null, EventArgs.Empty);
            ChunkSearchForm cs = ChunkSearchForm.g_ChunkSearchForm;
            // The trailing * makes this a prefix match on the surface.
            TestEnv.Find<TextBox>(cs, "edSurfaceOd").Text = "Slov*";
            TestEnv.Call(cs, "btnIsci_Click", null, EventArgs.Empty);

            ListView results = TestEnv.Find<ListView>(cs, "lvResults");
            // Columns are sentence id, chunk type:subtype, and the chunk's surface text.
            Assert.Equal(new[] { "s2", "NE:LOC", "Slovenia", "Slovenia" }, results.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
            Assert.Single(results.Items);

            results.Items[0].Selected = true;
            TestEnv.Call(cs, "lvResults_DoubleClick", null, EventArgs.Empty);
            TSentence2 shown = mf.currentDoc.sents[1];
            Assert.Same(shown, TestEnv.Find<ListBox>(mf, "lbSentences").SelectedItem);
            // The selected chunk is identified by its token ids.
            Assert.Equal(new[] { "s2.t6" }, shown.chunks.Single(c => c.selected).words);
        }

        [Fact]
        public void ClosingTheMainWindowAsksEachChangedEditorFirst()
        {
            string dir = TestEnv.NewFolder();
            MainForm mf = TestEnv.Start(dir, "example.xml");
            mf.OpenEditor();
            EditForm editor = Globalno.editForms["s1"];
            // SetDirty marks the editor as having unsaved changes, so closing asks about it.
            TestEnv.Call(editor, "SetDirty");
            // Cancel on the editor's question stops the whole close: the main window and the
            // editor both stay open.
            using (Dialogs d = new Dialogs(Dialogs.Press(DialogResult.Cancel)))
            {
                mf.Close();
                Assert.Equal(new[] { "Editing sentence s1" }, d.Captions);
            }
            Assert.False(mf.IsDisposed);
            Assert.True(editor.Visible);

            // No closes without saving, disposing the editor and clearing the dictionary.
            using (new Dialogs(Dialogs.Press(DialogResult.No)))
                mf.Close();
            Assert.True(mf.IsDisposed);
            Assert.True(editor.IsDisposed);
            Assert.Empty(Globalno.editForms);
        }
    
        [Fact]
        public void LinkSearchSkipsAConstraintRowThatIsNotFilledIn()
        {
            string dir = TestEnv.NewFolder();
            MainForm mf = TestEnv.Start(dir, "example.xml");
            // Created and shown directly rather than through the menu handler.
            LinkSearchForm ls = new LinkSearchForm();
            ls.Show(mf);
            TestEnv.Find<ComboBox>(ls, "cbUposA").Text = "PROPN";
            // The added constraint row is left unfilled; the search ignores it and marks the row
            // with a different background.
            TestEnv.Call(ls, "btnOmejitevDodaj_Click", null, EventArgs.Empty);
            TestEnv.Call(ls, "btnIsci_Click", null, EventArgs.Empty);
            Panel row = TestEnv.Find<Panel>(ls, "panelOmejitve").Controls.OfType<Panel>().Single();
            Assert.NotEqual(TestEnv.Get<Panel>(ls, "panelOmejitev").BackColor, row.BackColor);
            Assert.Equal(3, TestEnv.Find<ListView>(ls, "lvResults").Items.Count); // Anna, Ljubljana, Slovenia
        }

        [Fact]
        public void ChunkSearchClearEmptiesEveryFilter()
        {
            string dir = TestEnv.NewFolder();
            MainForm mf = TestEnv.Start(dir, "example.xml");
            ChunkSearchForm cs = new ChunkSearchForm();
            cs.Show(mf);
            ListView results = TestEnv.Find<ListView>(cs, "lvResults");
            // Two filters that together match no chunk, so the first search is empty.
            TestEnv.Find<ComboBox>(cs, "cbUposB").Text = "PROPN";
            TestEnv.Find<ComboBox>(cs, "cbMsdA").Text = "Ncsn";
            TestEnv.Call(cs, "btnIsci_Click", null, EventArgs.Empty);
            Assert.Empty(results.Items);
            TestEnv.Call(cs, "btnClear_Click", null, EventArgs.Empty);
            TestEnv.Call(cs, "btnIsci_Click", null, EventArgs.Empty);
            // After Clear no filter remains, so the search lists every chunk in the document.
            Assert.Equal(5, results.Items.Count);
        }
    }
}
