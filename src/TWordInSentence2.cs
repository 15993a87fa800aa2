using System;
using System.Xml;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;

using System.Drawing;

namespace SentenceMarkup
{
    public enum TWordProperty2 { Surface, Ana, Lemma, Upos }

    /// <summary>
    /// One token of a sentence: the data that is saved to files, plus layout results that
    /// ClrPrivateFields resets and that are never copied between objects.
    /// </summary>
    public class TWordInSentence2
    {

        // ========================================

        public const string AnaPrefix = "mte:";
        public const string UposPrefix = "UPosTag=";
        public const string UpperEyeIdSuffix = "Upper";
        public const string LowerEyeIdSuffix = "Lower";

        // ========================================

        // Canonical values of the data fields.
        //
        public bool isPunctuation;
        public bool isSpace;
        public XmlElement elt;
        public string surface;
        public string ana;
        public string lemma;
        public string id; // xml:id, conllu:id
        public bool isEyeOfGodUpper;
        public bool isEyeOfGodLower;
        public bool isEyeOfGodAny { get { return this.isEyeOfGodUpper || this.isEyeOfGodLower; } }

        // Alternative representation of upos+msd, for the conllu format.
        //
        // Canonical values must satisfy:
        //
        //   msd := "UPosTag=" + upos [ "|" non_upos_feats ]
        //
        // patological cases:
        //
        //  msd == ""  ~ (upos == "" && non_upos_feats == "")
        //  msd == null  ~ (upos == null && non_upos_feats == null)
        //
        private string msd_;
        private string upos_;
        private string nonUposFeats_;
        private bool isUposValid; // If true, then upos_ and nonUposFeats_ agree with msd_.



        public int conllLineNo; // Not saved to data files.  Useful only for error reporting.

        public bool selected;
        public bool bold;

        // Private fields computed by the layout engine.
        //
        internal int row; // The row the word is in.
        internal int xWord;
        internal int yBaseline;
        internal int cxWord;
        internal int cyWord; // The height of the rectangle.
        internal int cxLabel;
        internal int inDeg;
        internal int outDeg;
        internal int idxInRow;
        internal int cyMinAbove;
        internal int cyMinBelow;


        internal int cxLemma;
        internal int cyLemma;
        internal int cxAna;
        internal int cyAna;

        internal int cxUpos;
        internal int cyUpos;

        internal int yLemmaBaseline;
        internal int yAnaBaseline;
        internal int yUposBaseline;

        internal Rectangle rcWordTotal;
        internal Rectangle rcSurface;
        internal Rectangle rcLemma;
        internal Rectangle rcAna;
        internal Rectangle rcUpos;

        internal bool hasRcLemma;
        internal bool hasRcAna;
        internal bool hasRcUpos;

        internal List<Int32> leftLinks;  // Indices of links to the left of the word.
        internal List<Int32> upLinks;    // Indices of links upward from the word.
        internal List<Int32> rightLinks; // Indices of links to the right of the word.

        internal List<Int32> leftLowerLinks;  // Indices of links to the left of the lower words.
        internal List<Int32> downLinks;  // Indices of links downward from the word.
        internal List<Int32> rightLowerLinks; // Indices of links to the right of the lower words.

        internal List<string> efChunks; // IDs of EF chunks that contain the word.


        /// <summary>
        /// Strips the suffix that InitEyeOfGod appended to the sentence id; for any other word the
        /// id is returned unchanged.
        /// </summary>
        public string GetIdWithoutEyeOfGodSuffix()
        {
            if (isEyeOfGodUpper) {
                Debug.Assert(this.id.EndsWith(UpperEyeIdSuffix));
                return this.id.Substring(0, this.id.Length - UpperEyeIdSuffix.Length);
            }
            else if (isEyeOfGodLower) {
                Debug.Assert(this.id.EndsWith(LowerEyeIdSuffix));
                return this.id.Substring(0, this.id.Length - LowerEyeIdSuffix.Length);
            }
            else
                return this.id;
        }

        /// <summary>
        /// Copies only the data fields; the layout fields are reset and elt is not copied, so a
        /// clone cannot be saved until its values are copied back with PrepareToSave.
        /// </summary>
        public TWordInSentence2 Clone()
        {
            TWordInSentence2 p = new TWordInSentence2();

            p.isPunctuation = this.isPunctuation;
            p.isEyeOfGodUpper = this.isEyeOfGodUpper;
            p.isEyeOfGodLower = this.isEyeOfGodLower;
            p.isSpace = this.isSpace;
            p.surface = this.surface;
            p.ana = this.ana;
            p.lemma = this.lemma;
            p.id = this.id;
            p.selected = this.selected;
            p.bold = this.bold;
            p.msd_ = this.msd_;
            p.upos_ = this.upos_;
            p.nonUposFeats_ = this.nonUposFeats_;
            p.isUposValid = this.isUposValid;
            p.conllLineNo = this.conllLineNo;

            p.ClrPrivateFields();

            return p;
        }

