/*
 * Writes one sentence into doc.xml in a fresh folder and reads it, then mostly saves that sentence
 * back and reads it again. This checks that chunk ids, chunk words, tags and CoNLL-U columns
 * survive the round trip. The static fn carries the file path from Read to ReadAgain and
 * SaveAndReadAgain, so each test must call Read first.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace SentenceMarkup.Tests
{
    /// <summary>
    /// Reading sentences from XML and CoNLL-U, writing them back, and reading them again.
    /// </summary>
    public class SentenceFileTests
    {
        /// <summary>
        /// Path of the doc.xml written by the latest Read; a single static is enough because tests
        /// do not run in parallel.
        /// </summary>
        static string fn;

        static TDocument2 Read(string body)
        {
            string dir = TestEnv.NewFolder();
            // Loads the example settings copied into the folder before any document is read.
            TSaveSettings2.LoadSettings(Path.Combine(dir, "settings.xml"));
            fn = Path.Combine(dir, "doc.xml");
            // Wraps the body in a text root holding one sentence with id s1.
            File.WriteAllText(fn, "<text>\n  <s xml:id=\"s1\">\n    " + body + "\n  </s>\n</text>\n");
            return ReadAgain();
        }

        static TDocument2 ReadAgain()
        {
            TDocument2 doc = new TDocument2();
            doc.InitFromXml(fn);
            return doc;
        }

        static TDocument2 SaveAndReadAgain(TDocument2 doc)
        {
            // Writes only sentence s1 back into the same file.
            doc.SaveOneSentenceToXml(fn, "s1");
            return ReadAgain();
        }

        [Fact]
        public void GeneratedChunkIdsSkipTheIdsInTheFile()
        {
            // As saved after a chained NE chunk was added to a sentence and an NP chunk after it.
            TDocument2 doc = Read("<w xml:id=\"s1.t1\">Anna</w> <seg type=\"NP\" subtype=\"NP\"><w xml:id=\"s1.t2\">a</w> <w xml:id=\"s1.t3\">book</w></seg>" +
                "<linkGrp type=\"NE\" corresp=\"#s1\"><link xml:id=\"s1.chunk1\" ana=\"ne:PER\" target=\"#s1.t1\"/><link ana=\"ne:LOC\" target=\"#s1.chunk1\"/></linkGrp>");
            // The checks run twice, once on the file as written and once after a save and a read,
            // so a fault in saving shows up in the second round.
            for (int round = 0; round < 2; round++)
            {
                TSentence2 s = doc.sents[0];
                // The three chunks are the NP, the PER chunk and the LOC chunk. They must have
                // three distinct ids, so an id generated on reading must not reuse s1.chunk1 from
                // the file.
                Assert.Equal(3, s.chunks.Select(c => c.id).Distinct().Count());
                // The LOC link targets s1.chunk1, which targets s1.t1, so the chained chunk
                // resolves to that word.
                Assert.Equal(new[] { "s1.t1" }, s.chunks.Single(c => c.subType == "LOC").words);
                Assert.Equal(new[] { "s1.t2", "s1.t3" }, s.chunks.Single(c => c.type == "NP").words);
                doc = SaveAndReadAgain(doc);
            }
        }

        [Fact]
        public void AChunkOverTheWordsOfASegKeepsPointingAtIt()
        {
            // A file whose <link> names a <seg> by its id.
            TDocument2 doc = Read("<seg xml:id=\"s1.np1\" type=\"NP\" subtype=\"NP\"><w xml:id=\"s1.t1\">Anna</w></seg> <w xml:id=\"s1.t2\">reads</w>" +
                "<linkGrp type=\"NE\" corresp=\"#s1\"><link ana=\"ne:PER\" target=\"#s1.np1\"/></linkGrp>");
            for (int round = 0; round < 2; round++)
            {
                TSentence2 s = doc.sents[0];
                // The link names the seg s1.np1, so the NE chunk takes the seg's word s1.t1 and
                // keeps the seg's id in subChunk.
                Assert.Equal(new[] { "s1.t1" }, s.chunks.Single(c => c.type == "NE").words);
                Assert.Equal("s1.np1", s.chunks.Single(c => c.type == "NE").subChunk);
                doc = SaveAndReadAgain(doc);
            }

            // An NP chunk retyped to NE in the editor, over the words of another NP chunk.
            doc = Read("<w xml:id=\"s1.t1\">Anna</w> <seg type=\"NP\" subtype=\"NP\"><w xml:id=\"s1.t2\">Bob</w></seg>");
            TSentence2 sent = doc.sents[0];
            // chunks[0] is the only chunk read from the file, the NP over s1.t2.
            TChunk2 ne = new TChunk2(sent.GenNewChunkId(), "NE", "PER") { subChunk = sent.chunks[0].id };
            ne.words.Add("s1.t2");
            sent.chunks.Add(ne);
            doc = SaveAndReadAgain(doc);
            Assert.Equal(new[] { "s1.t2" }, doc.sents[0].chunks.Single(c => c.type == "NE").words);
        }

        [Fact]
        public void AnUposChangeReplacesTheTagWhateverTheCaseOfItsName()
        {
            TDocument2 doc = Read("<w xml:id=\"s1.t1\" msd=\"upostag=NOUN|Case=Nom\">Anna</w>");
            doc.sents[0].words[0].upos = "PROPN";
            doc = SaveAndReadAgain(doc);
            // The file spells the tag upostag, yet after the change the name is written as UPosTag
            // and the other feature Case=Nom is kept.
            Assert.Equal("UPosTag=PROPN|Case=Nom", doc.sents[0].words[0].msd);
        }

        [Fact]
        public void CoNllULinesHaveNoEmptyColumns()
        {
            TDocument2 doc = Read("<w xml:id=\"s1.t1\" lemma=\"Anna\">Anna</w> <w xml:id=\"s1.t2\" msd=\"UPosTag=VERB\">reads</w>" +
                "<linkGrp type=\"UD-SYN\" targFunc=\"head argument\" corresp=\"#s1\"><link ana=\"ud-syn:root\" target=\"#s1 #s1.t2\"/><link ana=\"ud-syn:nsubj\" target=\"#s1.t2 #s1.t1\"/></linkGrp>");
            TSentence2 sent = doc.sents[0];
            sent.SaveToConll();
            // The first two lines are skipped and only the word lines are compared. A missing
            // lemma or tag becomes _, and the root link from #s1 gives word 2 head 0.
            Assert.Equal(new[] { "1\tAnna\tAnna\t_\t_\t_\t2\tnsubj\t_\t_", "2\treads\t_\tVERB\t_\t_\t0\troot\t_\t_" }, sent.conllLines.Skip(2));

            // example.conllu is one of the example files copied into the same folder.
            string conllu = Path.Combine(Path.GetDirectoryName(fn), "example.conllu");
            doc = new TDocument2();
            doc.InitFromConll(conllu);
            doc.sents[0].words[0].lemma = "";
            doc.SaveOneSentenceToConll(conllu, "c1");
            // Clearing the lemma must write _ rather than an empty column.
            Assert.Equal("1\tAnna\t_\tPROPN\tNpfsn\tNumber=Sing\t2\tnsubj\t_\t_", File.ReadAllLines(conllu)[3]);
        }
    }
}
