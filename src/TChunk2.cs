/*
 * Holds a marked chunk of a sentence, made of its id, type, subtype and the ids of its words, plus
 * layout state that ClrPrivateFields resets: the rectangles, the depth and the laid-out flag.
 * Clone copies the data fields and the selection into a separate word list, but leaves the layout
 * state cleared and elt null.
 */
using System.Xml;
using System.Collections.Generic;

using Rectangle = System.Drawing.Rectangle;

namespace SentenceMarkup
{
    public class TChunkRect2
    {
        public Rectangle rc;

        internal TChunkRect2() { }

        internal TChunkRect2(Rectangle rc_)
        {
            this.rc = rc_;
        }
    }

    public class TChunk2
    {
        // Canonical values of the data fields.
        //
        public string id;
        public List<string> words;
        public string subChunk;
        public string type;
        public string subType;
        public XmlElement elt;
        public bool isLaidOut;
        public bool selected;

        internal List<TChunkRect2> bbs;
        internal int depth;

        public TChunk2(string id_, string type_, string subType_)
        {
            this.id = id_;
            this.type = type_;
            this.subType = subType_;
            this.words = new List<string>();
            this.subChunk = "";
            this.elt = null;
            ClrPrivateFields();
        }

        public string label
        {
            // When Globalno.showChunkTypes is set, the label is the subtype; otherwise it is the
            // chunk id.
            get { return Globalno.showChunkTypes? this.subType : this.id; }
        }

        internal void ClrPrivateFields()
        {
            this.isLaidOut = false;
            this.bbs = new List<TChunkRect2>();
            // The value -1 means the depth is not yet computed.
            this.depth = -1;
        }

        public TChunk2 Clone()
        {
            TChunk2 chk = new TChunk2(this.id, this.type, this.subType);
            chk.ClrPrivateFields();
            chk.subChunk = this.subChunk;
            // This is a new list, so editing the clone's words leaves this chunk's list unchanged.
            chk.words = new List<string>();
            foreach (string w in this.words)
                chk.words.Add(w);
            chk.selected = this.selected;
            return chk;
        }
    }
}