        // Copies the data fields of 'clone' back into this object.
        //
        public void PrepareToSave(TWordInSentence2 clone)
        {
            // The clone must describe the same word, since its values replace this word's values
            // before this word's element is rewritten.
            Trace.Assert(clone != null);
            Trace.Assert(clone.id == this.id);

            this.isPunctuation = clone.isPunctuation;
            this.isSpace = clone.isSpace;
            this.isEyeOfGodUpper = clone.isEyeOfGodUpper;
            this.isEyeOfGodLower = clone.isEyeOfGodLower;
            this.selected = clone.selected;
            this.bold = clone.bold;
            this.surface = clone.surface;
            this.ana = clone.ana;
            this.lemma = clone.lemma;
            this.msd_ = clone.msd_;
            this.upos_ = clone.upos_;
            this.nonUposFeats_ = clone.nonUposFeats_;
            this.isUposValid = clone.isUposValid;
        }

        internal void ClrPrivateFields()
        {
            // -1 means "not yet computed by the layout engine"; any code that reads these fields
            // before layout has to treat -1 as unset.
            this.row = -1;
            this.xWord = -1;
            this.cxWord = -1;
            this.inDeg = -1;
            this.outDeg = -1;
            this.idxInRow = -1;
            this.yBaseline = -1;
            this.cyWord = -1;
            this.cxLabel = -1;
            this.cyMinAbove = -1;
            this.cyMinBelow = -1;
            this.rcWordTotal = Rectangle.Empty;
            this.rcSurface = Rectangle.Empty;
            this.rcLemma = Rectangle.Empty;
            this.rcAna = Rectangle.Empty;
            this.rcUpos = Rectangle.Empty;
            this.hasRcLemma = false;
            this.hasRcAna = false;
            this.hasRcUpos = false;
            this.cxLemma = -1;
            this.cyLemma = -1;
            this.cxAna = -1;
            this.cyAna = -1;
            this.yLemmaBaseline = -1;
            this.yAnaBaseline = -1;

            this.leftLinks = null;  // Indices of links to the left of the word.
            this.upLinks = null;    // Indices of links upward from the word.
            this.rightLinks = null; // Indices of links to the right of the word.

            this.downLinks = null;  // Indices of links downward from the word.
            this.leftLowerLinks = null; // Indices of links to the left of the word.            
            this.rightLowerLinks = null; // Indices of links to the right of the word.
        }

        // The constructor initializes all data fields to empty values.  The values in
        // this function are the default initial values for these fields.  In particular,
        // they define what an empty object looks like.
        //
        public TWordInSentence2()
        {
            this.selected = false;
            this.bold = false;
            this.isEyeOfGodUpper = false;
            this.isEyeOfGodLower = false;

            this.isPunctuation = false;
            this.isSpace = false;

            this.conllLineNo = -1;

            this.isUposValid = false;

            ClrPrivateFields();
        }

        public void InitEyeOfGod(string sentenceId, bool upper)
        {
            this.isPunctuation = false;

            this.ana = "božje oko";
            this.ana = "izvor";
            this.ana = "source";
            // Only the last assignment to ana takes effect, and the lemma and surface receive that
            // same text.
            this.lemma = this.ana;
            this.surface = this.ana;

            // Empty msd, upos and feats agree with each other, so isUposValid can be set without
            // parsing.
            this.msd_ = "";
            this.upos_ = "";
            this.nonUposFeats_ = "";
            this.isUposValid = true;

            // For example, sentence id "s1" with upper set gives "s1Upper", which
            // GetIdWithoutEyeOfGodSuffix turns back into "s1".
            this.id = sentenceId + (upper ? UpperEyeIdSuffix : LowerEyeIdSuffix);
            this.selected = false;
            this.bold = false;
            
            this.isEyeOfGodUpper = upper;
            this.isEyeOfGodLower = !upper;

            ClrPrivateFields();
        }

        public bool IsInChunk(TSentence2 sent, string chunkId)
        {
            if (sent == null || sent.chunks == null)
                return false;
            else {
                TChunk2 chunk = sent.GetChunkById(chunkId);
                // The lookup goes through the sentence's chunk list and compares by word id.
                return (chunk != null && chunk.words != null && chunk.words.Contains(this.id));
            }
        }

