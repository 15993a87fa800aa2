/*
 * Holds one annotated sentence (its words, its chunks, which are spans of words, and typed links
 * between words) and converts it between an XML <s> element, a block of CoNLL-U lines, and the
 * in-memory lists that the rest of the program edits. Loading goes through InitFromXml or
 * InitFromConll, which fill words first and then chunks and links, check every reference against
 * the word list, and set chunkIdCounter so that generated chunk ids do not clash. Saving to XML
 * rewrites the stored element in place: every <seg> and <linkGrp> is stripped, chunks are
 * re-wrapped as <seg> where the word tree allows it, and the remaining chunks and all links are
 * written as <linkGrp> blocks. Saving to CoNLL rewrites only the columns the model owns. Clone and
 * PrepareToSave copy state between an editable copy and the copy tied to the document.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace SentenceMarkup {
    /// <summary>
    /// Chunks and links refer to words, and chunks to other chunks, by string id and never by
    /// index. Every lookup returns the first entry with a matching id.
    /// </summary>
    public class TSentence2 {
        //==================== Members ====================

        // XML data
        public XmlElement elt;
        /// <summary>
        /// This is the next numeric suffix that GenNewChunkId tries. InitFromXml sets it one past
        /// the highest suffix found in the file. PrepareToSave moves it past the counters of both
        /// copies.
        /// </summary>
        protected int chunkIdCounter;

        // CONLL data
        public List<string> conllLines;  // In addition to metacomments (sent_id and text), this also includes "no word here" lines, unlike state.curSenLines.
        /// <summary>
        /// Taken from the CoNLL read state when the sentence is loaded from CoNLL. They stay null
        /// for sentences loaded from XML.
        /// </summary>
        public string conllDocId;
        public string conllParId;
        
        // Common data
        public string id;
        /// <summary>
        /// Words are kept in document order. When Globalno.showEyeOfGod is set, two eye-of-god
        /// entries follow the real words. Every writer skips them by testing isEyeOfGodAny.
        /// </summary>
        public List< TWordInSentence2 > words;
        /// <summary>
        /// A chunk either lists word ids or, through subChunk, names another chunk whose words it
        /// shares. A link stores head and argument ids, and the sentence id itself stands for the
        /// root.
        /// </summary>
        public List< TChunk2 > chunks;
        public List< TLink2 > links;

        // XML data related to indentation
        public string newLine;
        /// <summary>
        /// InitFromXml_Indents or GenerateXmlElt captures these strings, and SaveToXml reuses them
        /// whenever it creates whitespace nodes, so regenerated markup lines up with the rest of
        /// the file. Example: with baseIndent "    " and extraIndent "  ", a new &lt;linkGrp&gt;
        /// starts at six spaces.
        /// </summary>
        public string baseIndent;  // Indentation of the sentence.
        public string extraIndent;  // Indentation of a word.


        //==================== Auxiliary functions ====================

        internal string GetChunkIdPrefix () {
            // Generated chunk ids are the sentence id plus ".chunk" plus a number. Example: for
            // sentence "s1" the third one is "s1.chunk3".
            return id + ".chunk";
        }
        /// <summary>
        /// Starting from chunkIdCounter and counting up, returns the first id of the form prefix
        /// plus number that no chunk in chunks already has. The counter stays at the returned
        /// number, so the caller must add the new chunk to chunks before asking again; otherwise
        /// the same id comes back.
        /// </summary>
        internal string GenNewChunkId () {
            while ( true ) {
                // A negative counter restarts at 1; a counter of 0 is tried as it is.
                if ( chunkIdCounter < 0 )
                    chunkIdCounter = 1;
                string candidate = String.Format ( CultureInfo.InvariantCulture, "{0}{1}", GetChunkIdPrefix (), chunkIdCounter );
                if ( GetChunkById ( candidate ) == null )
                    return candidate;
                ++chunkIdCounter;
            }
        }


        //==================== XML generation for save ====================

        public void GenerateXmlElt ( XmlDocument doc, XmlElement parent, string indentSoFar, string additionalIndent ) {
            // A sentence from CoNLL has no XML yet. This builds a fresh <s> under parent, records
            // the indentation it was asked to use so that SaveToXml reuses it, and ends by calling
            // SaveToXml to add the chunk and link markup.
            newLine = "\n";
            baseIndent = indentSoFar;
            extraIndent = additionalIndent;

            // The whitespace goes before the element, so the <s> starts on its own line at
            // indentSoFar.
            parent.AppendChild ( doc.CreateWhitespace ( newLine + indentSoFar ) );
            elt = doc.CreateElement ( "s" );
            parent.AppendChild( elt );
            elt.SetAttribute ( "xml:id", id );

            foreach ( TWordInSentence2 word in words ) {
                // Eye-of-god entries have no XML form.
                if ( word.isEyeOfGodAny )
                    continue;

                // Punctuation becomes <pc> and any other word becomes <w>. The element is stored
                // on the word, and later save steps reach it through the word.
                XmlElement w = doc.CreateElement ( word.isPunctuation ? "pc" : "w" );
                word.elt = w;
                w.SetAttribute ( "ana", word.ana );
                w.SetAttribute ( "lemma", word.lemma );
                w.SetAttribute ( "msd", word.msd );
                elt.AppendChild ( doc.CreateWhitespace ( newLine + indentSoFar + additionalIndent ) );
                elt.AppendChild ( w );
                w.AppendChild ( doc.CreateTextNode ( word.surface ) );

                bool isJoinedRight = false;
                // The join attribute comes from the word's original CoNLL line. Column 10 (MISC,
                // index 9) is split on '|', and any entry equal to SpaceAfter=No, ignoring case,
                // marks the word as joined to the next one. Example: MISC "SpaceAfter=No|X=1"
                // gives join="right". A word whose conllLineNo is out of range gets no attribute.
                if ( conllLines != null && word.conllLineNo >= 0 && word.conllLineNo < conllLines.Count ) {
                    string[] conllFields = conllLines[word.conllLineNo]?.Split ( '\t' );
                    if ( conllFields != null && conllFields.Length > 9 ) {
                        string[] misc = conllFields[9]?.Split ( '|' );
                        if ( misc != null ) {
                            for ( int i = 0; i < misc.Length; ++i )
                                if ( misc[i].Equals ( "SpaceAfter=No", StringComparison.InvariantCultureIgnoreCase ) )
                                    isJoinedRight = true;
                        }
                    }
                }
                if ( isJoinedRight )
                    w.SetAttribute ( "join", "right" );
            }
            // Closes the element with a line break back at the sentence's indentation, unless
            // whitespace already ends it. An <s> with no words gets this whitespace too.
            if ( elt.LastChild == null || elt.LastChild.NodeType != XmlNodeType.Whitespace )
                elt.AppendChild ( doc.CreateWhitespace ( newLine + indentSoFar ) );

            SaveToXml ();
        }


        //==================== Clone for undo ====================

        private static void GatherXmlIds ( XmlElement e, Dictionary< string, XmlElement > results ) {
            // Maps every xml:id in the subtree to its element, including the root element itself.
            // When an id appears twice, the later element overwrites the earlier one.
            string id = e.GetAttribute ( "xml:id" );
            if ( id != null && id != "" )
                results [ id ] = e;
            for ( XmlNode n = e.FirstChild;  n != null;  n = n.NextSibling )
                if ( n.NodeType == XmlNodeType.Element )
                    GatherXmlIds ( ( XmlElement ) n, results );
        }

        /// <summary>
        /// Makes a deep copy for undo. Words, links and chunks are cloned one by one into new
        /// lists, and the CoNLL lines are copied into a new list, so editing the clone does not
        /// change this sentence's lists. With cloneEltToo, the XML element is deep-cloned as well
        /// and each cloned word is re-pointed at its element in the cloned tree.
        /// </summary>
        public TSentence2 Clone ( bool cloneEltToo ) {
            TSentence2 clone = new TSentence2 ();
            clone.id = id;
            clone.chunkIdCounter = chunkIdCounter;
            clone.words= new List< TWordInSentence2 >();
            foreach ( TWordInSentence2 word in words )
                clone.words.Add ( word.Clone () );
            clone.links= new List< TLink2 >();
            foreach ( TLink2 link in links )
                clone.links.Add ( link.Clone () );
            clone.chunks= new List< TChunk2 >();
            foreach ( TChunk2 chunk in chunks )
                clone.chunks.Add ( chunk.Clone () );
            clone.baseIndent = baseIndent;
            clone.extraIndent = extraIndent;
            clone.newLine = newLine;

            clone.elt = null;
            if ( cloneEltToo  &&  elt != null ) {
                // Right after CloneNode, the word clones would still point into the original tree;
                // looking each one up by xml:id in the copy re-points it. Each word's id without
                // its eye-of-god suffix must be present in the copy, and the assert checks this.
                clone.elt = ( XmlElement ) elt.CloneNode ( true );
                Dictionary< string, XmlElement > xmlIds = new Dictionary< string, XmlElement > ();
                GatherXmlIds ( clone.elt, xmlIds );
                foreach ( TWordInSentence2 wClone in clone.words ) {
                    string xmlId = wClone.GetIdWithoutEyeOfGodSuffix ();
                    Trace.Assert ( xmlIds.ContainsKey ( xmlId ) );
                    wClone.elt = xmlIds [ xmlId ];
                }
                // Chunk elements are not mapped and stay null. SaveToXml rebuilds every <seg> and
                // <link> in any case.
                foreach ( TChunk2 chClone in clone.chunks ) {
                    chClone.elt = null;
                }
            }

            if ( conllLines == null )
                clone.conllLines = null;
            else {
                clone.conllLines = new List< string >();
                foreach ( string line in conllLines )
                    clone.conllLines.Add ( line );
            }

            return clone;
        }

        /// <summary>
        /// Does the reverse of Clone: copies the edited state held by clone back into this
        /// sentence, which keeps the document's XML element. The words must match one to one by
        /// position, as the asserts check. Each word copies its own data through PrepareToSave,
        /// while chunks and links are replaced by fresh clones of the clone's lists.
        /// </summary>
        public void PrepareToSave ( TSentence2 clone ) {
            Trace.Assert ( clone != null );
            Trace.Assert ( clone.id == id );
            Trace.Assert ( clone.words.Count == words.Count );
            for ( int i = 0;  i < words.Count;  ++i )
                words [ i ].PrepareToSave ( clone.words [ i ] );
            chunks = new List< TChunk2 >();
            foreach ( TChunk2 ch in clone.chunks )
                chunks.Add ( ch.Clone () );
            links = new List< TLink2 >();
            foreach ( TLink2 l in clone.links )
                links.Add ( l.Clone () );
            // Moves past both counters so that ids generated after saving cannot repeat an id used
            // in either copy. Example: a counter of 5 here and 8 in the clone gives 9.
            chunkIdCounter = Math.Max ( chunkIdCounter, clone.chunkIdCounter ) + 1;

            // The CoNLL lines are copied into a new list, and a null list stays null.
            if ( clone.conllLines == null )
                conllLines = null;
            else {
                conllLines = new List< string >();
                foreach ( string line in clone.conllLines )
                    conllLines.Add ( line );
            }
        }

        public void UnselectAllWords () {
            foreach ( TWordInSentence2 w in words )
                w.selected = false;
        }
        public void UnselectAllLinks () {
            foreach ( TLink2 l in links )
                l.selected = false;
        }
        public void UnselectAllChunks () {
            foreach ( TChunk2 ch in chunks )
                ch.selected = false;
        }
        /// <summary>
        /// Clears the selected flag on every chunk, link and word.
        /// </summary>
        public void UnselectAll () {
            UnselectAllChunks ();
            UnselectAllLinks ();
            UnselectAllWords ();
        }


        //==================== TSentence: constructors etc. ====================

        public TSentence2 () {
            // Sets the defaults: two spaces per nesting level and "\n" line ends.
            // InitFromXml_Indents or GenerateXmlElt overwrites them with values read from the real
            // document.
            elt = null;
            id = null;
            conllDocId = null;
            conllParId = null;
            words = new List< TWordInSentence2 >();
            chunks = new List< TChunk2 >();
            links = new List< TLink2 >();
            chunkIdCounter = 0;
            baseIndent = "";
            extraIndent = "  ";
            newLine = "\n";
        }
        /// <summary>
        /// Builds debug text: the id in brackets, then each real word's surface preceded by a
        /// space. Example: "[s1] The dog barks".
        /// </summary>
        public override string ToString () {
            string ret = "[" + ( id == null ? "null" : id ) + "]";
            if ( words != null ) {
                foreach ( TWordInSentence2 w in words ) {
                    if ( w.isEyeOfGodAny )
                        continue;
                    ret += " " + w.surface;
                }
            }
            return ret;
        }

        /// <summary>
        /// A word matches if its id equals wordId, or if it is an eye-of-god word whose id is
        /// wordId plus "Upper" (when useUpperEye is set) or plus "Lower" (when it is not). Example:
        /// "s1" with useUpperEye finds "s1Upper". The first match in list order wins, null entries
        /// are skipped, and null is returned when nothing matches.
        /// </summary>
        public TWordInSentence2 GetWordById ( string wordId, bool useUpperEye ) {
            if ( words == null )
                return null;
            foreach ( TWordInSentence2 w in words ) {
                if ( w == null )
                    continue;
                if ( w.id == wordId )
                    return w;
                if ( w.isEyeOfGodAny ) {
                    if ( useUpperEye  &&  w.isEyeOfGodUpper  &&  w.id == wordId + "Upper" )
                        return w;
                    if ( !useUpperEye  &&  w.isEyeOfGodLower  &&  w.id == wordId + "Lower" )
                        return w;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the ids of all chunks whose own words list contains wordId. A chunk that refers
        /// to the word only through an empty list and a subChunk is not found.
        /// </summary>
        public List< string > GetChunksOfWord ( string wordId ) {
            List< string > ret = new List< string >();
            if ( chunks != null ) {
                foreach ( TChunk2 ch in chunks ) {
                    if ( ch.words != null && ch.words.Contains ( wordId ) )
                        ret.Add ( ch.id );
                }
            }
            return ret;
        }
        public List< string > GetChunksOfWord ( TWordInSentence2 word ) {
            return GetChunksOfWord ( word == null ? "" : word.id );
        }
        /// <summary>
        /// Linear search in which the first chunk with that id wins. Returns null when there is no
        /// match or chunks is null.
        /// </summary>
        public TChunk2 GetChunkById ( string chunkId ) {
            if ( chunks == null )
                return null;
            foreach ( TChunk2 c in chunks ) {
                if ( c != null  &&  c.id == chunkId )
                    return c;
            }
            return null;
        }
        /// <summary>
        /// Returns the chunk whose subChunk names subChunkId, or null. GetSuperChunk does the same
        /// search but returns the id, or "".
        /// </summary>
        public TChunk2 FindSuperChunk ( string subChunkId ) {
            foreach ( TChunk2 chunk in chunks ) {
                if ( chunk.subChunk == subChunkId )
                    return chunk;
            }
            return null;
        }


        //==================== TSentence: loading from XML
        protected void InitFromXml_Words ( XmlElement e ) {
            // Collects words recursively in document order. Inside <choice>, only the one <orig>
            // or <reg> child that holds <w> or <pc> elements with an xml:id is read, so
            // alternative readings do not add words twice. Zero such children, or more than one,
            // throw. Other elements are descended into, and each <w> or <pc> becomes a word.
            if ( e.Name == "choice" ) {
                List< XmlElement > optionsWithWords = new List< XmlElement >();
                for ( XmlNode n = e.FirstChild;  n != null;  n = n.NextSibling ) {
                    if ( n.NodeType != XmlNodeType.Element )
                        continue;
                    XmlElement nn = ( XmlElement ) n;
                    // Children other than <orig> and <reg> are logged and ignored rather than
                    // treated as errors.
                    if ( nn.Name != "orig"  &&  nn.Name != "reg" ) {
                        Debug.WriteLine ( "Warning: unexpected child <" + nn.Name + "> in <" + e.Name + ">." );
                        continue;
                    }
                    // Now we know nn is either <orig> or <reg>.
                    bool containsIDs = false;
                    for ( XmlNode nnn = nn.FirstChild;  nnn != null;  nnn = nnn.NextSibling ) {
                        if ( nnn.NodeType != XmlNodeType.Element )
                            continue;
                        XmlElement wordNode = ( XmlElement ) nnn;
                        if ( wordNode.Name != "w"  &&  wordNode.Name != "pc" )
                            continue;
                        string wordID = wordNode.GetAttribute ( "xml:id" );
                        if ( wordID == null  ||  wordID == "" )
                            continue;
                        containsIDs = true;
                    }
                    if ( containsIDs )
                        optionsWithWords.Add ( nn );
                }
                if ( optionsWithWords.Count == 0 )
                    throw new Exception ( String.Format ( "<{0}> has no child containing words with IDs.", e.Name ) );
                if ( optionsWithWords.Count > 1 )
                    throw new Exception ( String.Format ( "<{0}> has {1} children containing words with IDs (there should be exactly one).", e.Name, optionsWithWords.Count ) );
                foreach ( XmlElement wordNode in optionsWithWords )
                    InitFromXml_Words ( wordNode );
            }
            else if ( e.Name == "w"  ||  e.Name == "pc" ) {
                TWordInSentence2 w = new TWordInSentence2 ();
                w.InitFromXml ( e );
                words.Add ( w );
            }
            else {
                for ( XmlNode n = e.FirstChild;  n != null;  n = n.NextSibling )
                    if ( n.NodeType == XmlNodeType.Element )
                        InitFromXml_Words ( ( XmlElement ) n );
            }
        }

        /// <summary>
        /// Returns true when every entry of candidateSubset is also in candidateSuperset. A null
        /// subset counts as empty and is a subset of anything; a null superset contains nothing.
        /// Duplicates are not counted, so ["a","a"] is a subset of ["a"].
        /// </summary>
        public static bool IsSubsetOf ( List< string > candidateSubset, List< string > candidateSuperset ) {
            if ( candidateSubset == null )
                return true;
            foreach ( string e in candidateSubset )
                if ( candidateSuperset == null  ||  !candidateSuperset.Contains ( e ) )
                    return false;
            return true;
        }

        /// <summary>
        /// Records the xml:id of every &lt;seg&gt; and &lt;link&gt; under e. InitFromXml uses these
        /// ids to tell a target that names a chunk from one that names a word, and to find the
        /// highest numeric chunk suffix.
        /// </summary>
        protected void InitFromXml_GatherLinkIds ( XmlElement e, Dictionary< string, bool > dest ) {
            if ( e.Name == "seg"  ||  e.Name == "link" ) {
                string id = e.GetAttribute ( "xml:id" );
                if ( id != null  &&  id != "" )
                    dest [ id ] = true;
            }
            for ( XmlNode n = e.FirstChild;  n != null;  n = n.NextSibling )
                if ( n.NodeType == XmlNodeType.Element )
                    InitFromXml_GatherLinkIds ( ( XmlElement ) n, dest );
        }

        /// <summary>
        /// Walks the sentence element and turns markup into chunks and links. A &lt;seg&gt; becomes
        /// a chunk of every word whose element lies inside it, and its children are then searched
        /// for nested &lt;seg&gt;s. A &lt;linkGrp&gt; of a known link type yields dependency links;
        /// otherwise, if its type is a known chunk type, each &lt;link&gt; in it becomes a chunk
        /// listing its targets. Other elements are descended into. Unknown types and malformed
        /// attributes throw, and the message quotes the offending markup.
        /// </summary>
        protected void InitFromXml_Links ( XmlElement e ) {
            if ( e.Name == "seg" ) {
                string segId = e.GetAttribute ( "xml:id" ); // a <link> of another chunk may name it
                // A <seg> without an xml:id gets a generated id at once. The chunk is added to
                // chunks in this same call, so the next generated id is different.
                TChunk2 chunk = new TChunk2 ( segId != "" ? segId : GenNewChunkId (), e.GetAttribute ( "type" ), e.GetAttribute ( "subtype" ) );
                if ( TSaveSettings2.settings.GetChunkSubType ( chunk.type, chunk.subType ) == null )
                    throw new Exception ( String.Format ( "Unknown chunk type: <{0} {1}=\"{2}\" {3}=\"{4}\">.", e.Name, "type", chunk.type, "subtype", chunk.subType ) );
                // Membership is decided by position in the XML tree, not by any target attribute,
                // so the words of nested <seg>s also belong to the outer chunk.
                foreach ( TWordInSentence2 w in words )
                    if ( Xml.IsDescendantOf ( w.elt, e, elt ) )
                        chunk.words.Add ( w.id );
                chunk.elt = e;
                chunks.Add ( chunk );
                XmlNode n = e.FirstChild;
                while ( n != null ) {
                    if ( n.NodeType == XmlNodeType.Element )
                        InitFromXml_Links ( ( XmlElement ) n );
                    n = n.NextSibling;
                }
            }
            else if ( e.Name == "linkGrp" ) {
                string type = e.GetAttribute ( "type" );
                TLinkType2 lnkType = TSaveSettings2.settings.GetLinkType ( type );
                TChunkType2 chType = TSaveSettings2.settings.GetChunkType ( type );
                if ( lnkType == null  &&  chType == null )
                    throw new Exception ( String.Format ( "Unknown link type: <{0} {1}=\"{2}\">.", e.Name, "type", type ) );
                // When corresp is present, it must point back to this sentence as "#" plus its id.
                string corresp = e.GetAttribute ( "corresp" );
                if ( corresp != null  &&  corresp != "" ) {
                    if ( corresp != "#" + id )
                        throw new Exception ( String.Format ( "The sentence with id=\"{0}\" contains <{1} {2}=\"{3}\">.", id, e.Name, "corresp", corresp ) );
                }

                string targFunc = e.GetAttribute ( "targFunc" );
                // A type that is known both as a link type and as a chunk type is read as links.
                if ( lnkType != null ) { // This is a dependency link, we assume.
                    // Extract list of the targFuncs, count heads and arguments.
                    List< string > targFuncList = Utils.SplitOnWs ( targFunc );
                    // targFunc must name exactly two parts, one "head" and one "argument", in
                    // either order. A repeated function sets its index to -2 so the check below
                    // fails. Example: "argument head" gives iArg 0 and iHead 1, so the target
                    // "#s1.4 #s1.2" becomes a link from s1.2 to s1.4.
                    int nLinkParts = targFuncList.Count;
                    int iHead = -1;
                    int iArg = -1;
                    bool hasOtherFunctionsToo = false;
                    for ( int i = 0;  i < targFuncList.Count;  ++i ) {
                        if ( targFuncList [ i ] == "head" )
                            iHead = iHead == -1 ? i : -2;
                        else if ( targFuncList [ i ] == "argument" )
                            iArg = iArg == -1 ? i : -2;
                        else
                            hasOtherFunctionsToo = true;
                    }
                    if ( nLinkParts != 2  ||  iHead < 0  ||  iArg < 0  ||  hasOtherFunctionsToo )
                        throw new Exception ( String.Format ( "The sentence with id=\"{0}\" contains <{1} {2}=\"{3}\"> (it should have exactly one \"{4}\" and exactly one \"{5}\").", id, e.Name, "corresp", corresp, "head", "argument" ) );

                    for ( XmlNode n = e.FirstChild;  n != null;  n = n.NextSibling ) {
                        if ( n.NodeType != XmlNodeType.Element )
                            continue;
                        XmlElement el = ( XmlElement ) n;
                        if ( el.Name != "link" )
                            throw new Exception ( "Unexpected element <" + el.Name + "> inside <" + e.Name + ">." );
                        string ana = el.GetAttribute ( "ana" );
                        string target = el.GetAttribute ( "target" );
                        // The ana value is the link type's prefix, a colon, and a subtype.
                        // Example: with prefix "ud", "ud:nsubj" gives the subtype "nsubj". The
                        // subtype must be known to the link type.
                        if ( !ana.StartsWith ( lnkType.anaPrefix + ":" ) )
                            throw new Exception ( String.Format ( "In <{0} {1}=\"{2}\"> there is a <{3} {4}=\"{5}\"> (the prefix should be \"{6}\").", e.Name, "type", type, el.Name, "ana", ana, lnkType.anaPrefix + ":" ) );
                        string linkSubType = ana.Substring ( lnkType.anaPrefix.Length + 1 );
                        if ( lnkType.GetSubType ( linkSubType ) == null )
                            throw new Exception ( String.Format ( "Unknown link type: <{0} {1}=\"{2}\"> <{3} {4}=\"{5}\">.", e.Name, "type", type, el.Name, "ana", ana ) );
                        List< string > linkParts = Utils.SplitOnWs ( target );
                        if ( linkParts.Count != nLinkParts )
                            throw new Exception ( String.Format ( "Error in <{0} {1}=\"{2}\" {3}=\"{4}\"> <{5} {6}=\"{7}\" {8}=\"{9}\">: the link has {10} components; according to {4}, there should be {11} of them.", e.Name, "type", type, "targFunc", targFunc, el.Name, "ana", ana, "target", target, linkParts.Count, nLinkParts ) );
                        // Each part must be "#" followed by an id. The sentence's own id is
                        // accepted as the root; any other id must belong to a word of this
                        // sentence.
                        for ( int i = 0;  i < linkParts.Count;  ++i ) {
                            string part = linkParts [ i ];
                            if ( !part.StartsWith ( "#" ) )
                                throw new Exception ( String.Format ( "The string \"{8}\" is not of the form #wordId, in <{0} {1}=\"{2}\"> <{3} {4}=\"{5}\" {6}=\"{7}\">.", e.Name, "type", type, el.Name, "ana", ana, "target", target, part ) );
                            part = part.Substring ( 1 );
                            if ( part != id  &&  GetWordById ( part, false ) == null )
                                throw new Exception ( String.Format ( "Error in chunk <{0} {1}=\"{2}\"> <{3} {4}=\"{5}\" {6}=\"{7}\">: there is no word \"#{8}\" in this sentence.", e.Name, "type", type, el.Name, "ana", ana, "target", target, part ) );
                            linkParts [ i ] = part;
                        }
                        string from = linkParts [ iHead ];
                        string to = linkParts [ iArg ];
                        // Links from a word to itself are rejected.
                        if ( from == to )
                            throw new Exception ( String.Format ( "Error in chunk <{0} {1}=\"{2}\"> <{3} {4}=\"{5}\" {6}=\"{7}\">: the start and end of the link must be distinct.", e.Name, "type", type, el.Name, "ana", ana, "target", target ) );
                        TLink2 link = new TLink2 ( type, linkSubType, from, to );
                        links.Add ( link );
                    }
                }
                else { // This is a "link" that is really a chunk.
                    // Chunk groups must not carry targFunc, because their targets have no roles.
                    if ( targFunc != "" )
                        throw new Exception ( String.Format ( "The sentence with id=\"{0}\" contains <{1} {2}=\"{3}\"> with the attribute \"{4}\".", id, e.Name, "type", type, "targFunc" ) );

                    for ( XmlNode n = e.FirstChild;  n != null;  n = n.NextSibling ) {
                        if ( n.NodeType != XmlNodeType.Element )
                            continue;
                        XmlElement el = ( XmlElement ) n;
                        if ( el.Name != "link" )
                            throw new Exception ( "Unexpected element <" + el.Name + "> inside <" + e.Name + ">." );
                        string ana = el.GetAttribute ( "ana" );
                        if ( ana == null )
                            ana = "";
                        string target = el.GetAttribute ( "target" );
                        if ( target == null )
                            target = "";
                        // The same prefix rule as for links applies here, checked against the
                        // chunk type's prefix.
                        if ( !ana.StartsWith ( chType.anaPrefix + ":" ) )
                            throw new Exception ( String.Format ( "In <{0} {1}=\"{2}\"> there is a <{3} {4}=\"{5}\"> (the prefix should be \"{6}\").", e.Name, "type", type, el.Name, "ana", ana, chType.anaPrefix + ":" ) );
                        string chSubType = ana.Substring ( chType.anaPrefix.Length + 1 );
                        if ( chType.GetSubType ( chSubType ) == null )
                            throw new Exception ( String.Format ( "Unknown chunk type: <{0} {1}=\"{2}\"> <{3} {4}=\"{5}\">.", e.Name, "type", type, el.Name, "ana", ana ) );
                        List< string > linkParts = Utils.SplitOnWs ( target );
                        if ( linkParts.Count <= 0 )
                            throw new Exception ( String.Format ( "Empty chunk: <{0} {1}=\"{2}\"> <{3} {4}=\"{5}\" {6}=\"{7}\">.", e.Name, "type", type, el.Name, "ana", ana, "target", target ) );
                        // Targets are only stripped of their "#" here and not checked, because a
                        // target may name another chunk instead of a word. InitFromXml checks them
                        // after all chunks exist.
                        for ( int i = 0;  i < linkParts.Count;  ++i ) {
                            string part = linkParts [ i ];
                            if ( !part.StartsWith ( "#" ) )
                                throw new Exception ( String.Format ( "The string \"{8}\" is not of the form #wordId, in <{0} {1}=\"{2}\"> <{3} {4}=\"{5}\" {6}=\"{7}\">.", e.Name, "type", type, el.Name, "ana", ana, "target", target, part ) );
                            part = part.Substring ( 1 );
                            linkParts [ i ] = part;
                        }

                        // An empty id is kept for now; InitFromXml later gives such chunks a
                        // generated id.
                        string chId = el.GetAttribute ( "xml:id" );
                        if ( chId == null )
                            chId = "";
                        TChunk2 chunk = new TChunk2 ( chId, type, chSubType );
                        chunk.words = linkParts;
                        chunk.elt = el;
                        chunks.Add ( chunk );
                    }
                }
            }
            else {
                XmlNode n = e.FirstChild;
                while ( n != null ) {
                    if ( n.NodeType == XmlNodeType.Element )
                        InitFromXml_Links ( ( XmlElement ) n );
                    n = n.NextSibling;
                }
            }
        }

        /// <summary>
        /// Ordinary text nodes count as well as whitespace nodes, so indentation is also read from
        /// mixed content.
        /// </summary>
        protected static bool IsWsOrText ( XmlNode n ) {
            if ( n == null )
                return false;
            return n.NodeType == XmlNodeType.Whitespace  ||  n.NodeType == XmlNodeType.SignificantWhitespace  ||  n.NodeType == XmlNodeType.Text;
        }

        /// <summary>
        /// Returns the part of the preceding text sibling that follows its last line break, which
        /// is the indentation of the line elt starts on. Example: "\n    " gives "    ". A text
        /// sibling without a line break is returned whole, and no text sibling gives "".
        /// </summary>
        protected static string GetPrecedingIndent ( XmlElement elt ) {
            if ( elt == null )
                return "";
            XmlNode n = elt.PreviousSibling;
            if ( n != null  &&  IsWsOrText ( n ) ) {
                string s = n.InnerText;
                if ( s == null )
                    s = "";
                int iWsAfter = s.LastIndexOfAny ( new char [] { '\n', '\r' } );
                if ( iWsAfter >= 0 )
                    s = s.Substring ( iWsAfter + 1 );
                return s;
            }
            return "";
        }

        /// <summary>
        /// Reads the sentence's layout from the document. baseIndent is what follows the last line
        /// break before &lt;s&gt;, and newLine is that break, taken as "\r\n" when a CR comes just
        /// before the LF. extraIndent is the shortest non-empty remainder, after baseIndent, of the
        /// indentation found inside &lt;s&gt;. Example: "\r\n  " before &lt;s&gt; and "\r\n
        /// &lt;w&gt;" inside give newLine "\r\n", baseIndent "  " and extraIndent "  ". Inner text
        /// that does not start with baseIndent is ignored, and if nothing qualifies, extraIndent
        /// stays "".
        /// </summary>
        protected void InitFromXml_Indents () {
            baseIndent = "";
            extraIndent = "";
            newLine = "\n";

            XmlNode n = elt.PreviousSibling;
            if ( n != null  &&  IsWsOrText ( n ) ) {
                baseIndent = n.InnerText;
                if ( baseIndent == null )
                    baseIndent = "";
                int iWsAfter = baseIndent.LastIndexOfAny ( new char [] { '\n', '\r' } );
                if ( iWsAfter >= 0 ) {
                    if ( iWsAfter > 0 && baseIndent [ iWsAfter ] == '\n' && baseIndent [ iWsAfter - 1 ] == '\r' )
                        newLine = "\r\n";
                    else
                        newLine = "" + baseIndent [ iWsAfter ];
                    baseIndent = baseIndent.Substring ( iWsAfter + 1 );
                }
            }

            for ( n = elt.FirstChild;  n != null;  n = n.NextSibling ) {
                if ( !IsWsOrText ( n ) )
                    continue;
                string s = n.InnerText;
                if ( s == null  ||  s == "" )
                    continue;
                int iWsAfter = s.LastIndexOfAny ( new char [] { '\n', '\r' } );
                if ( iWsAfter >= 0 )
                    s = s.Substring ( iWsAfter + 1 );
                if ( !s.StartsWith ( baseIndent ) )
                    continue;
                s = s.Substring ( baseIndent.Length );
                if ( s.Length > 0 ) // The "if" is not necessary, but just in case.
                    if ( extraIndent == "" || s.Length < extraIndent.Length )
                        extraIndent = s;
            }
        }

        /// <summary>
        /// Loads the sentence from an &lt;s&gt; element in a fixed order: indentation, words,
        /// chunks and links, then sub-chunk references. The order matters. Links are checked
        /// against the word list, so words must come first. Chunk ids generated here must not clash
        /// with ids already in the file, so the counter is computed before InitFromXml_Links runs.
        /// Any structural problem throws.
        /// </summary>
        public void InitFromXml ( XmlElement elt_ ) {
            elt = elt_;
            id = "";
            words = new List< TWordInSentence2 >();
            chunks = new List< TChunk2 >();
            links = new List< TLink2 >();
            if ( elt_.Name != "s" )
                throw new Exception ( String.Format ( "TSentence2.InitFromXml: unexpected element <{0}> instead of <{1}>.", elt.Name, "s" ) );

            id = elt.GetAttribute ( "xml:id" );
            InitFromXml_Indents ();
            InitFromXml_Words ( elt );
            // Two eye-of-god entries, upper then lower, both set up from the sentence id, are
            // appended after the real words.
            if ( Globalno.showEyeOfGod ) {
                TWordInSentence2 eyeOfGod1 = new TWordInSentence2 ();
                eyeOfGod1.InitEyeOfGod ( id, true );
                words.Add ( eyeOfGod1 );
                TWordInSentence2 eyeOfGod2 = new TWordInSentence2 ();
                eyeOfGod2.InitEyeOfGod ( id, false );
                words.Add ( eyeOfGod2 );
            }

            // Collects every <seg>/<link> xml:id. A link chunk whose single target is one of these
            // IDs is then treated as pointing at a sub-chunk, not at a word.
            Dictionary< string, bool > linkIds = new Dictionary< string, bool > ();
            InitFromXml_GatherLinkIds ( elt, linkIds );
            string chunkIdPrefix = GetChunkIdPrefix ();
            // Generated chunk IDs must continue past the highest numeric suffix already in use
            // under this sentence's prefix. Example: ids "s1.chunk3" and "s1.chunk7" in the file give
            // a counter of 8.
            chunkIdCounter = 0;
            // Ids whose suffix after the prefix is not an integer, such as "s1.chunkX", are
            // skipped.
            foreach ( string linkId in linkIds.Keys ) {
                if ( !linkId.StartsWith ( chunkIdPrefix ) )
                    continue;
                int n;
                if ( !int.TryParse ( linkId.Substring ( chunkIdPrefix.Length ), out n ) )
                    continue;
                if ( n > chunkIdCounter )
                    chunkIdCounter = n;
            }
            // The counter ends one past the highest suffix found, or at 1 when none is found.
            ++chunkIdCounter;
            InitFromXml_Links ( elt ); // This also adds <seg>s to chunks.
            List< int > superChunkIds = new List< int > (); // Indices of chunks (i.e., super-chunks).
            // This second pass runs once every chunk exists. It fills in missing ids. For a <link>
            // chunk, it turns a single target that names a chunk into a sub-chunk reference and
            // checks that all other targets are real words. For a <seg> chunk, it links the chunk
            // to the nearest enclosing <seg> when both cover the same words.
            for ( int i = 0; i < chunks.Count;  ++i ) {
                TChunk2 c = chunks [ i ];
                if ( c.id == null || c.id == "" )
                    c.id = GenNewChunkId ();
                if ( c.elt.Name == "link" ) {
                    superChunkIds.Add ( i );
                    // Example: a <link target="#s1.chunk2"> whose only target is a gathered id
                    // becomes a chunk with subChunk "s1.chunk2" and no words of its own.
                    if ( c.words.Count == 1  &&  linkIds.ContainsKey ( c.words [ 0 ] ) ) {
                        c.subChunk = c.words [ 0 ];
                        c.words.Clear ();
                    }
                    foreach ( string wordID in c.words )
                        if ( GetWordById ( wordID, false ) == null )
                        throw new Exception ( String.Format ( "Error in chunk <{0} {1}=\"{2}\"> <{3} {4}=\"{5}\" {6}=\"{7}\">: there is no word \"#{8}\" in this sentence.", ( ( XmlElement ) c.elt.ParentNode ).Name, "type", c.type, c.elt.Name, "ana", c.elt.GetAttribute ( "ana" ), "target", c.elt.GetAttribute ( "target" ), wordID ) );
                }
                else if ( c.elt.Name == "seg" ) {
                    // Climbs to the nearest <seg> ancestor below the <s>. Reaching the <s> itself,
                    // or the top of the document, means there is no such ancestor.
                    XmlElement from = c.elt;
                    XmlElement ancestor = from;
                    while ( true ) {
                        ancestor = ( XmlElement ) ancestor.ParentNode;
                        if ( ancestor == null  ||  ancestor == elt_ ) {
                            ancestor = null;
                            break;
                        }
                        if ( ancestor.Name == "seg" )
                            break;
                    }
                    TChunk2 ancChunk = null;
                    if ( ancestor != null ) {
                        for ( int j = 0;  j < chunks.Count;  ++j )
                            if ( chunks [ j ].elt == ancestor ) {
                                ancChunk = chunks [ j ];
                                break;
                            }
                    }
                    // Membership is by position in the tree, so the inner seg's words are always
                    // among the outer seg's words. When the two sets are equal, the outer chunk
                    // adds no words and is recorded as referring to the inner one.
                    if ( ancChunk != null ) {
                        Trace.Assert ( TSentence2.IsSubsetOf ( c.words, ancChunk.words ) );
                        if ( TSentence2.IsSubsetOf ( ancChunk.words, c.words ) )
                            ancChunk.subChunk = c.id;
                    }
                }
                else
                    Trace.Assert ( false );
            }
            // Order the global chunks so that smallest chunks are analyzed first.
            if ( superChunkIds.Count > 0 )
                SortChunksTopologically ( superChunkIds, 0, superChunkIds.Count - 1 );
            // Now the low-level chunks.
            foreach ( int i in superChunkIds ) {
                // superChunkIds is now sorted, so a sub-chunk that is itself a <link> chunk has
                // its words copied before its super-chunk copies them. Example: if A refers to B
                // and B refers to the <seg> C, B first gets C's words and then A gets B's.
                TChunk2 c = chunks [ i ];
                if ( c.subChunk == null  ||  c.subChunk == "" )
                    continue;
                Trace.Assert ( c.words == null  ||  c.words.Count == 0 );
                TChunk2 ch = GetChunkById ( c.subChunk );
                Trace.Assert ( ch != null );
                if ( c.words == null )
                    c.words = new List< string >();
                else
                    c.words.Clear ();
                foreach ( string w in ch.words )
                    c.words.Add ( w );
            }
        }
        /// <summary>
        /// Builds the sentence from the lines of one CoNLL block and keeps a copy of them in
        /// conllLines, so that saving can rewrite only the changed columns. state.Update reads the
        /// comment lines for sent_id and the document and paragraph ids; a block without a sent_id
        /// throws after its words are parsed. Each line that does not start with "#" becomes a word
        /// whose conllLineNo is that line's index in lines.
        /// </summary>
        public void InitFromConll ( List< string > lines, int firstLineNo, TConllReadState state ) {
            words = new List< TWordInSentence2 >();
            chunks = new List< TChunk2 >();
            links = new List< TLink2 >();
            conllLines = new List< string >();
            foreach ( string line in lines )
                conllLines.Add ( line );

            // curSentId is reset so that a sent_id left over from an earlier sentence cannot be
            // taken for this one's.
            state.curSentId = null;
            state.Update ( lines );
            bool haveSentId = state.curSentId != null;
            id = state.curSentId;
            conllDocId = state.curDocId;
            conllParId = state.curParId;

            elt = null;

            for ( int i = 0;  i < lines.Count;  ++i ) {
                string line = lines [ i ];
                if ( line.StartsWith ( "#" ) )
                    continue;
                string [] fields = line.Split ( '\t' );
                if ( fields == null  ||  fields.Length <= 0 )
                    continue;
                TWordInSentence2 w = new TWordInSentence2 ();
                w.InitFromConll ( fields, i );
                // Word ids are prefixed with the sentence id. Example: sentence "s1" and word id
                // "3" give "s1.3".
                w.id = id + "." + w.id;
                words.Add ( w );
            }

            if ( !haveSentId )
                throw new Exception ( "TSentence2.InitFromConll[lines " + firstLineNo.ToString () + ".." + ( firstLineNo + lines.Count - 1 ).ToString () + ": no sent_id comment found." );

            if ( Globalno.showEyeOfGod ) {
                TWordInSentence2 eyeOfGod1 = new TWordInSentence2 ();
                eyeOfGod1.InitEyeOfGod ( id, true );
                words.Add ( eyeOfGod1 );
                TWordInSentence2 eyeOfGod2 = new TWordInSentence2 ();
                eyeOfGod2.InitEyeOfGod ( id, false );
                words.Add ( eyeOfGod2 );
            }

            // This second pass turns HEAD (index 6) and DEPREL (index 7) into one link per word,
            // from its head to the word. "_" or a missing column counts as empty. When both are
            // empty there is no link, and when only one is empty the code throws. HEAD "0" is the
            // root, which is represented by the sentence id. Example: in "s1", HEAD "2" with
            // DEPREL "nsubj" on word "s1.3" gives a UD-SYN link from s1.2 to s1.3 with subtype
            // "nsubj".
            string posEx = "TSentence2.InitFromConll[" + id + ", line ";
            foreach ( TWordInSentence2 w in words ) {
                if ( w.isEyeOfGodAny )
                    continue;
                string[] fields = lines [ w.conllLineNo ].Split ( '\t' );
                string head = fields.Length <= 6 ? "" : fields [ 6 ];
                if ( head == null || head == "_" )
                    head = "";
                string relation = fields.Length <= 7 ? "" : fields [ 7 ];
                if ( relation == null || relation == "_" )
                    relation = "";
                if ( head == ""  &&  relation == "" )
                    continue;
                if ( head != "" && relation == "" )
                    throw new Exception ( posEx + ( firstLineNo + w.conllLineNo ).ToString () + "]: a HEAD is given but DEPREL is empty.");
                if ( head == "" && relation != "" )
                    throw new Exception ( posEx + ( firstLineNo + w.conllLineNo ).ToString () + "]: a DEPREL is given but HEAD is empty.");
                if ( head == "0" )
                    head = id;
                else
                    head = id + "." + head;
                // Ready to create the link.
                int iFrom = GetWordIndex ( head, false );
                if ( iFrom < 0 )
                    throw new Exception ( posEx + ( firstLineNo + w.conllLineNo ).ToString () + "]: HEAD = \"" + head + "\", there is no word with this ID in this sentence." );
                TLink2 lnk = new TLink2 ( "UD-SYN", relation, head, w.id );
                links.Add ( lnk );
            }
        }


        //==================== TSentence: saving to XML

        protected static void MergeTextNodes ( XmlElement e ) {
            // Joins each run of adjacent text or whitespace children of e into the first node of
            // the run, so later passes see at most one text node between elements. Only direct
            // children are merged; Indent and Unindent call this at every level they visit.
            XmlNode n = e.FirstChild;
            while ( n != null ) {
                // The next sibling is saved first because n may be removed from the tree.
                XmlNode nNext = n.NextSibling;

                if ( IsWsOrText ( n ) ) {
                    XmlNode nnn = n.PreviousSibling;
                    if ( nnn != null  &&  IsWsOrText ( nnn ) ) {
                        nnn.InnerText += n.InnerText;
                        n.ParentNode.RemoveChild ( n );
                    }
                }
                n = nNext;
            }
        }
        /// <summary>
        /// Removes one indentation level from e's whole subtree. After every line break where
        /// baseToKeep followed by toRemove occurs, the toRemove part is cut out. Example: with
        /// baseToKeep "  " and toRemove "  ", "\n      &lt;w&gt;" becomes "\n    &lt;w&gt;". Lines
        /// that do not start that way are left alone.
        /// </summary>
        protected static void Unindent ( XmlElement e, string baseToKeep, string toRemove ) {
            MergeTextNodes ( e );

            for ( XmlNode n = e.FirstChild;  n != null;  n = n.NextSibling ) {
                if ( n.NodeType == XmlNodeType.Element )
                    Unindent ( ( XmlElement ) n, baseToKeep, toRemove );
                else if ( IsWsOrText ( n ) ) {
                    string s = n.InnerText;
                    for ( int i = 0;  i < s.Length;  ++i ) {
                        if ( s [ i ] != '\r' && s [ i ] != '\n' )
                            continue;
                        if ( i + 1 + baseToKeep.Length + toRemove.Length <= s.Length  &&  s.Substring ( i + 1, baseToKeep.Length + toRemove.Length ) == baseToKeep + toRemove )
                            s = s.Substring ( 0, i + 1 + baseToKeep.Length ) + s.Substring ( i + 1 + baseToKeep.Length + toRemove.Length );
                    }
                    n.InnerText = s;
                }
            }
        }

        /// <summary>
        /// Does the reverse of Unindent: after each line break that begins with baseToKeep, toAdd
        /// is inserted after baseToKeep. Example: with baseToKeep "  " and toAdd "  ", "\n
        /// &lt;w&gt;" becomes "\n    &lt;w&gt;". The index then jumps past the inserted text so it
        /// is not matched again.
        /// </summary>
        protected static void Indent ( XmlElement e, string baseToKeep, string toAdd ) {
            MergeTextNodes ( e );

            for ( XmlNode n = e.FirstChild;  n != null;  n = n.NextSibling ) {
                if ( n.NodeType == XmlNodeType.Element )
                    Indent ( ( XmlElement ) n, baseToKeep, toAdd );
                else if ( IsWsOrText ( n ) ) {
                    string s = n.InnerText;
                    for ( int i = 0;  i < s.Length;  ++i ) {
                        if ( s [ i ] != '\r' && s [ i ] != '\n' )
                            continue;
                        if ( i + 1 + baseToKeep.Length <= s.Length  &&  s.Substring ( i + 1, baseToKeep.Length ) == baseToKeep ) {
                            s = s.Substring ( 0, i + 1 + baseToKeep.Length ) + toAdd + s.Substring ( i + 1 + baseToKeep.Length );
                            i += baseToKeep.Length + toAdd.Length;
                        }
                    }
                    n.InnerText = s;
                }
            }
        }

        /// <summary>
        /// Returns true for null, for "" and for strings made only of whitespace characters.
        /// </summary>
        protected bool IsWhitespace ( string s ) {
            if ( s == null )
                return true;
            for ( int i = 0;  i < s.Length;  ++i )
                if ( !Char.IsWhiteSpace ( s [ i ] ) )
                    return false;
            return true;
        }

        /// <summary>
        /// Removes every &lt;seg&gt; below and including e while keeping its contents. The children
        /// of each &lt;seg&gt; move up into its place and are outdented by one extraIndent level.
        /// Returns true when e itself was a &lt;seg&gt; and has been removed.
        /// </summary>
        protected bool StripSegTags ( XmlElement e ) {
            XmlNode n = e.FirstChild;
            while ( n != null ) {
                bool restart = false;
                if ( n.NodeType == XmlNodeType.Element )
                    restart = StripSegTags ( ( XmlElement ) n );
                // When a child was removed, the sibling list has changed and the removed node no
                // longer has a place in it, so the scan restarts from e's first child. Children
                // already stripped contain no <seg>, so the restart passes over them without
                // changing anything.
                if ( restart )
                    n = e.FirstChild;
                else
                    n = n.NextSibling;
            }
            if ( e.Name == "seg" ) {
                string baseIndent = TSentence2.GetPrecedingIndent ( e );
                XmlNode parent = e.ParentNode;
                Unindent ( e, baseIndent, extraIndent );
                // Whitespace before </seg> is dropped. When the seg's content starts with
                // whitespace, the whitespace before <seg> is dropped as well. This keeps the
                // unwrapped content from gaining blank lines.
                if ( e.LastChild != null  &&  IsWsOrText ( e.LastChild )  &&  IsWhitespace ( e.LastChild.InnerText ) )
                    e.RemoveChild ( e.LastChild );
                if ( e.PreviousSibling != null  &&  IsWsOrText ( e.PreviousSibling )  &&  IsWhitespace ( e.PreviousSibling.InnerText )  &&  e.FirstChild != null  &&  IsWsOrText ( e.FirstChild )  &&  IsWhitespace ( e.FirstChild.InnerText ) )
                    parent.RemoveChild ( e.PreviousSibling );
                // Each node is taken from the end and inserted right after e, which keeps the
                // original order.
                while ( e.LastChild != null ) {
                    n = e.LastChild;
                    e.RemoveChild ( n );
                    parent.InsertAfter ( n, e );
                }
                parent.RemoveChild ( e );
                MergeTextNodes ( ( XmlElement ) parent );
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes every &lt;linkGrp&gt; at any depth below e, because SaveToXml rewrites them from
        /// chunks and links. The next sibling is read before a removal.
        /// </summary>
        protected void StripLinkGroups ( XmlElement e ) {
            XmlNode n = e.FirstChild;
            while ( n != null ) {
                XmlNode nn = n.NextSibling;
                if ( n.NodeType == XmlNodeType.Element ) {
                    XmlElement nEl = ( XmlElement ) n;
                    if ( nEl.Name == "linkGrp" ) {
                        e.RemoveChild ( nEl );
                        n = nn;
                        continue;
                    }
                    StripLinkGroups ( nEl );
                }
                n = nn;
            }
        }

        /// <summary>
        /// Tries to wrap the chunk's words in a new &lt;seg&gt; inside parent. Each element child
        /// is counted for chunk words and for other words, matched by xml:id at any depth. The
        /// attempt fails if the children together do not hold all chunk words. If one child holds
        /// them all but also holds other words, it retries inside that child. Otherwise, the
        /// children from the first to the last that hold chunk words must hold no other word; these
        /// children, together with the text between them, then move into the seg. Example: with
        /// words a b c, chunk {b,c} works, but chunk {a,c} fails because b lies between.
        /// </summary>
        protected bool SaveChunkInlineIfPossible2 ( TChunk2 chunk, XmlElement parent ) {
            List< TChildInfo > children = new List< TChildInfo >();
            int iFirst = -1;
            int iLast = -1;
            int nWords = 0;
            XmlNode n = parent.FirstChild;
            for ( ;  n != null;  n = n.NextSibling ) {
                if ( n.NodeType != XmlNodeType.Element )
                    continue;
                TChildInfo ch = new TChildInfo ( ( XmlElement ) n );
                ch.Count ( chunk );
                nWords += ch.nWordsFromChunk;
                if ( ch.nWordsFromChunk > 0 ) {
                    iLast = children.Count;
                    if ( iFirst < 0 )
                        iFirst = children.Count;
                }
                children.Add ( ch );
            }

            // Chunk words that are not found here, either because they lie outside parent or
            // because their element has no xml:id, mean the chunk cannot be placed at this level.
            if ( nWords != chunk.words.Count )
                return false;
            Trace.Assert ( iFirst >= 0 );
            Trace.Assert ( iLast >= 0 ); // Because we know nWords != 0.
            if ( iFirst == iLast  &&  children [ iFirst ].nWordsOutsideChunk > 0 ) {
                // Try one node deeper.
                return SaveChunkInlineIfPossible2 ( chunk, children [ iFirst ].child );
            }
            // No child between the first and the last may hold a word outside the chunk, because
            // the seg would otherwise swallow that word.
            bool canMakeSingleTag = true;
            for ( int i = iFirst;  i <= iLast;  ++i )
                if ( children [ i ].nWordsOutsideChunk > 0 ) {
                    canMakeSingleTag = false;
                    break;
                }
            if ( !canMakeSingleTag )
                return false;

            XmlNode firstNode = children [ iFirst ].child;
            XmlNode lastNode = children [ iLast ].child;
            XmlElement seg = parent.OwnerDocument.CreateElement ( null, "seg", parent.NamespaceURI );
            seg.SetAttribute ( "type", chunk.type );
            seg.SetAttribute ( "subtype", chunk.subType );
            // The seg gets an xml:id only when another chunk names it as its subChunk, because
            // that chunk's <link> targets it by id.
            if ( GetSuperChunk ( chunk.id ) != "" ) // another chunk targets this one by its id
                seg.SetAttribute ( "xml:id", chunk.id );
            parent.InsertBefore ( seg, firstNode );
            // The seg now sits where the first moved node was, so the whitespace before it gives
            // its indentation. The contents are then indented one extraIndent deeper.
            string childIndent = GetPrecedingIndent ( seg );
            seg.AppendChild ( parent.OwnerDocument.CreateWhitespace ( newLine + childIndent ) );
            n = firstNode;
            while ( true ) {
                XmlNode next = n.NextSibling;
                parent.RemoveChild ( n );
                seg.AppendChild ( n );
                if ( n == lastNode )
                    break;
                n = next;
            }
            Indent ( seg, childIndent, extraIndent );
            seg.AppendChild ( parent.OwnerDocument.CreateWhitespace ( newLine + childIndent ) );
            MergeTextNodes ( seg );
            return true;
        }

        /// <summary>
        /// Reorders idxs[iFirst..iLast], which are indices into chunks, so that every chunk comes
        /// after the chunk its subChunk names when both are in the range. Each chunk has at most
        /// one subChunk, and the assert checks that each chunk is the subChunk of at most one
        /// other, so the dependencies form chains. The pass starts from chunks that wait on nothing
        /// and frees the next member of each chain in turn. Example: if A.subChunk is B, the range
        /// [A, B, C] becomes [B, C, A]. The final assert fails on a cycle.
        /// </summary>
        public void SortChunksTopologically ( List< int > idxs, int iFirst, int iLast ) {
            Dictionary< string, int > id2idx = new Dictionary< string, int > ();
            int nChunks = chunks.Count;
            for ( int i = iFirst;  i <= iLast;  ++i ) {
                int idx = idxs [ i ];
                TChunk2 chunk = chunks [ idx ];
                id2idx [ chunk.id ] = idx;
            }
            // The arrays are sized by the whole chunk list, because idxs holds indices into
            // chunks, not positions in the range.
            int [] nIncomingLinks = new int [ nChunks ];
            int [] nextInChain = new int [ nChunks ];
            for ( int i = 0;  i < nChunks;  ++i ) {
                nIncomingLinks [ i ] = 0;
                nextInChain [ i ] = -1;
            }
            for ( int i = iFirst;  i <= iLast;  ++i ) {
                int idx = idxs [ i ];
                TChunk2 chunk = chunks [ idx ];
                if ( chunk.subChunk == null  ||  chunk.subChunk == "" )
                    continue;
                // The count is incremented on the chunk that has the subChunk, because that chunk
                // must wait for its sub-chunk. A subChunk outside the range (a <seg> that a <link>
                // names, when only the <link> chunks are sorted) is in place already.
                if ( !id2idx.ContainsKey ( chunk.subChunk ) )
                    continue;
                ++nIncomingLinks [ idx ];
                int next = id2idx [ chunk.subChunk ];
                Trace.Assert ( nextInChain [ next ] < 0 );
                nextInChain [ next ] = idx;
            }
            List< int > sortedIdxs = new List< int > ();
            for ( int i = iFirst;  i <= iLast;  ++i ) {
                int idx = idxs [ i ];
                if ( nIncomingLinks [ idx ] == 0 )
                    sortedIdxs.Add ( idx );
            }
            for ( int i = 0;  i < sortedIdxs.Count;  ++i ) {
                int idx = sortedIdxs [ i ];
                TChunk2 chunk = chunks [ idx ];
                int next = nextInChain [ idx ];
                // Let's remove all links from idx to its supeChunk and add more SuperChunks that might become free.
                if ( next < 0 )
                    continue;
                --nIncomingLinks [ next ];
                if ( nIncomingLinks [ next ] == 0 )
                    sortedIdxs.Add ( next );
            }
            Trace.Assert ( sortedIdxs.Count == iLast - iFirst + 1 );
            // Save results.
            for ( int i = 0;  i < sortedIdxs.Count;  ++i )
                idxs [ iFirst + i ] = sortedIdxs [ i ];
        }

        /// <summary>
        /// Checks whether the sentence's annotations fit CoNLL: it must have no chunks, at most one
        /// incoming link per word, no link into the sentence root, and only UD-SYN links. Any
        /// problems are listed in a message box owned by owner. With offerToConvertToXml, the user
        /// can answer Yes to switch to XML, and that answer is returned in shouldConvertToXml. With
        /// a null owner, nothing is shown and shouldConvertToXml stays false.
        /// </summary>
        public void CanSaveToConll ( IWin32Window owner, out bool canSaveToConll, bool offerToConvertToXml, out bool shouldConvertToXml ) {
            List< string > problems = new List< string >();
            if ( chunks.Count > 0 )
                problems.Add ( "- It contains chunks." );
            // Counts incoming links per target id.
            Dictionary< string, int > nIncomingLinks = new Dictionary< string, int >();
            foreach ( TLink2 l in links ) {
                if ( !nIncomingLinks.ContainsKey ( l.wTo ) )
                    nIncomingLinks [ l.wTo ] = 1;
                else
                    ++nIncomingLinks [ l.wTo ];
            }
            foreach ( string wordId in nIncomingLinks.Keys )
                if ( nIncomingLinks [ wordId ] > 1 ) {
                    problems.Add ( "- Some nodes have more than one incoming link." );
                    break;
                }
            // A link whose target is the sentence id points into the root.
            if ( nIncomingLinks.ContainsKey ( id ) )
                problems.Add ( "- Some links point into the root." );
            foreach ( TLink2 l in links ) {
                if ( l.type != "UD-SYN" ) {
                    problems.Add ( "- Some links are of a type other than \"UD-SYN\"." );
                    break;
                }
            }

            canSaveToConll = problems.Count <= 0;
            shouldConvertToXml = false;
            if ( !canSaveToConll ) {
                if ( owner == null )
                    return;
                string captionCannotSave = "Error saving to CONLL";
                string msgCannotSave = "The sentence \"" + id + "\" cannot be saved because the following annotations in it are incompatible with the CONLL format of the current document:\n\n" + String.Join ( "\n", problems );
                if ( !offerToConvertToXml ) {
                    MessageBox.Show ( owner, msgCannotSave, captionCannotSave, MessageBoxButtons.OK, MessageBoxIcon.Warning );
                    shouldConvertToXml = false;
                }
                else {
                    DialogResult dr = MessageBox.Show ( owner, msgCannotSave + "\n\nDo you wish to save the current document as XML instead?", captionCannotSave, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning );
                    shouldConvertToXml = ( dr == DialogResult.Yes );
                }
            }
        }
        /// <summary>
        /// Rewrites conllLines from the current words and links. A sentence without lines, such as
        /// one loaded from XML, first gets a skeleton: a sent_id comment, a text comment made of
        /// the surfaces joined by single spaces, and one line per real word holding only its id.
        /// That id is shortened by dropping the sentence-id prefix and a leading "t"; example: in
        /// "s1", the word "s1.t5" gives the line "5". Each word's line then has FORM through FEATS
        /// overwritten, and HEAD and DEPREL are rebuilt from the UD-SYN links.
        /// </summary>
        public void SaveToConll () {
            if ( conllLines == null ) {
                conllLines = new List< string >();
                conllLines.Add ( "# sent_id = " + id );
                conllLines.Add ( "# text = " + String.Join ( " ", words.Where ( word => !word.isEyeOfGodAny ).Select ( word => word.surface ) ) );
                foreach ( TWordInSentence2 word in words ) {
                    if ( word.isEyeOfGodAny )
                        continue;
                    string lineId = word.id;
                    if ( lineId.StartsWith ( id + "." ) ) {
                        lineId = lineId.Substring ( id.Length + 1 );
                        if ( lineId.StartsWith ( "t" ) )
                            lineId = lineId.Substring ( 1 );
                    }
                    word.conllLineNo = conllLines.Count;
                    conllLines.Add ( lineId );
                }
            }
            List< string[] > revisedConllLines = new List< string[] >();
            for ( int i = 0;  i < conllLines.Count;  ++i )
                revisedConllLines.Add ( null );
            foreach ( TWordInSentence2 word in words ) {
                if ( word.isEyeOfGodAny )
                    continue;
                // A word with a negative conllLineNo has no line and is left out.
                if ( word.conllLineNo < 0 )
                    continue;
                string[] f = conllLines [ word.conllLineNo ].Split ( new char [] { '\t' } );
                // Short lines are padded to the ten CoNLL-U columns, and empty fields, the word's
                // own values included, become "_".
                if ( f.Length < 10 ) {
                    // Example: the skeleton line "5" ends up with "5" in ID, then the word's
                    // surface, lemma, upos, ana and nonUposFeats, and "_" in every remaining
                    // column.
                    string[] newF = new string [ 10 ];
                    for ( int i = 0;  i < newF.Length;  ++i )
                        newF [ i ] = i < f.Length ? f [ i ] : "";
                    f = newF;
                }
                f[1] = word.surface;
                f [ 2 ] = word.lemma;
                f [ 3 ] = word.upos;
                f [ 4 ] = word.ana;
                f[5] = word.nonUposFeats;
                for ( int i = 0;  i < f.Length; ++i )
                    if ( f [ i ] == null || f [ i ] == "" )
                        f [ i ] = "_";
                // HEAD and DEPREL are cleared on every word line so that a removed link leaves
                // nothing behind; the link loop below fills them in again.
                f[6] = "_";
                f[7] = "_";
                revisedConllLines [ word.conllLineNo ] = f;
            }
            // Each UD-SYN link writes its head into the HEAD column of its target word's line and
            // its subtype into DEPREL. Ids go through the same shortening as above, with the
            // sentence id written as "0". Links into the root are skipped. When a word has several
            // incoming links, the last one wins.
            foreach ( TLink2 l in links ) {
                if ( l.type != "UD-SYN" )
                    continue;
                string wFrom;
                string wTo;
                if ( l.wFrom == id )
                    wFrom = "0";
                else if ( l.wFrom.StartsWith ( id + "." ) ) {
                    wFrom = l.wFrom.Substring ( id.Length + 1 );
                    if ( wFrom.StartsWith ( "t" ) )
                        wFrom = wFrom.Substring ( 1 );
                }
                else {
                    Trace.Assert ( false );
                    continue;
                }
                if ( l.wTo == id )
                    wTo = "0";
                else if ( l.wTo.StartsWith ( id + "." ) ) {
                    wTo = l.wTo.Substring ( id.Length + 1 );
                    if ( wTo.StartsWith ( "t" ) )
                        wTo = wTo.Substring ( 1 );
                }
                else {
                    Trace.Assert ( false );
                    continue;
                }
                if ( wTo == "0" )
                    continue;
                int iTo = GetWordIndex ( l.wTo, false );
                if ( iTo < 0 )
                    continue;
                TWordInSentence2 uTo = words [ iTo ];
                if ( uTo == null || uTo.isEyeOfGodAny )
                    continue;
                if ( uTo.conllLineNo < 0 )
                    continue;
                if ( revisedConllLines [ uTo.conllLineNo ] == null )
                    Trace.Assert ( false );
                else {
                    revisedConllLines [ uTo.conllLineNo ] [ 6 ] = wFrom;
                    revisedConllLines [ uTo.conllLineNo ] [ 7 ] = l.subType;
                }
            }
            for ( int i = 0;  i < conllLines.Count;  ++i )
                if ( revisedConllLines [ i ] != null )
                    conllLines [ i ] = String.Join ( "\t", revisedConllLines [ i ] );
        }

        /// <summary>
        /// Rewrites the sentence element from the model. Each word first updates its own element.
        /// Then every &lt;seg&gt; and &lt;linkGrp&gt; is removed and rebuilt. Chunks whose type is
        /// saved as &lt;seg&gt; are wrapped inline when the word tree allows it. All other chunks
        /// go into one &lt;linkGrp&gt; per chunk type, and links go into one &lt;linkGrp&gt; per
        /// link type, each group with corresp pointing to this sentence.
        /// </summary>
        public void SaveToXml () {
            foreach ( TWordInSentence2 w in words )
                if ( !w.isEyeOfGodAny )
                    w.SaveToXml ();

            // Remove all <seg> nodes and <linkGrp>s.
            StripSegTags ( elt );
            StripLinkGroups ( elt );

            // Where is it safe to save chunks (that have the options "seg" and "link")?
            int nChunks = chunks.Count;
            bool [] chunkWasSaved = new bool [ nChunks ];
            List< int > superChunkIds = new List< int > (); // Indices of chunks (i.e., super-chunks).
            for ( int i = 0;  i < nChunks;  ++i )
                superChunkIds.Add ( i );
            TChunkComparerForSaves comparerByContents = new TChunkComparerForSaves(chunks, true);
            TChunkComparerForSaves comparerByType = new TChunkComparerForSaves(chunks, false);
            // Smaller chunks come first, so a nested chunk is wrapped before the chunk around it,
            // and the outer <seg> then encloses the inner <seg> as a single child. Chunks with
            // equal word sets form runs; each run is re-sorted by type and then topologically, so
            // a sub-chunk comes before the chunk that refers to it.
            superChunkIds.Sort ( comparerByContents );
            for ( int i = 0;  i < nChunks; ) {
                int j = i + 1;
                while ( j < nChunks  &&  comparerByContents.Compare ( superChunkIds [ i ], superChunkIds [ j ] ) == 0 )
                    ++j;
                // superChunkIds [ i .. j-1 ] are all equal (regarding stuff other than type).
                superChunkIds.Sort ( i, j - i, comparerByType );
                SortChunksTopologically ( superChunkIds, i, j - 1 );
                i = j;
            }
            for ( int i = 0;  i < nChunks;  ++i ) {
                int idx = superChunkIds [ i ];
                TChunk2 chunk = chunks [ idx ];
                TChunkType2 chType = TSaveSettings2.settings.GetChunkType ( chunk.type );
                if ( chType == null )
                    continue;
                if ( !chType.savedAsSeg )
                    continue;
                // A chunk that cannot be wrapped gets only a trace warning and is written by the
                // <linkGrp> pass below.
                if ( SaveChunkInlineIfPossible2 ( chunk, elt ) )
                    chunkWasSaved [ idx ] = true;
                else
                    Trace.WriteLine ( String.Format ( "Warning: a chunk of type \"{0}\" could not be saved as <{1}>.", chunk.type, "seg" ) );
            }

            // If the last node is just whitespace, remove it.
            while ( elt.LastChild != null  &&  elt.LastChild.NodeType == XmlNodeType.Whitespace )
                elt.RemoveChild ( elt.LastChild );
            // Done cleaning up. Now save them as XML.

            elt.AppendChild ( elt.OwnerDocument.CreateWhitespace ( newLine + baseIndent ) );
            // At this point the sentence ends in newLine plus baseIndent. Each new group replaces
            // that trailing whitespace with a deeper one before appending itself, so groups sit
            // one extraIndent inside <s>.
            Dictionary< string, XmlElement > chunkTypeToLinkGrp = new Dictionary< string, XmlElement > ();
            Dictionary< string, bool > usedChunkIds = new Dictionary< string, bool > (); // A chunk's ID is only serialized if this is the case
            Dictionary< string, bool > usedSuperChunkIds = new Dictionary< string, bool > ();
            // usedChunkIds and usedSuperChunkIds must end with the same keys. Every id written as
            // an xml:id must be targeted by some chunk, and every targeted chunk must have written
            // its id; the asserts below check both directions.
            for ( int i = 0;  i < nChunks;  ++i ) // a <seg> that another chunk targets has its ID already
                if ( chunkWasSaved [ i ]  &&  GetSuperChunk ( chunks [ i ].id ) != "" )
                    usedChunkIds [ chunks [ i ].id ] = true;
            for ( int i = 0;  i < nChunks; ++i ) {
                if ( chunkWasSaved [ i ] )
                    continue;
                TChunk2 chunk = chunks [ i ];
                string chType = chunk.type;
                if ( !chunkTypeToLinkGrp.ContainsKey ( chType ) ) {
                    XmlElement lnkGrp = elt.OwnerDocument.CreateElement ( null, "linkGrp", elt.NamespaceURI );
                    lnkGrp.SetAttribute ( "type", chType );
                    lnkGrp.SetAttribute ( "corresp", "#" + id );
                    XmlNode ws1 = elt.OwnerDocument.CreateWhitespace ( newLine + baseIndent + extraIndent );
                    XmlNode ws2 = elt.LastChild;
                    if ( ws2 != null  &&  ws2.NodeType == XmlNodeType.Whitespace )
                        elt.ReplaceChild ( ws1, ws2 );
                    else
                        elt.AppendChild ( ws1 );
                    elt.AppendChild ( lnkGrp );
                    chunkTypeToLinkGrp [ chType ] = lnkGrp;
                    lnkGrp.AppendChild ( elt.OwnerDocument.CreateWhitespace ( newLine + baseIndent + extraIndent ) );
                }
                XmlElement curLnkGrp = chunkTypeToLinkGrp [ chType ];
                TChunkType2 chTypeO = TSaveSettings2.settings.GetChunkType ( chType );
                XmlElement lnk = elt.OwnerDocument.CreateElement ( null, "link", curLnkGrp.NamespaceURI );
                lnk.SetAttribute ( "ana", chTypeO.anaPrefix + ":" + chunk.subType );
                string strTarget = "";
                // The target is the word ids, each prefixed with "#" and separated by spaces.
                // Example: words s1.2 and s1.3 give "#s1.2 #s1.3". For a chunk with a subChunk,
                // the target is replaced by "#" plus that chunk's id.
                if ( chunk.words != null )
                    for ( int j = 0; j < chunk.words.Count; ++j ) {
                        strTarget += ( j > 0 ? " " : "" ) + "#" + chunk.words [ j ];
                    }
                if ( chunk.subChunk != null  &&  chunk.subChunk != "" ) {
                    strTarget = "#" + chunk.subChunk;
                    usedSuperChunkIds [ chunk.subChunk ] = true;
                }
                if ( GetSuperChunk ( chunk.id ) != "" ) {
                    lnk.SetAttribute ( "xml:id", chunk.id );
                    usedChunkIds [ chunk.id ] = true;
                }
                lnk.SetAttribute ( "target", strTarget );
                // Each <link> is preceded by extraIndent, on top of the group's trailing line
                // break and indentation, which puts it one level deeper than its <linkGrp>. The
                // whitespace after it returns to the group's own level for the next link or the
                // closing tag.
                curLnkGrp.AppendChild ( elt.OwnerDocument.CreateWhitespace ( extraIndent ) );
                curLnkGrp.AppendChild ( lnk );
                curLnkGrp.AppendChild ( elt.OwnerDocument.CreateWhitespace ( newLine + baseIndent + extraIndent ) );
            }
            foreach ( string chId in usedChunkIds.Keys )
                Trace.Assert ( usedSuperChunkIds.ContainsKey ( chId ) );
            foreach ( string chId in usedSuperChunkIds.Keys )
                Trace.Assert ( usedChunkIds.ContainsKey ( chId ) );

            Dictionary< string, XmlElement > linkTypeToLinkGrp = new Dictionary< string, XmlElement > ();
            // Links are written in one group per link type. targFunc "head argument" makes the
            // loader read each target as head first, then argument. Example: a link from s1.2 to
            // s1.4 of subtype nsubj gives target "#s1.2 #s1.4" and ana of the type's prefix plus
            // ":nsubj".
            foreach ( TLink2 l in links ) { // Now output the syntactic links themselves.
                string linkType = l.type;
                if ( !linkTypeToLinkGrp.ContainsKey ( linkType ) ) {
                    XmlElement lnkGrp = elt.OwnerDocument.CreateElement ( "linkGrp", elt.NamespaceURI );
                    lnkGrp.SetAttribute ( "type", linkType );
                    lnkGrp.SetAttribute ( "targFunc", "head argument" );
                    lnkGrp.SetAttribute ( "corresp", "#" + id );
                    XmlNode ws1 = elt.OwnerDocument.CreateWhitespace ( newLine + baseIndent + extraIndent );
                    XmlNode ws2 = elt.LastChild;
                    if ( ws2 != null  &&  ws2.NodeType == XmlNodeType.Whitespace )
                        elt.ReplaceChild ( ws1, ws2 );
                    else
                        elt.AppendChild ( ws1 );
                    elt.AppendChild ( lnkGrp );
                    linkTypeToLinkGrp [ linkType ] = lnkGrp;
                    lnkGrp.AppendChild ( elt.OwnerDocument.CreateWhitespace ( newLine + baseIndent + extraIndent ) );
                }
                XmlElement curLnkGrp = linkTypeToLinkGrp [ linkType ];
                TLinkType2 linkTypeO = TSaveSettings2.settings.GetLinkType ( linkType );
                XmlElement lnk = elt.OwnerDocument.CreateElement ( "link", elt.NamespaceURI );
                lnk.SetAttribute ( "ana", linkTypeO.anaPrefix + ":" + l.subType );
                lnk.SetAttribute ( "target", String.Format ( "#{0} #{1}", l.wFrom, l.wTo ) );
                curLnkGrp.AppendChild ( elt.OwnerDocument.CreateWhitespace ( extraIndent ) );
                curLnkGrp.AppendChild ( lnk );
                curLnkGrp.AppendChild ( elt.OwnerDocument.CreateWhitespace ( newLine + baseIndent + extraIndent ) );
            }

            // Trailing whitespace is reset so that </s> closes at the sentence's indentation.
            while ( elt.LastChild != null  &&  elt.LastChild.NodeType == XmlNodeType.Whitespace )
                elt.RemoveChild ( elt.LastChild );
            elt.AppendChild ( elt.OwnerDocument.CreateWhitespace ( newLine + baseIndent ) );
        }

        /// <summary>
        /// Returns the id of the chunk whose subChunk is subChunkId, or "" when there is none.
        /// SaveToXml takes a non-empty result to mean that a chunk needs an xml:id.
        /// </summary>
        public string GetSuperChunk(string subChunkId) {
            foreach ( TChunk2 chunk in chunks ) {
                if ( chunk.subChunk == subChunkId )
                    return chunk.id;
            }
            return "";
        }
        /// <summary>
        /// Passes the call on to each word, link and chunk.
        /// </summary>
        internal void ClrPrivateFields () {
            foreach ( TWordInSentence2 w in words )
                w.ClrPrivateFields ();
            foreach ( TLink2 l in links )
                l.ClrPrivateFields ();
            foreach ( TChunk2 ch in chunks )
                ch.ClrPrivateFields ();
        }

        /// <summary>
        /// Drops chunks that have no words of their own, then clears any remaining subChunk that
        /// names a dropped chunk. The index is decremented after RemoveAt so that the chunk shifted
        /// into place i is not skipped.
        /// </summary>
        public void RemoveUnusedChunks()
        {
            List<string> mDeletedIds = new List<string>();
            for (int i=0; i<chunks.Count; ++i)
            {
                bool wasUsed = chunks[i].words.Count > 0;

                if (!wasUsed)
                {
                    mDeletedIds.Add(chunks[i].id);
                    chunks.RemoveAt(i);
                    --i;
                }
            }


            foreach (TChunk2 ch in chunks)
                if (ch.subChunk != null)
                {
                    Trace.Assert(!mDeletedIds.Contains(ch.subChunk));
                    if (mDeletedIds.Contains(ch.subChunk))
                        ch.subChunk = "";
                }
        }

        //==================== Layout helper functions ====================
        internal int GetHighestLink(List<int> linkIndices, int iFrom, int iCount)
        {
            // Computes the height above the words needed by the given links. Among links that are
            // laid out, not drawn under the words, and have yBarRel of at least 0, it returns the
            // largest yBarRel plus cyMinAbove, or 0 when none qualifies. linkIndices hold
            // positions in links, and iFrom and iCount select a slice of them.
            int maxAbove = 0;
            for (int i = iFrom; i < iFrom + iCount; ++i)
            {
                TLink2 lnk = links[linkIndices[i]];
                if (!lnk.isLaidOut)
                    continue;
                if (lnk.isUnderLink)
                    continue;
                int tmp = lnk.yBarRel + lnk.cyMinAbove;
                if (lnk.yBarRel >= 0 && tmp > maxAbove)
                    maxAbove = tmp;
            }
            return maxAbove;
        }
        internal int GetHighestLink(List<int> linkIndices)
        {
            if (linkIndices == null)
                return 0;
            // A null list counts as no links.
            return GetHighestLink(linkIndices, 0, linkIndices.Count);
        }
        internal int GetHighestLink(TWordInSentence2 word)
        {
            // Returns the largest value over the word's left, up and right link lists.
            return Math.Max(Math.Max(GetHighestLink(word.leftLinks), GetHighestLink(word.upLinks)), GetHighestLink(word.rightLinks));
        }

        internal int GetLowestLink(List<int> linkIndices, int iFrom, int iCount)
        {
            // Does the same computation as GetHighestLink, but only for links with isUnderLink
            // set.
            int maxBelow = 0;
            for (int i = iFrom; i < iFrom + iCount; ++i)
            {
                TLink2 lnk = links[linkIndices[i]];
                if (!lnk.isLaidOut)
                    continue;
                if (!lnk.isUnderLink)
                    continue;
                int tmp = lnk.yBarRel + lnk.cyMinAbove;
                if (lnk.yBarRel >= 0 && tmp > maxBelow)
                    maxBelow = tmp;
            }
            return maxBelow;
        }
        internal int GetLowestLink(List<int> linkIndices)
        {
            if (linkIndices == null)
                return 0;
            return GetLowestLink(linkIndices, 0, linkIndices.Count);
        }
        internal int GetLowestLink(TWordInSentence2 word)
        {
            // Returns the largest value over the word's lower-left, down and lower-right lists.
            return Math.Max(Math.Max(GetLowestLink(word.leftLowerLinks), GetLowestLink(word.downLinks)), GetLowestLink(word.rightLowerLinks));
        }

        //==================== Links/chunks ===================="
        public TChunk2 GetChunk(string chunkId) {
            // Works like GetChunkById but without null checks on chunks or on its entries.
            foreach ( TChunk2 c in chunks )
                if ( c.id == chunkId )
                    return c;
            return null;
        }
        /// <summary>
        /// Returns the position in words of the first match, using the same rule as GetWordById, or
        /// -1 when there is none.
        /// </summary>
        internal int GetWordIndex ( string wordId, bool useUpper ) {
            for ( int i = 0;  i < words.Count;  ++i ) {
                TWordInSentence2 w = words [ i ];
                if ( w.id == wordId )
                    return i;
                if ( w.isEyeOfGodAny ) {
                    if ( useUpper && w.isEyeOfGodUpper && w.id == wordId + "Upper" )
                        return i;
                    if ( !useUpper && w.isEyeOfGodLower && w.id == wordId + "Lower" )
                        return i;
                }
            }
            return -1;
        }
        public TWordInSentence2 GetWord ( string wordId, bool useUpper ) {
            int idx = GetWordIndex ( wordId, useUpper );
            if ( idx < 0 )
                return null;
            return words [ idx ];
        }
        /// <summary>
        /// An unknown id gives "???" instead of null. GetWordMsd returns the word's ana.
        /// </summary>
        public string GetWordLemma ( string wordId, bool useUpper ) {
            int idx = GetWordIndex ( wordId, useUpper );
            if ( idx < 0 )
                return "???";
            return words [ idx ].lemma;
        }
        public string GetWordSurface ( string wordId, bool useUpper ) {
            int idx = GetWordIndex ( wordId, useUpper );
            if ( idx < 0 )
                return "???";
            return words [ idx ].surface;
        }
        public string GetWordMsd ( string wordId, bool useUpper ) {
            int idx = GetWordIndex ( wordId, useUpper );
            if ( idx < 0 )
                return "???";
            return words [ idx ].ana;
        }
        /// <summary>
        /// A negative index gives null.
        /// </summary>
        public TLink2 GetLink ( int linkIdx ) {
            if ( linkIdx < 0 )
                return null;
            return links [ linkIdx ];
        }
        /// <summary>
        /// Returns true when the chunks share at least one word id. A null chunk, or a null word
        /// list, never overlaps anything.
        /// </summary>
        public bool DoChunksOverlap ( TChunk2 c1, TChunk2 c2 ) {
            if ( c1 == null  ||  c2 == null )
                return false;
            if ( c1.words == null  ||  c2.words == null )
                return false;
            foreach ( string s in c1.words )
                if ( c2.words.Contains ( s ) )
                    return true;
            foreach ( string s in c2.words )
                if ( c1.words.Contains ( s ) )
                    return true;
            return false;
        }
        /// <summary>
        /// Unknown ids resolve to null chunks and so give false.
        /// </summary>
        public bool DoChunksOverlap ( string c1, string c2 ) {
            return DoChunksOverlap ( GetChunkById ( c1 ), GetChunkById ( c2 ) );
        }
        /// <summary>
        /// Returns true when every word of cInner is also in cOuter. An inner chunk with no words
        /// is contained in any chunk.
        /// </summary>
        public bool IsChunkContainedIn ( TChunk2 cInner, TChunk2 cOuter ) {
            foreach ( string s in cInner.words )
                if ( ! cOuter.words.Contains ( s ) )
                    return false;
            return true;
        }
        public bool IsChunkContainedIn ( string inner, string outer ) {
            TChunk2 cInner = GetChunkById ( inner );
            TChunk2 cOuter = GetChunkById ( outer );
            return IsChunkContainedIn ( cInner, cOuter );
        }
        /// <summary>
        /// Fills each word's efChunks with the chunks it effectively belongs to: the chunks that
        /// list it, plus chunks whose words lie on both sides of a run of punctuation that the word
        /// is part of. Example: in "big , red" with chunk {big, red}, the comma gets the chunk too.
        /// A gap that holds any non-punctuation word is not bridged, and punctuation after a
        /// chunk's last word is not added.
        /// </summary>
        public void InitEffectiveChunks () {
            foreach ( TWordInSentence2 w in words )
                w.efChunks = new List< string >();
            int nWords = words.Count;
            bool [] inChunk = new bool [ nWords ];
            foreach ( TChunk2 c in chunks ) {
                for ( int i = 0;  i < nWords;  ++i )
                    inChunk [ i ] = false;
                foreach ( string w in c.words ) {
                    int i = GetWordIndex ( w, false );
                    inChunk [ i ] = true;
                }
                int j = 0;
                while ( j < nWords ) {
                    if ( !inChunk [ j ] ) {
                        ++j;
                        continue;
                    }
                    if ( j + 1 < nWords  &&  !inChunk [ j + 1 ] ) {
                        int k = j + 1;
                        while ( k < nWords  &&  !inChunk [ k ]  &&  words [ k ].isPunctuation )
                            ++k;
                        if ( k < nWords  &&  inChunk [ k ] ) {
                            for ( int l = j;  l < k; ++l )
                                words [ l ].efChunks.Add ( c.id );
                            j = k;
                            continue;
                        }
                    }
                    words [ j ].efChunks.Add ( c.id );
                    ++j;
                }
            }
        }
        /// <summary>
        /// Builds display text in which each word is preceded by a space, except right after an
        /// isSpace entry. An isSpace entry emits one space itself, and a run of them collapses into
        /// one. Example: "a", a space entry, "b" gives " a b". Eye-of-god words are skipped.
        /// </summary>
        public string GetSentenceSurfaceForSearchResults()
        {
            StringBuilder sb = new StringBuilder();
            bool noSpace = false;
            foreach (TWordInSentence2 wrd in words)
            {
                if (wrd.isEyeOfGodAny) continue;

                if (wrd.isSpace)
                {
                    if(noSpace)
                        continue;
                    sb.Append(" ");
                    noSpace = true;
                    continue;
                }

                if (!noSpace)
                    sb.Append(" ");
                sb.Append(wrd.surface);
                noSpace = false;
            }
            return sb.ToString();
        }

        //==================== Helper classes ====================
        private class TChildInfo {
            /// <summary>
            /// For one child element, counts how many of the chunk's words and how many other words
            /// lie in its subtree. A word is a &lt;w&gt; or &lt;pc&gt; with a non-empty xml:id,
            /// compared against chunk.words; elements without an id are not counted either way.
            /// </summary>
            public XmlElement child; // <seg> if we are going to create one here, any other element otherwise.
            public int nWordsFromChunk;
            public int nWordsOutsideChunk;
            public TChildInfo ( XmlElement child_ ) { child = child_; nWordsFromChunk = 0; nWordsOutsideChunk = 0; }
            protected void Count ( TChunk2 chunk, XmlElement node ) {
                if ( node.Name == "w"  ||  node.Name == "pc" ) {
                    string attribXmlIdVal = node.GetAttribute ( "xml:id" );
                    if ( attribXmlIdVal == null || attribXmlIdVal == "" ) {
                        // Ignore the word.
                    }
                    else {
                        if ( chunk.words.Contains ( attribXmlIdVal ) )
                            ++nWordsFromChunk;
                        else
                            ++nWordsOutsideChunk;
                    }
                }
                for ( XmlNode n = node.FirstChild;  n != null;  n = n.NextSibling )
                    if ( n.NodeType == XmlNodeType.Element )
                        Count ( chunk, ( XmlElement ) n );
            }
            public void Count ( TChunk2 chunk ) {
                Count ( chunk, child );
            }
        }
        private class TIntPrComparer : IComparer< KeyValuePair< int, int > > {
            int IComparer< KeyValuePair< int, int > >.Compare ( KeyValuePair< int, int > x, KeyValuePair< int, int > y ) {
                if ( x.Key != y.Key )
                    return x.Value - y.Value;
                return x.Key - y.Key;
            }
        }

        /// <summary>
        /// Orders chunks for saving: fewer words first, then by their sorted word ids compared pair
        /// by pair. Unless ignoreTypes is set, remaining ties are broken by type, then subtype,
        /// then id. With ignoreTypes, chunks with equal word sets compare as 0, which SaveToXml
        /// uses to find runs of chunks over the same words. The int overload compares chunks by
        /// their index in the list given to the constructor.
        /// </summary>
        internal class TChunkComparerForSaves: IComparer< TChunk2 >, IComparer< int > {
            private List< TChunk2 > chunks;
            private bool ignoreTypes;
            internal TChunkComparerForSaves ( List< TChunk2 > chunks_, bool ignoreTypes_ ) { chunks = chunks_; ignoreTypes = ignoreTypes_; }
            public int Compare ( TChunk2 x, TChunk2 y ) {
                // Case 1: one of the chunks contains more words (then it's bigger).
                int cmp = x.words.Count - y.words.Count;
                if ( cmp != 0 )
                    return cmp;
                // Case 2: the number of words is the same, then compare their sorted IDs lexicographically.
                List< string > wordsX = new List< string >();
                List< string > wordsY = new List< string >();
                foreach ( string s in x.words )
                    wordsX.Add ( s );
                foreach ( string s in y.words )
                    wordsY.Add ( s );
                wordsX.Sort ();
                wordsY.Sort ();
                for ( int i = 0;  i < wordsX.Count  &&  i < wordsY.Count;  ++i ) {
                    cmp = String.Compare ( wordsX [ i ], wordsY [ i ] );
                    if ( cmp != 0 )
                        return cmp;
                }
                // Case 3: the first has the lexicographically bigger chuck type.
                if ( ignoreTypes )
                    return 0;
                if ( x.type != y.type )
                    return String.Compare ( x.type, y.type );
                // Case 4: still don't know: chunk subtypes then.
                if ( x.subType != y.subType )
                    return String.Compare ( x.subType, y.subType );
                // Case 5: still don't know: by Chunk ID, lexicographically.
                return String.Compare ( x.id, y.id );
            }
            public int Compare ( int x, int y ) {
                return Compare ( chunks [ x ], chunks [ y ] );
            }
        }
    }
}
