/*
 * Represents a typed link between two words given by id strings, with flags for selection, lower
 * links and cross-row links. The internal fields are indices and coordinates set by layout, and
 * ClrPrivateFields resets them to -1. SetEndpoint stores a point on the side whose word id
 * matches. xTop and xBottom choose between the stored x values by comparing the rows of the two
 * words. Clone keeps only the data fields and the selection.
 */
using System.Diagnostics;

namespace SentenceMarkup
{
    public class TLink2
    {
        // Canonical values of the data fields.
        //
        public string type;
        public string subType;
        public string wFrom;
        public string wTo; // words, represented by their IDs

        public bool isLaidOut;
        public bool selected;
        public bool isLowerLink;
        public bool isCrossRowLink;

        // Private fields computed by the layout engine.
        //
        internal int iWordFrom;   // index
        internal int iWordTo;     // index
        internal int iWordForBar;
        internal int linkIdx;
        internal int xFrom;
        internal int yFrom;
        internal int xTo;
        internal int yTo;
        internal int yBar;
        internal int yBarRel;
        internal int cyMinAbove;

        internal bool isRightEstimate;

        public TLink2(string type_, string subType_)
        {
            this.type = type_;
            this.subType = subType_;
            this.wFrom = "";
            this.wTo = "";
            this.selected = false;
            ClrPrivateFields();
        }

        public TLink2(string type_, string subType_, string wFrom_, string wTo_)
        {
            this.type = type_;
            this.subType = subType_;
            this.wFrom = wFrom_;
            this.wTo = wTo_;
            this.selected = false;
            ClrPrivateFields();
        }

        public bool isUnderLink
        {
            // A lower link that also crosses rows does not count as an under link.
            get { return (this.isLowerLink && !this.isCrossRowLink); }
        }


        // Top and bottom endpoints.
        //
        internal int xTop(TSentence2 sent)
        {
            // The lookup takes !isLowerLink as its flag, so upper and lower links resolve their
            // word ids differently.
            TWordInSentence2 wFrom_ = sent.GetWordById(this.wFrom, !this.isLowerLink);
            TWordInSentence2 wTo_ = sent.GetWordById(this.wTo, !this.isLowerLink);

            // For example, wFrom in row 0 and wTo in row 2 gives xFrom. Equal rows give xTo.
            return (wFrom_.row < wTo_.row)? xFrom : xTo;
        }

        internal int xBottom(TSentence2 sent)
        {
            TWordInSentence2 wFrom_ = sent.GetWordById(this.wFrom, !this.isLowerLink);
            TWordInSentence2 wTo_ = sent.GetWordById(this.wTo, !this.isLowerLink);

            // This mirrors xTop and returns the endpoint in the higher-numbered row. Because equal
            // rows also give xTo here, xTop and xBottom agree for a link within one row.
            return (wFrom_.row > wTo_.row)? xFrom : xTo;
        }

        internal void ClrPrivateFields()
        {
            this.iWordFrom = -1;
            this.iWordTo = -1;
            this.iWordForBar = -1;
            this.linkIdx = -1;
            this.xFrom = -1;
            this.yFrom = -1;
            this.xTo = -1;
            this.yTo = -1;
            this.yBar = -1;
            this.yBarRel = -1;
            this.cyMinAbove = -1;
            this.isRightEstimate = false;
            this.isLaidOut = false;
        }

        internal void SetEndpoint(string wordId, int x, int y)
        {
            // If wFrom equals wTo, only the from endpoint is ever set, because this branch is
            // checked first.
            if (wordId == this.wFrom) {
                this.xFrom = x;
                this.yFrom = y;
            }
            else if (wordId == this.wTo) {
                this.xTo = x;
                this.yTo = y;
            }
            else
                Debug.Assert(false, wordId);
        }

        public TLink2 Clone()
        {
            TLink2 lnk = new TLink2(this.type, this.subType, this.wFrom, this.wTo);
            lnk.ClrPrivateFields();
            lnk.selected = this.selected;
            return lnk;
        }
    }
}