        public bool IsInChunkEf(string chunkId)
        {
            if (this.efChunks == null)
                return false;
            else
                return this.efChunks.Contains(chunkId);
        }

        // ----------------------------------------

        public void InitFromXml(XmlElement elt_)
        {
            this.elt = elt_;

            this.isSpace = false;
            this.isPunctuation = false;
            // Only <w>, <pc> and <c> are accepted; any other element name throws before any other
            // field is read.
            if (this.elt.Name == "pc")
                this.isPunctuation = true;
            else if (this.elt.Name == "c")
                this.isSpace = true;
            else if (this.elt.Name != "w")
                throw new Exception(String.Format(
                    "TWordInSentence2.InitFromXml: unexpected element <{0}> instead of <{1}>, <{2}> ali <{3}>.",
                    this.elt.Name, "w", "pc", "c"));

            this.surface = this.elt.InnerText;
            this.id   = this.elt.GetAttribute("xml:id");
            this.ana  = this.elt.GetAttribute("ana");
            // A missing @ana gives "", which is kept as it is; a present value must carry the
            // "mte:" prefix, and the prefix is stripped, so "mte:Ncmsn" is stored as "Ncmsn".
            if (this.ana != "") {
                if (this.ana.StartsWith(AnaPrefix))
                    this.ana = this.ana.Substring(AnaPrefix.Length);
                else
                    throw new Exception("TWordInSentence2.InitFromXml[id = " +
                        this.id + "]: the attribute @ana has the value \"" +
                        this.ana + "\", which does not start with \"" +
                        AnaPrefix + "\".");
            }
            this.lemma = this.elt.GetAttribute("lemma");
            this.msd_  = this.elt.GetAttribute("msd");
            // Only msd is read here; upos and feats are split from it later, on first access.
            this.upos_ = "";
            this.nonUposFeats_ = "";
            this.isUposValid = false;
        }


        public void InitFromConll(string[] parts, int conllLineNo_)
        {
            this.id = parts[0];
            // Missing trailing columns become "", so a line that has only an id still loads; parts
            // must hold at least one element.
            this.surface = (parts.Length <= 1)? "" : parts[1];
            this.lemma   = (parts.Length <= 2)? "" : parts[2];
            this.upos_   = (parts.Length <= 3)? "" : parts[3];
            this.ana     = (parts.Length <= 4)? "" : parts[4];
            this.nonUposFeats_ = (parts.Length <= 5)? "" : parts[5];
            this.isUposValid = true;

            // The values are rebuilt in the canonical form: upos "NOUN" with feats "Case=Nom"
            // gives "UPosTag=NOUN|Case=Nom", and with an empty upos msd is just the feats.
            this.msd_ = (this.upos_ == null || this.upos_ == "")?
                this.nonUposFeats_ : UposPrefix + this.upos_ +
                 ((this.nonUposFeats_ == null || this.nonUposFeats_ == "")?
                    "" : "|"+this.nonUposFeats_);

            this.conllLineNo = conllLineNo_;
            // Space and punctuation are decided from the first character of the surface only.
            this.isSpace = (this.surface.Length > 0)? Char.IsWhiteSpace(this.surface[0]) : false;
            this.isPunctuation = (this.surface.Length > 0)? Char.IsPunctuation(this.surface[0]) : false;
        }

        public void SaveToXml()
        {
            string name = this.isSpace? "c" : this.isPunctuation? "pc" : "w";
            // When the word's kind has changed, a new element with the right name takes the old
            // one's place in the document; the old element's attributes and children are not
            // carried over.
            if (this.elt.Name != name) {
                XmlElement elt_ = this.elt.OwnerDocument.CreateElement(name);
                this.elt.ParentNode.ReplaceChild(elt_, this.elt);
                this.elt = elt_;
            }

            // Set the element attributes
            if (this.id != "")
                this.elt.SetAttribute("xml:id", this.id);
            else if (this.elt.HasAttribute("xml:id"))
                this.elt.RemoveAttribute("xml:id");
            // Empty values remove the attribute rather than writing an empty one, so an empty
            // value and a missing attribute read back the same way.
            if (this.ana != "")
                this.elt.SetAttribute("ana", AnaPrefix + this.ana);
            else if (this.elt.HasAttribute("ana"))
                this.elt.RemoveAttribute("ana");
            if (this.lemma != "")
                this.elt.SetAttribute("lemma", this.lemma);
            else if (this.elt.HasAttribute("lemma"))
                this.elt.RemoveAttribute("lemma");
            // The canonical msd is written, so a change made through upos reaches the file.
            if (this.msd != "")
                this.elt.SetAttribute("msd", this.msd);
            else if (this.elt.HasAttribute("msd"))
                this.elt.RemoveAttribute("msd");

            // Set the element value
            while (this.elt.FirstChild != null)
                this.elt.RemoveChild(this.elt.FirstChild);
            if (this.surface != "")
                this.elt.AppendChild(this.elt.OwnerDocument.CreateTextNode(this.surface));
        }

