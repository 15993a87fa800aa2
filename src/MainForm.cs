using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace SentenceMarkup
{
  /// <summary>
  /// The main window: the open document's sentences in a list, the selected one drawn below it,
  /// and the menus that open documents, sentence editors, the searches and the settings.
  /// </summary>
  public partial class MainForm : Form
  {
    public static MainForm g_MainForm;

    internal TDocument2 currentDoc = new TDocument2(); // never null: empty until a document is opened
    string fileName = "";
    string baseCaption;
    TSentence2 currentSent;

    // Display choices for the drawing here and for new sentence editors.
    string upperLinkType;
    string lowerLinkType;
    List<string> displayedChunkTypes;
    TEyeDisplay eyeAbove = TEyeDisplay.Small;
    TEyeDisplay eyeBelow = TEyeDisplay.Small;

    public MainForm()
    {
      // Set first: the settings and the document may show message boxes owned by this window.
      g_MainForm = this;
      InitializeComponent();
      baseCaption = Text;
      TSaveSettings2.LoadSettings();
      InitDisplayChoices();
    }

    /// <summary>
    /// Above: the CoNLL-U relations for a CoNLL-U document, else the first link type of the
    /// settings. Below: nothing. Chunks: every chunk type of the settings.
    /// </summary>
    void InitDisplayChoices()
    {
      TSaveSettings2 s = TSaveSettings2.settings;
      upperLinkType = currentDoc.isConllDoc ? TSaveSettings2.ConllLinkType : s.lts.Count > 0 ? s.lts[0].typeName : "";
      lowerLinkType = "";
      displayedChunkTypes = new List<string>();
      foreach (TChunkType2 ct in s.cts)
        displayedChunkTypes.Add(ct.typeName);
    }

    /// <summary>
    /// Asks every sentence editor to save its changes, then closes them all. Returns false, and
    /// closes none, when the user cancels in one of them.
    /// </summary>
    bool CloseEditors()
    {
      foreach (EditForm editForm in Globalno.editForms.Values)
        if (!editForm.TryToSaveIfNecessary())
          return false;
      foreach (EditForm editForm in new List<EditForm>(Globalno.editForms.Values))
      {
        editForm.dirty = false; // already asked above
        editForm.Close();
      }
      return true;
    }

    internal void OpenDocument(string fn)
    {
      if (!CloseEditors())
        return;
      TDocument2 doc = new TDocument2();
      try
      {
        // The same rule as the batch export: a .conll* extension is CoNLL-U, anything else XML.
        if (Path.GetExtension(fn).ToLower().StartsWith(".conll"))
          doc.InitFromConll(fn);
        else
          doc.InitFromXml(fn);
      }
      catch (Exception ex)
      {
        Utils.ExclaimBox(this, string.Format("Error while reading \"{0}\".\n\n{1}", fn, ex.Message), "Open");
        return;
      }
      // Search results point into the old document.
      if (LinkSearchForm.g_LinkSearchForm != null)
        LinkSearchForm.g_LinkSearchForm.Close();
      if (ChunkSearchForm.g_ChunkSearchForm != null)
        ChunkSearchForm.g_ChunkSearchForm.Close();
      currentDoc = doc;
      fileName = fn;
      Text = Path.GetFileName(fn) + " - " + baseCaption;
      InitDisplayChoices();
      currentSent = null;
      lbSentences.Items.Clear();
      lbSentences.Items.AddRange(currentDoc.sents.ToArray());
      if (lbSentences.Items.Count > 0)
        lbSentences.SelectedIndex = 0;
      RedrawSentence();
    }

    /// <summary>
    /// Draws the current sentence, read-only, into the picture box, which takes its size.
    /// </summary>
    void RedrawSentence()
    {
      if (pbSentence.Image != null)
        pbSentence.Image.Dispose();
      pbSentence.Image = null;
      if (currentSent == null)
        return;
      Bitmap bm = new Bitmap(10, 10);
      TSentenceLayouter2 layouter = new TSentenceLayouter2(splitMain.Panel2.ClientSize.Width, splitMain.Panel2.ClientSize.Height,
        TSaveSettings2.settings.GetWordFont(), Graphics.FromImage(bm), null, upperLinkType, lowerLinkType, displayedChunkTypes,
        TSentenceLayouter2.ShowLemmas.No, TSentenceLayouter2.ShowAna.No, TSentenceLayouter2.ShowUpos.No, eyeAbove, eyeBelow, null, null);
      layouter.Layout(currentSent);
      bm.Dispose();
      bm = new Bitmap(Math.Max(1, layouter.xMaxUsed), Math.Max(1, layouter.yMaxUsed));
      Graphics g = Graphics.FromImage(bm);
      g.Clear(Color.White);
      layouter.Draw(g, new TSentDrawExtra());
      g.Dispose();
      pbSentence.Image = bm;
    }

    /// <summary>
    /// Opens the selected sentence in a sentence editor, or brings its open editor to the front.
    /// </summary>
    internal void OpenEditor()
    {
      TSentence2 sent = lbSentences.SelectedItem as TSentence2;
      if (sent == null)
        return;
      if (Globalno.editForms.ContainsKey(sent.id))
      {
        Globalno.editForms[sent.id].Activate();
        return;
      }
      bool ok;
      EditForm editForm = new EditForm(fileName, sent, currentDoc, upperLinkType, lowerLinkType, displayedChunkTypes,
        false, false, false, out ok, eyeAbove, eyeBelow);
      if (!ok)
        return;
      Globalno.editForms[sent.id] = editForm;
      editForm.Show();
    }

    /// <summary>
    /// Makes the sentence the current one: selected in the list and drawn. An unknown id does
    /// nothing.
    /// </summary>
    public void ShowSentence(string sentenceId)
    {
      TSentence2 sent;
      if (!currentDoc.sentsById.TryGetValue(sentenceId, out sent))
        return;
      lbSentences.SelectedItem = sent;
    }

    public void ShowChunk(string chunkId)
    {
      if (currentSent == null)
        return;
      currentSent.UnselectAll();
      TChunk2 chunk = currentSent.GetChunkById(chunkId);
      if (chunk != null)
        chunk.selected = true;
      RedrawSentence();
    }

    /// <summary>
    /// Selects the links of the current sentence from widFrom to widTo (and from widTo to widFrom
    /// when eitherDirection is set). The ids are those of sent.words, so the source element's
    /// own ids are accepted too.
    /// </summary>
    public void ShowLink(string widFrom, string widTo, bool unselectOthers, bool eitherDirection)
    {
      if (currentSent == null)
        return;
      if (unselectOthers)
        currentSent.UnselectAll();
      TWordInSentence2 wordFrom = currentSent.GetWordById(widFrom, true);
      TWordInSentence2 wordTo = currentSent.GetWordById(widTo, true);
      if (wordFrom != null && wordTo != null)
      {
        string from = wordFrom.GetIdWithoutEyeOfGodSuffix(), to = wordTo.GetIdWithoutEyeOfGodSuffix();
        foreach (TLink2 link in currentSent.links)
          if ((link.wFrom == from && link.wTo == to) || (eitherDirection && link.wFrom == to && link.wTo == from))
            link.selected = true;
      }
      RedrawSentence();
    }

    /// <summary>
    /// Called by a sentence editor whose file name changed (Save as, or a CoNLL-U document
    /// converted to XML on save); the other editors follow.
    /// </summary>
    public void OnSaveAs(string newFileName)
    {
      fileName = newFileName;
      Text = Path.GetFileName(fileName) + " - " + baseCaption;
      foreach (EditForm editForm in Globalno.editForms.Values)
        editForm.OnFileNameChanged(newFileName);
    }

    /// <summary>
    /// Called by a sentence editor after a save: the document's sentence was changed in place.
    /// </summary>
    public void OnSentenceSaved()
    {
      lbSentences.BeginUpdate();
      for (int i = 0; i < lbSentences.Items.Count; i++)
        lbSentences.Items[i] = currentDoc.sents[i]; // the list shows the sentence's new text
      lbSentences.EndUpdate();
      RedrawSentence();
    }

    void mnuOpen_Click(object sender, EventArgs e)
    {
      if (dlgOpen.ShowDialog(this) == DialogResult.OK)
        OpenDocument(dlgOpen.FileName);
    }

    void mnuExit_Click(object sender, EventArgs e)
    {
      Close();
    }

    void mnuSearchLinks_Click(object sender, EventArgs e)
    {
      if (LinkSearchForm.g_LinkSearchForm != null)
        LinkSearchForm.g_LinkSearchForm.Activate();
      else
        new LinkSearchForm().Show(this);
    }

    void mnuSearchChunks_Click(object sender, EventArgs e)
    {
      if (ChunkSearchForm.g_ChunkSearchForm != null)
        ChunkSearchForm.g_ChunkSearchForm.Activate();
      else
        new ChunkSearchForm().Show(this);
    }

    void mnuSettings_Click(object sender, EventArgs e)
    {
      using (SettingsForm2 settingsForm = new SettingsForm2())
        if (!settingsForm.ShowDlg(this))
          return;
      foreach (EditForm editForm in Globalno.editForms.Values)
        editForm.OnSettingsChanged();
      InitDisplayChoices();
      RedrawSentence();
    }

    void lbSentences_SelectedIndexChanged(object sender, EventArgs e)
    {
      currentSent = lbSentences.SelectedItem as TSentence2;
      RedrawSentence();
    }

    void lbSentences_DoubleClick(object sender, EventArgs e)
    {
      OpenEditor();
    }

    void lbSentences_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        OpenEditor();
        e.Handled = true;
      }
    }

    void MainForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      e.Cancel = !CloseEditors();
    }
  } // MainForm

  /// <summary>
  /// Fixes the values of missing xml:id atributes of sentence and word elements
  /// of the input XML document
  /// </summary>
  internal class TDocIdFixer
  {
    internal int nSentencesWithoutId = 0; // number of sentences with missing id
    internal int nWordsWithoutId = 0; // number of words with missing id
    internal XmlDocument doc; // the input file - xml document object read from (formally correct) xml file
    internal Dictionary<string, XmlElement> ids; // ids of all sentences and words
    internal bool changes; // contents of xml doc changed
    internal int sentIdCounter;
    internal int wordIdCounter;
    internal int seqNo; // number of word in the sentence
    internal IFormatProvider fp;

    public TDocIdFixer(System.Xml.XmlDocument doc_)
    {
      doc = doc_;
      fp = System.Globalization.CultureInfo.InvariantCulture;
    }

    private void AddIdsToHash(XmlElement e)
    {
      if (e == null)
        return;

      string id = e.GetAttribute("xml:id");

      if (id != null && id != "")
        ids[id] = e;

      for (XmlNode n = e.FirstChild; n != null; n = n.NextSibling)
        if (n is XmlElement)
          AddIdsToHash((XmlElement)n);
    }

    private void Recurse(XmlElement elt, string sentId)
    {
      if (elt == null)
        return;

      for (XmlNode n = elt.FirstChild; n != null; n = n.NextSibling)
      {
        if (!(n is XmlElement))
          continue;

        XmlElement e = (XmlElement)n;

        // Elements other than w and pc are searched for nested words; w and pc are not searched
        // further, so words inside words get no id.
        if (e.Name != "w" && e.Name != "pc")
        {
          Recurse(e, sentId);
          continue;
        }

        string id = e.GetAttribute("xml:id");
        seqNo++;

        if (id != null && id != "")
          continue; // word has already id

        nWordsWithoutId++;

        // The positional id is the sentence id plus ".t" and the 1-based position of the word
        // among w/pc elements, e.g. sentence "s3" with word 5 gives "s3.t5"; seqNo counts words
        // that already have ids too, so positions match document order.
        id = sentId + ".t" + seqNo.ToString(fp);

        if (!ids.ContainsKey(id)) // provided id is OK
        {
          e.SetAttribute("xml:id", id);
          this.ids[id] = e; // necessary?
          changes = true;
          continue;
        }

        // Used only when the positional id already exists; the "w" counter runs on across the
        // whole document and skips every id already in the map.
        for (;;) // look for unused id
        {
          wordIdCounter++;
          id = "w" + wordIdCounter.ToString(fp);

          if (!ids.ContainsKey(id))
            break;
        }

        e.SetAttribute("xml:id", id);
        ids[id] = e; // necessary?
        changes = true;
      }
    }

    public bool FixMissingIds()
    {
      // returns true - found some missing IDs

      // collect already existing ids - do not generate those ids again
      ids = new Dictionary<string, XmlElement>();
      // Every id in the whole document is collected before any is generated, so a new id never
      // repeats one that appears later in the file.
      AddIdsToHash(doc.DocumentElement);

      changes = false;
      sentIdCounter = 0;
      wordIdCounter = 0;
      nWordsWithoutId = 0;
      nSentencesWithoutId = 0;

      foreach (XmlElement e in doc.GetElementsByTagName("s"))
      {
        string id = e.GetAttribute("xml:id");

        if (id == null || id == "")
        {
          nSentencesWithoutId++;

          // Sentence ids are "s1", "s2", …, skipping any already in use; e.g. if "s1" exists, the
          // first sentence without an id gets "s2".
          for (;;) // look for unused id
          {
            sentIdCounter++;
            id = "s" + sentIdCounter.ToString(fp);

            if (!ids.ContainsKey(id))
              break;
          }

          e.SetAttribute("xml:id", id);
          ids[id] = e; // necessary?
          changes = true;
        }

        // Word positions restart at each sentence, so positional word ids are unique only within
        // their sentence id.
        seqNo = 0;
        Recurse(e, id);
      }

      System.Diagnostics.Debug.WriteLine(string.Format("TDocIdFixer.FixMissingIds: {0} sentences, {1} words had missing IDs supplied now.", nSentencesWithoutId, nWordsWithoutId));

      return changes;
    } // FixMissingIds
  } // class TDocIdFixer

  public class TConllFileWriter
  {
    private TextWriter f;

    public TConllFileWriter(TextWriter f_)
    {
      f = f_;
    }

    public TConllFileWriter(string fn)
    {
      // A 1 MB buffer and "\n" line endings are used whatever the platform's default.
      f = new StreamWriter(fn, false, Encoding.UTF8, 1 << 20);
      f.NewLine = "\n";
    }

    public void Close()
    {
      if (f != null)
      {
        f.Close();
        f = null;
      }
    }

    public void Write(List<string> lines)
    {
      if (lines != null)
      {
        foreach (string s in lines)
          if (s == null)
            f.WriteLine();
          else
            f.WriteLine(s);
      }
      // Adds the blank separator line after a record unless the last line is already blank (null
      // or empty), so each record ends with exactly one blank line; a null or empty list writes
      // just that blank line.
      if (lines == null || lines.Count <= 0 || (lines[lines.Count - 1] != null && lines[lines.Count - 1].Length > 0))
        f.WriteLine();
    }
  } // TConllFileWriter


  public class TConllReadState
  {
    public static Regex rexDocId = new Regex(@"^#\s*newdoc\s+id(\s*=\s*|\s+)(?<id>.*)$", RegexOptions.IgnoreCase);
    public static Regex rexParId = new Regex(@"^#\s*newpar\s+id(\s*=\s*|\s+)(?<id>.*)$", RegexOptions.IgnoreCase);
    public static Regex rexSentId = new Regex(@"^#\s*sent_id(\s*=\s*|\s+)(?<id>.*)$", RegexOptions.IgnoreCase);

    public string curDocId; // "id" attribute of the most recent read td element of the Conll source
    public string curParId; // "id" attribute of the most recent read p element of the Conll source
    public string curSentId; // "id" attribute of the most recent read s element of the Conll source


    public void Update(List<string> lines)
    {
      // analyze comment record before the current sentence
      string newDocId = null;
      string newParId = null;
      string newSentId = null;

      if (lines != null)
        foreach (string line in lines)
        {
          if (line == null)
            continue;

          // Reached only for non-empty lines when fed by ReadNext; an empty string here would
          // throw on the index.
          if (line[0] != '#')
            continue;

          Match m = rexDocId.Match(line);

          if (m != null && m.Success)
            newDocId = m.Groups["id"].Value.Trim();

          m = rexParId.Match(line);

          if (m != null && m.Success)
            newParId = m.Groups["id"].Value.Trim();

          m = rexSentId.Match(line);

          if (m != null && m.Success)
            newSentId = m.Groups["id"].Value.Trim();
        }

      // Order matters: a new document resets paragraph and sentence, a new paragraph resets
      // sentence, and a sentence id on the same record is applied last so it survives both resets.
      if (newDocId != null)
      {
        curDocId = newDocId;
        curParId = null;
        curSentId = null;
      }

      if (newParId != null)
      {
        curParId = newParId;
        curSentId = null;
      }

      if (newSentId != null)
        curSentId = newSentId;

    } // TConllReadState.Update
  } // TConllReadState


  public class TConllFileReader
  {
    private TextReader f;
    private int curLineNo; // Line number of the last read line; -1 at the beginnign of the file;

    public TConllFileReader(TextReader f_)
    {
      f = f_;
      curLineNo = -1;
    }

    public TConllFileReader(string fn)
    {
      f = File.OpenText(fn);
      curLineNo = -1;
    }

    public void Close()
    {
      if (f != null)
      {
        f.Close();
        f = null;
      }
    }

    /// <summary>
    /// Reads next lines from CoNLL-U file up to next blank line, regardless if
    /// the previous record was well formed CoNLL-U sentence 
    /// (blank line inside a sentence on preceeding lines is not an error).
    /// </summary>
    /// <param name="firstLine">
    /// Line number of the first non-blank line read or -1.
    /// </param>
    /// <param name="dest">
    /// List of lines read or null if nothing was read (i.e. only initial blank lines followed by EOF).
    /// </param>
    /// <returns></returns>
    public bool ReadNext(out int firstLine, List<string> dest)
    {
      dest.Clear();
      firstLine = -1;

      if (f == null)
        return false;
      
      string S;

      for (;;)
      {
        S = f.ReadLine(); // EOF is ReadLine = null
        curLineNo++;

        if (S != null && S.Length > 0) // true also for comment records and header
        {
          if (firstLine < 0)
            firstLine = curLineNo;

          dest.Add(S);
          continue;
        }

        break;
      } // for

      // Returns false only when end of file is hit before any non-blank line; a record ending at
      // end of file without a trailing blank line still returns true, and the next call then
      // returns false.
      return !(S == null && firstLine < 0); // EOF - or blank line detected before "S" was read (two blank lines):
    } // ReadNext

    public static string xxxxGetSentId(List<string> lines)
    {
      if (lines == null)
        return "";

      foreach (string line in lines)
      {
        if (line == null)
          continue;

        if (line[0] != '#')
          continue;

        string S = line.Substring(1).Trim();

        // The text after "#" must begin with sent_id in any case; the rest, with an optional "=",
        // is taken as the id, and "" is returned when no such line exists.
        if (!S.ToLower().StartsWith("sent_id"))
          continue;

        S = S.Substring(7).Trim();

        if (S.StartsWith("="))
          S = S.Substring(1).Trim();

        return S;
      }

      return "";
    } // GetSentId
  } // TConllFileReader


  public class TDocument2
  {
    internal bool isConllDoc; // this doc contents is plain text in Conll Format
    internal XmlDocument doc; // this doc contents is XML with sentences with word/punct nodes
    internal List<TSentence2> sents; // sentences of the document, in order
    internal Dictionary<string, TSentence2> sentsById; // sentence.id --> sentence object
    internal HashSet<string> uposValues;

    public TDocument2()
    {
      doc = new XmlDocument();
      sents = new List<TSentence2>();
      sentsById = new Dictionary<string, TSentence2>();
    }

    private void FixMissingIds(string fn)
    {
      TDocIdFixer fixer = new TDocIdFixer(doc);

      if (!fixer.FixMissingIds())
        return;
      
      SaveDocToXml(fn);

      MessageBox.Show(MainForm.g_MainForm, string.Format("{0} sentence elements and {1} word/punctuation elements lacked the xml:id attribute. Q-CAT has provided autogenerated identifiers for these elements.", fixer.nSentencesWithoutId, fixer.nWordsWithoutId), "Missing IDs", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
    } // FixMissingIDs


    public void GenerateXmlDocument()
    {
      // generates XML document from Conll sentences and its properties (div, p elements)
      doc = new XmlDocument();

      doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
      XmlElement eBody = doc.CreateElement("body");
      doc.AppendChild(eBody);

      Dictionary<string, XmlElement> divs = new Dictionary<string, XmlElement>();
      Dictionary<string, XmlElement> pars = new Dictionary<string, XmlElement>();

      foreach (TSentence2 sent in sents)
      {
        // create the document structure
        // element for #newdoc - div
        // element for #newpar - p
        XmlElement eDiv = null;
        XmlElement eP = null;

        // Divs and paragraphs are keyed by id, so sentences with a repeated doc or par id go into
        // the element made at its first occurrence, even if other sentences came between.
        if (sent.conllDocId != null)
        {
          if (divs.ContainsKey(sent.conllDocId))
            eDiv = divs[sent.conllDocId];
          else
          {
            eDiv = doc.CreateElement("div");
            eDiv.SetAttribute("xml:id", sent.conllDocId);
            eBody.AppendChild(doc.CreateWhitespace("\n  "));
            eBody.AppendChild(eDiv);
            divs[sent.conllDocId] = eDiv;
          }
        }

        if (sent.conllParId != null)
        {
          if (pars.ContainsKey(sent.conllParId))
            eP = pars[sent.conllParId];
          else
          {
            eP = doc.CreateElement("p");
            eP.SetAttribute("xml:id", sent.conllParId);
            (eDiv != null ? eDiv : eBody).AppendChild(doc.CreateWhitespace("\n    "));
            (eDiv != null ? eDiv : eBody).AppendChild(eP);
            pars[sent.conllParId] = eP;
          }
        }

        sent.GenerateXmlElt(doc, (eP != null ? eP : eDiv != null ? eDiv : eBody), "      ", "  ");
      } // foreach sent

      // After all sentences are added, a closing newline and indent is appended to each container
      // so its end tag sits on its own line.
      foreach (XmlElement eDiv in divs.Values)
      {
        eDiv.AppendChild(doc.CreateWhitespace("\n  "));
      }

      foreach (XmlElement eP in pars.Values)
      {
        eP.AppendChild(doc.CreateWhitespace("\n    "));
      }

      isConllDoc = false;
    } // GenerateXmlDocument

    // Load TDocument from Conll file. All sentences successfully read are in the "sents" list.
    public void InitFromConll(string fn)
    {
      // loads CoNLL-U document and store it in "sents"
      doc = null;
      isConllDoc = true;

      sents = new List<TSentence2>();
      sentsById = new Dictionary<string, TSentence2>();
      uposValues = new HashSet<string>();

      List<string> lines = new List<string>();
      int firstLine = -1;
      TConllFileReader reader = new TConllFileReader(File.OpenText(fn));

      TConllReadState readState = new TConllReadState();

      while (reader.ReadNext(out firstLine, lines))
      {
        // ReadNext returns false at the EOF

        if (lines.Count <= 0) // file starts with empty lines
          continue;

        TSentence2 sent = new TSentence2();
        sent.InitFromConll(lines, firstLine, readState);
        // Sentence ids must be present and unique, since sentsById is the only way to find a
        // sentence to save.
        Trace.Assert(sent.id != null && sent.id != "");
        Trace.Assert(!sentsById.ContainsKey(sent.id));

        sentsById[sent.id] = sent;
        sents.Add(sent);

        foreach (TWordInSentence2 wis in sent.words)
          uposValues.Add(wis.upos);
      } // while
      
      reader.Close();
    } // InitFromConll

    // Load TDocument from XML file containing sentences in XML format
    // One sentence is edited within MainForm
    public void InitFromXml(string fn)
    {
      doc = new XmlDocument();
      isConllDoc = false;

      // Whitespace is kept so that saving back changes as little of the original layout as
      // possible.
      doc.PreserveWhitespace = true;
      XmlReaderSettings settings = new XmlReaderSettings();
      settings.IgnoreWhitespace = false;

      XmlReader reader = XmlReader.Create(fn, settings);
      try { doc.Load(reader); }
      finally { reader.Close(); }
      reader = null;

      // The document may be saved and ids filled in before sentences are built, so every sentence
      // then has an id for sentsById.
      FixMissingIds(fn);

      sents = new List<TSentence2>();
      sentsById = new Dictionary<string, TSentence2>();
      uposValues = new HashSet<string>();

      foreach (XmlElement e in doc.GetElementsByTagName("s"))
      {
        // does not support sentence in sentence (e.g. quotation in Czech PDT)
        TSentence2 sent = new TSentence2();
        sent.InitFromXml(e);
        sents.Add(sent);

        Trace.Assert(sent.id != null && sent.id != "");
        Trace.Assert(!sentsById.ContainsKey(sent.id));

        sentsById[sent.id] = sent;

        foreach (TWordInSentence2 wis in sent.words)
          uposValues.Add(wis.upos);
      }
    } // InitFromXml

    private void SaveDocToXml(string fileName)
    {
      // save all documents sentences - as modified

      string bakFileName = Utils.ReplaceExtension(fileName, ".bak");

      // Any earlier backup is replaced, so only the file as it was just before this save is kept.
      if (File.Exists(fileName))
      {
        if (File.Exists(bakFileName))
          File.Delete(bakFileName);

        File.Move(fileName, bakFileName);
      }

      XmlWriterSettings settings = new XmlWriterSettings();
      settings.Encoding = Encoding.UTF8;
      settings.NewLineChars = "\n";
      settings.Indent = true;
      settings.IndentChars = "  ";
      settings.NewLineOnAttributes = false;

      // Set again because the document may have been built by GenerateXmlDocument rather than
      // loaded with whitespace preserved.
      doc.PreserveWhitespace = true;

      XmlWriter writer = XmlWriter.Create(fileName, settings);
      doc.Save(writer);
      writer.Close();
    } // SaveDocToXml

    // Saves one changed sentence to a CoNLL file (bakfile is renamed to bak when saving orig.content to bakFile)
    public void SaveOneSentenceToConll(string fileName, string sentenceId)
    {
      Trace.Assert(sentsById.ContainsKey(sentenceId));
      TSentence2 sent = sentsById[sentenceId];
      sent.SaveToConll();

      string bakFileName = Utils.ReplaceExtension(fileName, ".bak");
      bool moved = false;

      if (File.Exists(fileName))
      {
        if (File.Exists(bakFileName))
          File.Delete(bakFileName);

        File.Move(fileName, bakFileName);
        moved = true;
      }

      bool undone = false;

      if (moved && File.Exists(bakFileName))
      {
        TConllFileReader sr = new TConllFileReader(bakFileName);
        TConllFileWriter sw = new TConllFileWriter(fileName);

        // copy all records before the "sentenceId" sentence
        bool started = false;
        List<string> lines = new List<string>();
        int firstLine = -1;

        TConllReadState readState = new TConllReadState();

        while (sr.ReadNext(out firstLine, lines))
        {
          if (started)
          {
            sw.Write(lines);
            continue;
          }

          // Cleared before each record so a record without its own sent_id is not matched by the
          // id carried over from an earlier record.
          readState.curSentId = null;
          readState.Update(lines);

          if (readState.curSentId != sentenceId)
          {
            // copy sentence unchanged
            sw.Write(lines);
            continue;
          }

          // write the edited sentence and following ones from the input file

          sw.Write(sent.conllLines);
          started = true;
        }

        // this should never happen
        if (!started)
        {
          Trace.Assert(false);
          sw.Write(sent.conllLines);
        }

        // Set even when the sentence was not found, because the edited sentence was then appended
        // at the end; the full rewrite below runs only when there was no original file to copy
        // from.
        undone = true;

        sr.Close();
        sw.Close();
      }

      if (!undone)
      {
        // no bak file - probably empty CoNLL-U file - simply rewrite it
        TConllFileWriter sw = new TConllFileWriter(fileName);

        // With no original file, every loaded sentence is written from its conllLines, so records
        // never loaded are not kept.
        foreach (TSentence2 sent_ in sents)
          sw.Write(sent_.conllLines);

        sw.Close();
      }
    } // SaveToConll


    public void WriteXmlDoc(string fileName)
    {
      XmlWriterSettings settings = GetXmlWriterSettings();

      doc.PreserveWhitespace = true;
      XmlWriter writer = XmlWriter.Create(fileName, settings);
      doc.Save(writer);
      writer.Close();
    }

    public XmlWriterSettings GetXmlWriterSettings()
    {
      XmlWriterSettings settings = new XmlWriterSettings();
      settings.Encoding = Encoding.UTF8;
      settings.NewLineChars = "\n";
      settings.Indent = true;
      settings.IndentChars = "  ";
      settings.NewLineOnAttributes = false;
      return settings;
    }

    public void SaveOneSentenceToXml(string fileName, string sentenceId)
    {
      // Saves one edited sentence to existing Xml file
      // Remaining parts of the Xml file are not modified
      // (no xml markup of the original text remains Conll file
      // Can be modified to save all edited sentences to an Xml file 
      // no sent.conllLines = lines read from Conll file

      Trace.Assert(sentsById.ContainsKey(sentenceId));
      TSentence2 sent = sentsById[sentenceId];
      sent.SaveToXml();

      string bakFileName = Utils.ReplaceExtension(fileName, ".bak");
      bool moved = false;

      if (File.Exists(fileName))
      {
        if (File.Exists(bakFileName))
          File.Delete(bakFileName);

        File.Move(fileName, bakFileName);
        moved = true;
      }

      XmlWriterSettings settings = GetXmlWriterSettings();
      doc.PreserveWhitespace = true;
      bool done = false;

      // rewrite the whole xml file - it is more reliable than making modifications of loaded xml object  
      if (moved && File.Exists(bakFileName)) // the name of the file, where the original file was saved is always bak (even when editing more times)
      {
        XmlDocument doc2 = new XmlDocument();
        doc2.Load(bakFileName); // load the original file
        
        // GetElementById finds the sentence only if the document declares xml:id as an ID type; if
        // it returns null the whole in-memory document is written instead.
        XmlElement elt = doc2.GetElementById(sentenceId);

        if (elt != null) // original file contains the just edited sentence
        {
          XmlElement modifElt = (XmlElement)doc2.ImportNode(sent.elt, true);

          // Inserting the new element before removing the old one keeps its place among its
          // siblings, since elt's next sibling is no longer available once it is removed.
          elt.ParentNode.InsertAfter(modifElt, elt);
          elt.ParentNode.RemoveChild(elt);

          XmlWriter writer = XmlWriter.Create(fileName, settings);
          doc2.Save(writer);
          writer.Close();
          done = true;
        }
      }

      // Also covers the case where no file existed before, so nothing was moved to the backup.
      if (!done)
      {
        XmlWriter writer = XmlWriter.Create(fileName, settings);
        doc.Save(writer);
        writer.Close();
      }
    } // SaveOneSentenceToXml


  } // TDocument2

} // namespace
