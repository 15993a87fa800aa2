/*
 * Lays out the first sentence of a fresh copy of the example document with fixed settings, then
 * checks the layout in two ways: a click just inside a link's label, above or below the sentence,
 * must hit that link, and the red line drawn while a link is being added must cross the gap
 * between its two words but stay out of their boxes. LayOut fills the static sent and g fields, so
 * each test calls it before reading them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace SentenceMarkup.Tests
{
    /// <summary>
    /// The sentence drawing that the main window, the editor and the exports share: what is drawn
    /// where, and what a click there hits.
    /// </summary>
    public class LayouterTests
    {
        /// <summary>
        /// Set by LayOut; the tests read word boxes and link coordinates from it once Layout has
        /// run.
        /// </summary>
        static TSentence2 sent;
        /// <summary>
        /// The same Graphics the layouter was built with, so label sizes measured here agree with
        /// the ones it used.
        /// </summary>
        static Graphics g;

        static TSentenceLayouter2 LayOut()
        {
            // Reads example.xml from a new folder, so every call starts from an unchanged
            // document.
            TSaveSettings2.LoadSettings(Path.Combine(TestEnv.Examples, "settings.xml"));
            TDocument2 doc = new TDocument2();
            doc.InitFromXml(Path.Combine(TestEnv.NewFolder(), "example.xml"));
            sent = doc.sents[0];
            g = Graphics.FromImage(new Bitmap(10, 10));
            TSentenceLayouter2 layouter = new TSentenceLayouter2(1000, 500, new Font("DejaVu Sans", 10), g, new Bitmap(32, 32),
                "UD-SYN", "SRL", new List<string> { "NP", "NE" }, TSentenceLayouter2.ShowLemmas.No, TSentenceLayouter2.ShowAna.No,
                TSentenceLayouter2.ShowUpos.No, TEyeDisplay.Small, TEyeDisplay.Small, null, null);
            layouter.Layout(sent);
            return layouter;
        }

        [Fact]
        public void ALinkIsHitOnItsLabelAboveAndBelowTheSentence()
        {
            TSentenceLayouter2 layouter = LayOut();
            foreach (string subType in new[] { "nsubj", "ACT" })
            {
                TLink2 link = sent.links.Single(l => l.subType == subType);
                SizeF label = g.MeasureString(link.subType, layouter.font);
                // Under links get their label below yBar, the others above it, so this lands
                // mid-label: with yBar 200 and a label 16 high, 209 below or 191 above.
                float y = link.isUnderLink ? link.yBar + 1 + label.Height / 2 : link.yBar - 1 - label.Height / 2;
                // Link midpoint plus half the label width minus 2 is just inside the label's right
                // edge, given a label centred on the link.
                TSentHitTest ht = layouter.HitTest(0.5f * (link.xFrom + link.xTo) + label.Width / 2 - 2, y, false, 1);
                Assert.Equal(TSentHitTestType.Link, ht.type);
                Assert.Equal(link.linkIdx, ht.linkIdx);
            }
        }

        [Fact]
        public void TheLinkBeingAddedIsNotDrawnOverTheTwoWords()
        {
            TSentenceLayouter2 layouter = LayOut();
            int from = sent.words.FindIndex(w => w.surface == "Anna"), to = sent.words.FindIndex(w => w.surface == "book");
            // Sized to the area the layout used, so every word box lies inside the bitmap.
            using (Bitmap bm = new Bitmap(layouter.xMaxUsed, layouter.yMaxUsed))
            using (Graphics gb = Graphics.FromImage(bm))
            {
                gb.Clear(Color.White);
                // addLinkFrom and addLinkTo make Draw add the line of a link still being created
                // between those two words.
                layouter.Draw(gb, new TSentDrawExtra { addLinkFrom = from, addLinkTo = to });
                foreach (int i in new[] { from, to })
                {
                    // Shrunk by 3 pixels so anti-aliased edges of the line near a box do not count
                    // as red inside it.
                    Rectangle box = Utils.InflateRect(sent.words[i].rcWordTotal, -3);
                    for (int x = box.Left; x < box.Right; x++)
                        for (int y = box.Top; y < box.Bottom; y++)
                        {
                            Color c = bm.GetPixel(x, y);
                            Assert.False(c.R > 200 && c.G < 80 && c.B < 80, "red inside " + sent.words[i].surface);
                        }
                }
                // Halfway between the two word boxes, at the first word's vertical centre, the
                // line must show as red.
                Color middle = bm.GetPixel((sent.words[from].rcWordTotal.Right + sent.words[to].rcWordTotal.Left) / 2, sent.words[from].rcWordTotal.Top + sent.words[from].rcWordTotal.Height / 2);
                Assert.True(middle.R > 200 && middle.G < 80, "the red line runs between the words");
            }
        }
    }
}
