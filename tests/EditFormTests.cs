using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SentenceMarkup.Tests
{
    /// <summary>
    /// Jobs 9 to 19: the sentence editor, opened from the main window as the user opens it.
    /// </summary>
    public class EditFormTests
    {
        static EditForm OpenEditor(string document = "example.xml", int sentence = 0)
        {
            string dir = TestEnv.NewFolder();
            MainForm mf = TestEnv.Start(dir, document);
            TestEnv.Find<ListBox>(mf, "lbSentences").SelectedIndex = sentence;
            mf.OpenEditor();
            return Globalno.editForms.Values.Single();
        }

        static TSentence2 Sent(EditForm editor)
        {
            return TestEnv.Get<TSentence2>(editor, "sent");
        }

        static TWordInSentence2 Word(EditForm editor, string surface)
        {
            return Sent(editor).words.Single(w => w.surface == surface && !w.isEyeOfGodAny);
        }

        /// <summary>
        /// The picture box point over the middle of the word (no zoom, no scrolling).
        /// </summary>
        static Point At(TWordInSentence2 word)
        {
            Rectangle rc = word.rcSurface;
            return new Point(rc.X + rc.Width / 2, rc.Y + rc.Height / 2);
        }

        static void Mouse(EditForm editor, string handler, Point p, int clicks = 1)
        {
            TestEnv.Call(editor, handler, TestEnv.Get<PictureBox>(editor, "pbMain"), new MouseEventArgs(MouseButtons.Left, clicks, p.X, p.Y, 0));
        }

        static void Drag(EditForm editor, Point from, Point to)
        {
            Mouse(editor, "pbMain_MouseDown", from);
            Mouse(editor, "pbMain_MouseMove", to);
            Mouse(editor, "pbMain_MouseUp", to);
        }

        static TLink2 Link(EditForm editor, string subType)
        {
            return Sent(editor).links.Single(l => l.subType == subType);
        }

        /// <summary>
        /// A point on the link's bar, a quarter of the way along.
        /// </summary>
        static Point On(TLink2 link)
        {
            return new Point((3 * link.xFrom + link.xTo) / 4, link.yBar);
        }

        static ToolStripMenuItem MenuItem(EditForm editor, string menu, string text)
        {
            // "tbbByChunkType:NE" is the button of the NE chunk level.
            ToolStripDropDownItem dropDown = menu.StartsWith("tbbByChunkType:")
                ? TestEnv.Get<System.Collections.Generic.Dictionary<string, ToolStripSplitButton>>(editor, "tbbByChunkType")[menu.Substring(15)]
                : TestEnv.Get<ToolStripDropDownItem>(editor, menu);
            return dropDown.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
        }

        static void Click(EditForm editor, string button)
        {
            TestEnv.Get<ToolStripItem>(editor, button).PerformClick();
        }

        static void Key(EditForm editor, char c)
        {
            TestEnv.Call(editor, "EditForm_KeyPress", editor, new KeyPressEventArgs(c));
        }

        [Fact]
        public void DoubleClickEditsTheWord()
        {
            EditForm editor = OpenEditor();
            TWordInSentence2 reads = Word(editor, "reads");
            using (new Dialogs(Dialogs.Press(DialogResult.Cancel)))
                Mouse(editor, "pbMain_MouseDown", At(reads), 2);
            Assert.Equal("read", reads.lemma);
            Assert.False(editor.dirty);

            using (new Dialogs(f =>
            {
                Assert.Equal("VERB", TestEnv.Find<ComboBox>(f, "cbUpos").Text);
                Assert.Contains("PROPN", TestEnv.Find<ComboBox>(f, "cbUpos").Items.Cast<string>());
                TestEnv.Find<TextBox>(f, "edLemma").Text = "peruse";
                TestEnv.Find<ComboBox>(f, "cbAna").Text = "Vmpr3p";
                TestEnv.Find<ComboBox>(f, "cbUpos").Text = "AUX";
                TestEnv.Find<Button>(f, "btnOk").PerformClick();
            }))
                Mouse(editor, "pbMain_MouseDown", At(reads), 2);
            Assert.Equal(new[] { "reads", "peruse", "Vmpr3p", "AUX" }, new[] { reads.surface, reads.lemma, reads.ana, reads.upos });
            Assert.Equal("UPosTag=AUX|Tense=Pres", reads.msd);
            Assert.True(editor.dirty);
            Assert.StartsWith("s1* - ", editor.Text);
        }

        [Fact]
        public void OnlyValuesFromTheListAreTakenWhenTheSettingsSaySo()
        {
            EditForm editor = OpenEditor();
            string list = Path.Combine(Path.GetDirectoryName(TSaveSettings2.GetFileName()), "values.txt");
            File.WriteAllLines(list, new[] { "Vmpr3s", "Ncsn" });
            TSaveSettings2.settings.fnMsdList = list;
            TSaveSettings2.settings.forceMsdFromList = true;
            TSaveSettings2.settings.InitMsdList();
            TWordInSentence2 book = Word(editor, "good");
            Action<Form> typeAndOk(string ana)
            {
                return f =>
                {
                    TestEnv.Find<ComboBox>(f, "cbAna").Text = ana;
                    TestEnv.Find<Button>(f, "btnOk").PerformClick();
                };
            }
            using (Dialogs d = new Dialogs(f => Assert.Equal(new[] { "Ncsn", "Vmpr3s" }, TestEnv.Find<ComboBox>(f, "cbAna").Items.Cast<string>()),
                typeAndOk("Agp"), Dialogs.Press(DialogResult.OK), typeAndOk("Ncsn")))
            {
                Mouse(editor, "pbMain_MouseDown", At(book), 2);
                Assert.Equal(4, d.Captions.Count); // the dialog twice, the refusal, the dialog again
            }
            Assert.Equal("Ncsn", book.ana);

            using (new Dialogs(typeAndOk("")))
                Mouse(editor, "pbMain_MouseDown", At(book), 2);
            Assert.Equal("", book.ana);

            // Refused twice, then cancelled: the dialogs that owned the message boxes are disposed,
            // so collecting them cannot lay out a dialog whose font is gone (under Mono that ends
            // the program, though the test host lets it pass).
            System.Collections.Generic.List<Form> refusing = new System.Collections.Generic.List<Form>();
            for (int i = 0; i < 2; i++)
                using (new Dialogs(f => { refusing.Add(f); typeAndOk("Agp")(f); }, Dialogs.Press(DialogResult.OK), Dialogs.Press(DialogResult.Cancel)))
                    Mouse(editor, "pbMain_MouseDown", At(book), 2);
            Assert.True(refusing.Count == 2 && refusing.All(f => f.IsDisposed));
            refusing.Clear();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.Equal("", book.ana);
        }

        [Fact]
        public void ExportWritesTheSentenceAtTheChosenResolution()
        {
            EditForm editor = OpenEditor();
            string png = Path.Combine(Path.GetDirectoryName(TSaveSettings2.GetFileName()), "s1.png");
            using (new Dialogs(Dialogs.ChooseFile(png), Dialogs.Press(DialogResult.Cancel)))
                TestEnv.Call(editor, "tbbExportImage_Click", null, EventArgs.Empty);
            Assert.False(File.Exists(png));

            TSentenceLayouter2 layouter = TestEnv.Get<TSentenceLayouter2>(editor, "layouter");
            ExportImageForm dialog = null;
            using (new Dialogs(Dialogs.ChooseFile(png), f =>
            {
                dialog = (ExportImageForm)f;
                TestEnv.Find<NumericUpDown>(f, "numDpi").Value = 300;
                TestEnv.Find<Button>(f, "btnOk").PerformClick();
            }))
                TestEnv.Call(editor, "tbbExportImage_Click", null, EventArgs.Empty);
            Assert.Equal(300, dialog.dpi);
            Assert.Equal((int)Math.Round(layouter.xMaxUsed * 300.0 / dialog.dpiOrig), dialog.cxOut);
            using (Bitmap bm = new Bitmap(png))
            {
                Assert.Equal(new Size(dialog.cxOut, dialog.cyOut), bm.Size);
                int dark = 0;
                for (int x = 0; x < bm.Width; x += 2)
                    for (int y = 0; y < bm.Height; y += 2)
                        if (bm.GetPixel(x, y).GetBrightness() < 0.3)
                            dark++;
                Assert.True(dark > 100); // words, labels and links
            }
        }
    
        [Fact]
        public void DisplayChoicesChangeWhatIsLaidOut()
        {
            EditForm editor = OpenEditor();
            TSentence2 sent = Sent(editor);
            TWordInSentence2 eye = sent.words.Single(w => w.isEyeOfGodUpper);
            Assert.False(Word(editor, "Anna").hasRcLemma);
            Assert.False(eye.hasRcUpos); // U is off: no UPOS box, not even under the source element

            Click(editor, "tbbShowLemma");
            Click(editor, "tbbShowUpos");
            Assert.True(Word(editor, "Anna").hasRcLemma);
            Assert.True(Word(editor, "Anna").hasRcUpos);
            Assert.False(eye.hasRcUpos);

            Assert.False(Link(editor, "ACT").isLaidOut);
            MenuItem(editor, "tbbLinksBelowMenu", "SRL").PerformClick();
            Assert.True(Link(editor, "ACT").isLaidOut);
            Assert.True(Link(editor, "ACT").isLowerLink);

            Assert.True(sent.chunks.Single(c => c.type == "NE").isLaidOut);
            MenuItem(editor, "tbbChunksMenu", "NE").PerformClick();
            Assert.False(sent.chunks.Single(c => c.type == "NE").isLaidOut);

            int smallEye = eye.rcSurface.Height;
            TestEnv.Get<ToolStripDropDownItem>(editor, "tbbEyeOfGod").DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == "Large image").PerformClick();
            Assert.Equal(TEyeDisplay.Big, TestEnv.Get<TEyeDisplay>(editor, "eyeAbove"));
            Assert.True(eye.rcSurface.Height > smallEye);
            TestEnv.Get<ToolStripDropDownItem>(editor, "tbbEyeOfGod").DropDownItems.OfType<ToolStripMenuItem>().Last(i => i.Text == "Line").PerformClick();
            Assert.Equal(TEyeDisplay.Line, TestEnv.Get<TEyeDisplay>(editor, "eyeBelow"));
        }

        [Fact]
        public void DraggingFromWordToWordAddsALink()
        {
            EditForm editor = OpenEditor();
            MenuItem(editor, "tbbAddUpperLinkMenu", "amod").Checked = true;
            Drag(editor, At(Word(editor, "Anna")), At(Word(editor, "good")));
            TLink2 added = Sent(editor).links.Last();
            Assert.Equal(new[] { "UD-SYN", "amod", "s1.t1", "s1.t4" }, new[] { added.type, added.subType, added.wFrom, added.wTo });
            Assert.True(added.selected);
            Assert.True(editor.dirty);

            int n = Sent(editor).links.Count;
            using (Dialogs d = new Dialogs(Dialogs.Press(DialogResult.No)))
            {
                Drag(editor, At(Word(editor, "good")), At(Word(editor, "Anna")));
                Assert.Equal(new[] { "Add new link" }, d.Captions);
            }
            Assert.Equal(n, Sent(editor).links.Count);
        }

        [Fact]
        public void LinksAreSelectedAndRetyped()
        {
            EditForm editor = OpenEditor();
            Mouse(editor, "pbMain_MouseDown", On(Link(editor, "nsubj")));
            Assert.Equal(new[] { "nsubj" }, Sent(editor).links.Where(l => l.selected).Select(l => l.subType));

            Key(editor, 'o'); // the shortcut key of obj
            Assert.Equal(2, Sent(editor).links.Count(l => l.subType == "obj"));
            Assert.True(editor.dirty);

            // A link's shortcut works also after another level's button was pressed last.
            TLink2 det = Link(editor, "det");
            Mouse(editor, "pbMain_MouseDown", On(det));
            ToolStripSplitButton np = TestEnv.Get<System.Collections.Generic.Dictionary<string, ToolStripSplitButton>>(editor, "tbbByChunkType")["NP"];
            np.PerformButtonClick();
            np.HideDropDown();
            Key(editor, 'm'); // nmod
            Assert.Equal("nmod", det.subType);
        }

        [Fact]
        public void DoubleClickRetypesTheLinkAndMarksTheSentenceChanged()
        {
            EditForm editor = OpenEditor();
            MenuItem(editor, "tbbAddUpperLinkMenu", "det").Checked = true;
            TLink2 link = Link(editor, "nsubj");
            Mouse(editor, "pbMain_MouseDown", On(link), 2);
            Assert.Equal("det", link.subType);
            Assert.True(editor.dirty);
        }

        [Fact]
        public void ALinkEndDraggedOntoTheSourceElementPointsAtTheSentence()
        {
            EditForm editor = OpenEditor();
            TLink2 link = Link(editor, "nsubj");
            TWordInSentence2 eye = Sent(editor).words.Single(w => w.isEyeOfGodUpper);
            Drag(editor, new Point(link.xFrom, link.yFrom - 1), At(eye));
            Assert.Equal("s1", link.wFrom);
            Assert.True(editor.dirty);
        }

        [Fact]
        public void ChunksAreAddedAndRetypedByTheLevelsRules()
        {
            EditForm editor = OpenEditor();
            TSentence2 sent = Sent(editor);
            Word(editor, "book").selected = true;
            Click(editor, "tbbAddChunk"); // Add on
            MenuItem(editor, "tbbByChunkType:NE", "LOC").PerformClick();
            Assert.Equal(new[] { "s1.t5" }, sent.chunks.Single(c => c.subType == "LOC").words);
            Assert.True(editor.dirty);

            // NE chunks may not overlap: the same word again is offered as a change of type.
            sent.UnselectAll();
            Word(editor, "Anna").selected = true;
            using (new Dialogs(Dialogs.Press(DialogResult.Yes)))
                MenuItem(editor, "tbbByChunkType:NE", "LOC").PerformClick();
            Assert.Equal(2, sent.chunks.Count(c => c.subType == "LOC"));
            Assert.DoesNotContain("PER", sent.chunks.Select(c => c.subType));

            // NE chunks are contiguous: a gap is filled only when the user agrees.
            sent.UnselectAll();
            Word(editor, "reads").selected = true;
            Word(editor, "good").selected = true;
            int n = sent.chunks.Count;
            using (new Dialogs(Dialogs.Press(DialogResult.Cancel)))
                MenuItem(editor, "tbbByChunkType:NE", "PER").PerformClick();
            Assert.Equal(n, sent.chunks.Count);
            using (new Dialogs(Dialogs.Press(DialogResult.Yes)))
                MenuItem(editor, "tbbByChunkType:NE", "PER").PerformClick();
            Assert.Equal(new[] { "s1.t2", "s1.t3", "s1.t4" }, sent.chunks.Single(c => c.subType == "PER").words);

            // NP chunks may nest but not overlap otherwise.
            sent.UnselectAll();
            Word(editor, "reads").selected = true;
            Word(editor, "a").selected = true;
            using (Dialogs d = new Dialogs(Dialogs.Press(DialogResult.OK)))
            {
                MenuItem(editor, "tbbByChunkType:NP", "NP").PerformClick();
                Assert.Equal(new[] { "Add new chunk" }, d.Captions);
            }
            Assert.Single(sent.chunks, c => c.type == "NP");

            // Words taken into an NE chunk leave the other NE chunks, not the NP chunk.
            sent.UnselectAll();
            Word(editor, "good").selected = true;
            Word(editor, "book").selected = true;
            MenuItem(editor, "tbbByChunkType:NE", "LOC").PerformClick();
            Assert.Equal(new[] { "s1.t2", "s1.t3" }, sent.chunks.Single(c => c.subType == "PER").words);
            Assert.Equal(new[] { "s1.t3", "s1.t4", "s1.t5" }, sent.chunks.Single(c => c.type == "NP").words);
        }

        [Fact]
        public void DeleteRemovesSelectedLinksAndChunksButNotWords()
        {
            EditForm editor = OpenEditor();
            TSentence2 sent = Sent(editor);
            Mouse(editor, "pbMain_MouseDown", On(Link(editor, "nsubj")));
            sent.chunks.Single(c => c.type == "NE").selected = true;
            TestEnv.Call(editor, "EditForm_KeyDown", editor, new KeyEventArgs(Keys.Delete));
            Assert.DoesNotContain("nsubj", sent.links.Select(l => l.subType));
            Assert.Single(sent.chunks);
            Assert.True(editor.dirty);

            Word(editor, "Anna").selected = true;
            int n = sent.links.Count;
            using (Dialogs d = new Dialogs(Dialogs.Press(DialogResult.OK)))
            {
                Click(editor, "tbbDelete");
                Assert.Equal(new[] { "Delete" }, d.Captions);
            }
            Assert.Equal(n, sent.links.Count);
        }

        [Fact]
        public void BoldTogglesTheSelectedWords()
        {
            EditForm editor = OpenEditor();
            TWordInSentence2 anna = Word(editor, "Anna");
            int width = anna.cxWord;
            Mouse(editor, "pbMain_MouseDown", At(anna));
            Mouse(editor, "pbMain_MouseUp", At(anna));
            Click(editor, "tbbBoldWords");
            Assert.True(anna.bold);
            Assert.True(TestEnv.Get<ToolStripButton>(editor, "tbbBoldWords").Checked);
            Assert.True(anna.cxWord > width);
            Click(editor, "tbbBoldWords");
            Assert.False(anna.bold);
        }

        [Fact]
        public void SaveWritesTheSentenceIntoTheXmlFile()
        {
            EditForm editor = OpenEditor();
            MainForm mf = MainForm.g_MainForm;
            string fn = TestEnv.Get<string>(mf, "fileName");
            string original = File.ReadAllText(fn);
            using (new Dialogs(f =>
            {
                TestEnv.Find<TextBox>(f, "edSurface").Text = "Hanna";
                TestEnv.Find<Button>(f, "btnOk").PerformClick();
            }))
                Mouse(editor, "pbMain_MouseDown", At(Word(editor, "Anna")), 2);
            Mouse(editor, "pbMain_MouseDown", On(Link(editor, "punct")));
            TestEnv.Call(editor, "EditForm_KeyDown", editor, new KeyEventArgs(Keys.Delete));
            Click(editor, "tbbSave");

            Assert.False(editor.dirty);
            Assert.Equal(original, File.ReadAllText(Path.ChangeExtension(fn, ".bak")));
            TDocument2 reread = new TDocument2();
            reread.InitFromXml(fn);
            Assert.Equal(" Hanna reads a good book .", reread.sents[0].GetSentenceSurfaceForSearchResults());
            Assert.DoesNotContain("punct", reread.sents[0].links.Select(l => l.subType));
            Assert.Equal(7, reread.sents[1].links.Count);
            Assert.Equal("[s1] Hanna reads a good book .", TestEnv.Find<ListBox>(mf, "lbSentences").Items[0].ToString());
        }

        [Fact]
        public void SaveReplacesTheCoNllURecord()
        {
            EditForm editor = OpenEditor("example.conllu");
            string fn = TestEnv.Get<string>(MainForm.g_MainForm, "fileName");
            string[] original = File.ReadAllLines(fn);
            MenuItem(editor, "tbbAddUpperLinkMenu", "amod").Checked = true;
            Mouse(editor, "pbMain_MouseDown", On(Link(editor, "det")), 2);
            Click(editor, "tbbSave");

            string[] saved = File.ReadAllLines(fn);
            Assert.Equal("3\ta\ta\tDET\tDi\t_\t4\tamod\t_\t_", saved[5]);
            Assert.Equal(original.Where((l, i) => i != 5), saved.Where((l, i) => i != 5));
        }

        [Fact]
        public void ACoNllUSentenceWithChunksIsSavedAsXmlAndTheOtherEditorsFollow()
        {
            EditForm first = OpenEditor("example.conllu");
            MainForm mf = MainForm.g_MainForm;
            string conllu = TestEnv.Get<string>(mf, "fileName");
            string original = File.ReadAllText(conllu);
            TestEnv.Find<ListBox>(mf, "lbSentences").SelectedIndex = 1;
            mf.OpenEditor();
            EditForm second = Globalno.editForms["c2"];

            Word(first, "book").selected = true;
            Click(first, "tbbAddChunk");
            MenuItem(first, "tbbByChunkType:NE", "PER").PerformClick();
            using (Dialogs d = new Dialogs(Dialogs.Press(DialogResult.Yes)))
            {
                Click(first, "tbbSave");
                Assert.Equal(new[] { "Error saving to CONLL" }, d.Captions);
            }
            string xml = Path.ChangeExtension(conllu, ".xml");
            Assert.Equal(xml, TestEnv.Get<string>(mf, "fileName"));
            Assert.Equal(xml, TestEnv.Get<string>(second, "fileName"));

            MenuItem(second, "tbbAddUpperLinkMenu", "amod").Checked = true;
            Mouse(second, "pbMain_MouseDown", On(Link(second, "det")), 2);
            Click(second, "tbbSave");
            Assert.Equal(original, File.ReadAllText(conllu));
            TDocument2 reread = new TDocument2();
            reread.InitFromXml(xml);
            Assert.Equal("s1.t4", reread.sentsById["c1"].chunks.Single().words.Single().Replace("c1.4", "s1.t4"));
            Assert.Contains("amod", reread.sentsById["c2"].links.Select(l => l.subType));
        }

        [Fact]
        public void ZoomedAndScrolledTheClickHitsWhatIsDrawnThere()
        {
            EditForm editor = OpenEditor();
            editor.ClientSize = new Size(250, 300);
            TestEnv.Set(editor, "zoomLevel", -5); // larger
            TestEnv.Call(editor, "RefreshNow");
            HScrollBar sb = TestEnv.Get<HScrollBar>(editor, "sbBottom");
            Assert.True(sb.Visible);
            sb.Value = 60;
            TestEnv.Get<VScrollBar>(editor, "sbMain").Value = 100;
            int xScroll = (int)TestEnv.Call(editor, "GetXScrollOfs"), yScroll = (int)TestEnv.Call(editor, "GetYScrollOfs");
            Assert.True(xScroll > 0 && yScroll > 0);
            double zoom = Math.Pow(1.1, -5);
            TWordInSentence2 reads = Word(editor, "reads");
            // Where the hit test puts the middle of the word: (p - scroll) / zoom.
            Point p = new Point((int)((At(reads).X - xScroll) / zoom), (int)((At(reads).Y - yScroll) / zoom));
            Bitmap drawn = TestEnv.Get<Bitmap>(editor, "bmOffscreen");
            Color c = drawn.GetPixel(p.X, p.Y);
            Assert.True(c.B > c.R + 30, c.ToString()); // inside the blue word box

            Mouse(editor, "pbMain_MouseDown", p);
            Assert.True(reads.selected);
        }

        [Fact]
        public void DraggingPastTheEdgeScrollsAndTheWheelScrollsAlongTheRow()
        {
            EditForm editor = OpenEditor();
            editor.ClientSize = new Size(250, 300);
            TestEnv.Call(editor, "RefreshNow");
            HScrollBar sb = TestEnv.Get<HScrollBar>(editor, "sbBottom");
            Assert.True(sb.Visible);
            TestEnv.Call(editor, "pbMain_MouseWheel", editor, new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
            Assert.True(sb.Value > 0);

            sb.Value = 0;
            PictureBox pb = TestEnv.Get<PictureBox>(editor, "pbMain");
            Mouse(editor, "pbMain_MouseDown", At(Word(editor, "Anna")));
            Cursor.Position = pb.PointToScreen(new Point(pb.ClientSize.Width + 20, 10));
            TestEnv.Call(editor, "dragTimer_Tick", null, EventArgs.Empty);
            Assert.Equal(19, sb.Value);
        }

        [Fact]
        public void ClosingAChangedEditorAsksFirst()
        {
            EditForm editor = OpenEditor();
            TestEnv.Call(editor, "SetDirty");
            using (new Dialogs(Dialogs.Press(DialogResult.Cancel)))
                editor.Close();
            Assert.True(editor.Visible);
            using (new Dialogs(Dialogs.Press(DialogResult.No)))
                editor.Close();
            Assert.True(editor.IsDisposed);
            Assert.Empty(Globalno.editForms);
        }
    }
}