        // ----------------------------------------

        // -- upos --
        //
        public string upos
        {
            // Perform a kind of lazy evaluation of upos_, non_upos_feats.
            //
            get {
                // Splitting happens at most once until msd_ is replaced, because SplitMsd sets
                // isUposValid.
                if (!this.isUposValid)
                    SplitMsd();
                return this.upos_;
            }
            set {
                if (!this.isUposValid)
                    SplitMsd();
                if (this.upos_ == value)
                    return;
                // Null becomes "", so upos never reads back as null after it has been set.
                this.upos_ = (value == null)? "" : value;
                SetUposInMsd(this.upos_);
            }
        }

        public string msd
        {
            // Fetch the canonic value that is used in the file representation
            // of a sentence.
            get { return this.msd_; }
        }

        public string nonUposFeats
        {
            get {
                if (!this.isUposValid)
                    SplitMsd();
                return this.nonUposFeats_;
            }
        }

        /// <summary>
        /// For example, "UPosTag=NOUN|Case=Nom" gives upos "NOUN" and feats "Case=Nom". The prefix
        /// match ignores case, and if it occurs more than once the last one wins.
        /// </summary>
        private void SplitMsd()
        {
            // From msd extract private fields upos_ := "UPosTag=" ++ upos and
            // nonUposFeats_.  Assume isUposValid = false.

            String[] parts = (this.msd_ == null)? null : msd.Split(new Char[] {'|'});
            this.upos_ = "";
            this.nonUposFeats_ = "";
            this.isUposValid = true;

            if (parts == null)
                return;

            StringBuilder parts2 = new StringBuilder();

            foreach (string tag in parts) {
                if (tag == null)
                    continue;
                string tag2 = tag.Trim();
                if (tag2.StartsWith(UposPrefix, StringComparison.InvariantCultureIgnoreCase))
                    this.upos_ = tag2.Substring(UposPrefix.Length).Trim();
                else {
                    if (parts2.Length > 0)
                        parts2.Append('|');
                    parts2.Append(tag2);
                }
            }

            this.nonUposFeats_ = parts2.ToString();
        }

        private void SetUposInMsd(string newUpos)
        {
            // Set the upos tag in the @msd-string.  We need to pay attention
            // to the fact that the value which was assigned to msd_
            // may differ from what, after parsing it, the layout engine
            // understands *both* in the position in the attribute value
            // string, and in the value of 'upos'.

            if (newUpos == null) newUpos = "";
            // A null or empty msd leaves parts null, so the new tag is added at the front further
            // down.
            String[] parts = (this.msd_ == null || this.msd_ == "")? null : this.msd_.Split(new Char[] {'|'});
            bool updated = false;

            if (parts != null)
                for (int i = 0; i < parts.Length; i++) {
                    string part = parts[i];
                    if (part == null || part == "")
                        continue;
                    part = part.Trim();
                    // As in SplitMsd, the prefix match ignores case.
                    if (part.StartsWith(UposPrefix, StringComparison.InvariantCultureIgnoreCase)) {
                        parts[i] = UposPrefix + newUpos;
                        updated = true;
                    }
                }

            if (!updated) {
                // Clearing upos when msd has no upos tag leaves msd as it was.
                if (newUpos != "")
                    if (this.msd_ == null || msd_ == "")
                        this.msd_ = UposPrefix + newUpos;
                    else
                        this.msd_ = UposPrefix + newUpos + "|" + this.msd_;
            }
            else
                this.msd_ = String.Join("|", parts);
        }

        // Access to primary word properties.
        //

        public string GetProp(TWordProperty2 prop)
        {
            if (prop == TWordProperty2.Surface)
                return surface;
            else if (prop == TWordProperty2.Ana)
                return ana;
            else if (prop == TWordProperty2.Lemma)
                return lemma;
            else if (prop == TWordProperty2.Upos)
                return upos;
            else {
                Trace.Assert(false);
                return "";
            }
        }

        public void SetProp(TWordProperty2 prop, string value)
        {
            if (prop == TWordProperty2.Surface)
                surface = value;
            else if (prop == TWordProperty2.Ana)
                ana = value;
            else if (prop == TWordProperty2.Lemma)
                lemma = value;
            else if (prop == TWordProperty2.Upos)
                upos = value;
            else
                Trace.Assert(false);
        }

    }
}
