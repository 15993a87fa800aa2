using System.Windows.Forms;

namespace SentenceMarkup
{
	delegate void TSentCanvasChangeEventHandler(object sender);
	enum TSentHitTestType {Nothing, LinkJunction, Word, Chunk, Link}

	/// <summary>
	/// linkStart and linkEnd always start as false, and callers set them afterwards.
	/// </summary>
	struct TSentHitTest
	{
		public TSentHitTestType type;
		public string wordId;
		public string chunkId;
		public int linkIdx;
		public bool linkStart, linkEnd;

		public TSentHitTest(TSentHitTestType type_, string wordId_, int linkIdx_, string chunkId_)
		{
			type = type_;
			wordId = wordId_;
			linkIdx = linkIdx_;
			chunkId = chunkId_;
			linkStart = false;
			linkEnd = false;
		}
	}

	class TSentDrawExtra
	// a couple of extra items for drawing a sentence
	{
		/// <summary>
		/// -1 means no pending link is being drawn.
		/// </summary>
		public int addLinkFrom = -1, addLinkTo = -1; // if both not -1, draw a link from word addLinkFrom to word addLinkTo
	}
}
