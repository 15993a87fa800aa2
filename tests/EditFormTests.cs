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
    }
}
