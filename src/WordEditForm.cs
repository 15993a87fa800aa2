using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SentenceMarkup
{
    /// <summary>
    /// Edits a word's surface, lemma, ana and UPOS. The word is changed only when the dialog ends
    /// with OK.
    /// </summary>
    public partial class WordEditForm : Form
    {
        WordEditForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns true when OK was pressed and the word was changed.
        /// </summary>
        public static bool Show(IWin32Window owner, TWordInSentence2 word)
        {
            using (WordEditForm form = new WordEditForm())
            {
                form.edSurface.Text = word.GetProp(TWordProperty2.Surface);
                form.edLemma.Text = word.GetProp(TWordProperty2.Lemma);
                // Ana values are offered from the value list of the settings, UPOS values from the
                // open document.
                form.cbAna.Items.AddRange(TSaveSettings2.settings.msdList.ToArray());
                form.cbAna.Text = word.GetProp(TWordProperty2.Ana);
                List<string> uposValues = new List<string>(MainForm.g_MainForm.currentDoc.uposValues);
                uposValues.Remove("");
                uposValues.Sort();
                form.cbUpos.Items.AddRange(uposValues.ToArray());
                form.cbUpos.Text = word.GetProp(TWordProperty2.Upos);
                if (form.ShowDialog(owner) != DialogResult.OK)
                    return false;

                word.SetProp(TWordProperty2.Surface, form.edSurface.Text);
                word.SetProp(TWordProperty2.Lemma, form.edLemma.Text);
                word.SetProp(TWordProperty2.Ana, form.cbAna.Text);
                word.SetProp(TWordProperty2.Upos, form.cbUpos.Text);
                return true;
            }
        }

        /// <summary>
        /// With "allow only values from this list" on in the settings, an ana value outside the
        /// value list keeps the dialog open; an empty value is allowed.
        /// </summary>
        void btnOk_Click(object sender, EventArgs e)
        {
            TSaveSettings2 s = TSaveSettings2.settings;
            if (s.forceMsdFromList && cbAna.Text != "" && !s.msdHash.ContainsKey(cbAna.Text))
            {
                Utils.ExclaimBox(this, string.Format("\"{0}\" is not in the list of values ({1}), and only values from this list may be used.", cbAna.Text, s.fnMsdList), "Edit word");
                cbAna.Focus();
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
