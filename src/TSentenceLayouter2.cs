/*
 * Computes the screen geometry of an annotated sentence (word boxes with optional lemma,
 * morphological-analysis and UPOS lines, framed chunks, and elbow-shaped links above or below the
 * words), then paints it and maps mouse points back to links, words or chunks. Layout(sent) runs a
 * fixed chain of passes that write their results into the sentence's words, links and chunks.
 * LayoutWords wraps words into rows, PrepareToLayoutChunks and LayoutLinks nest chunks and in-row
 * links, and alternating width, endpoint, cross-row and baseline passes then refine each other
 * before LayoutChunks and CalcXYMaxUsed. Set only stores options, so geometry changes take effect
 * on the next Layout, and Draw and HitTest read the geometry that Layout stored. One Graphics
 * field measures text for layout, drawing and hit testing, and Draw replaces it with the one it
 * receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace SentenceMarkup
{
  /// <summary>
  /// One instance can be reused: Set replaces the display options, Layout binds it to a sentence
  /// and fills that sentence's geometry, and the fields below hold the options and measurements
  /// shared by all passes.
  /// </summary>
  class TSentenceLayouter2
  {
    const int cyMinLinkVert = 16;     // Wysokosc minimalna (wertykalnego odcinka) linka.
    const int cxOuterPadding = 10;    // Odstęp od lewej krawędzi okna do napisów (także od górnego i dolnego).
    const int cyOuterPadding = 10;    // -""- minus połowa wysokości godła.
    const int cxWordPadding = 3;   // Odległość napisu od lewej i prawej krawędzi obramowania.
    const int cyWordPadding = 3;   // Jw, od górnej i dolnej.
    const int cxChunkPadding = 3;  // Odstęp od lewej i prawej krawędzi napisu lub godła do 
                                   //  bounding box fragmentu.
    const int cyChunkPadding = 3;  // Odstęp od górnej i dolnej krawędzi napisu lub godła do 
                                   //  bounding box fragmentu.
    const int cyAboveChunkLabel = 3;
    const int cxArrowTip = 4;      // Szerokość grotu strzałki.
    const int cyArrowTip = 6;      // Wysokość grotu strzałki.
    const int cyBelowLinkLabel = 1; // Napis podlinka jest od niego umieszczony tyle niżej.
    const int cyAboveLinkLabel = 5; // - """ - powyżej linka.
    const int cyMinBetweenRows = 10; // Takie jest minimum odstępu między cyBelowLinkLabel z górnego wiersza
                                 //  a cyAboveLinkLabel z dolnego wiersza.
    const int cxMinBetweenLinks = 7; // Linki wychodzące z tego samego słowa, wchodzące do niego lub
                          //  przechodzące nad nim pionowo muszą być odsunięte o tyle, żeby miały 
                          //  dość będzie miejsca na swoje strzałki/grociki.

public	int width;        // Szerokość obszaru wolno zajmować.
public	int height;       // Wysokość -""-.
/// <summary>
/// Assign through font: its setter rebuilds boldFont, lemmaFont, anaFont and uposFont from the new
/// value, so writing m_font alone leaves those four out of step.
/// </summary>
protected Font m_font;
public Font boldFont;
public Font anaFont;  // Trochę mniejsza czcionka do wyświetlania wyników analizy morfo.
public Font lemmaFont;  // Jw, do wyświetlania lematu.
public Font uposFont; // Jw, do tagu UPOS.
/// <summary>
/// Measures text during layout and hit testing and paints in Draw; the constructor sets it and Draw
/// replaces it with its argument, so HitTest measures labels with whichever Graphics was set last.
/// </summary>
public	Graphics g;

public string upperLinkType; // Nazwa typu linków (np. 'czci') umieszczanych nad słowami.
public string lowerLinkType; // Nazwa typu linków (np. 'czci') umieszczanych pod słowami.
                      // Oba muszą być "", jeżeli ten rodzaj jest zabroniony.
public List<string> extraLowerLinkTypes; 
        // Dodatkowe typy, ale tylko dołem. Mogą się powtarzać z powyższym lowerLinkType, ale nie
        // z upperLinkType. Jeżeli nie jest dozwolony jako lower, to po prostu zostanie wyrzucony.
public List<string> extraUpperLinkTypes; 
        // Jw., tylko że górmy - zawiera także domyślny z upperLinkType. Także nie może się pokrywać 
        // z żadnym z lowerLinkType.
public List<string> displayedChunkTypes; // Nazwy typów fragmentów (np. 'NG') ramowanych.
                      //   {"NG", "ADJG",...} 
public ShowLemmas showLemmas; // Czy pokazywać wiersz z lematami.
public ShowAna showAna; // Sposób prezentacji analizy morfologicznej.
public ShowUpos showUpos; // Czy pokazywać wiersz z wynikami tagowania upos.
public bool dontShowSelection;  // Np. przy okienku dialogowym to zdanie wizualizujemy nie jako wybrane.
/// <summary>
/// Set forces either one to None when settings are loaded and no link type shown on that side may
/// link to the eye of God; None hides that eye word, and links of that side's types touching an eye
/// are not laid out.
/// </summary>
private TEyeDisplay eyeAbove; // Jak wyświetlić linki przypisane "masce" górnej.
private TEyeDisplay eyeBelow; // Jw., dolnej.

protected TSentence2 sent;
protected Bitmap bmEyeOfGod;    // E1, E2.

internal int nRows;     // Liczba wierszy słów (łącznie z wierszami godeł).
/// <summary>
/// Height of one text line in font, measured in LayoutWords; gives label room under chunk frames
/// and beside link bars.
/// </summary>
private int cyChunkLabel; 
private int cyLinkLabel;
public int xMaxUsed;  // Szerokość używana przez lay-outowane rzeczy + dodatkowe odstępy (10).
public int yMaxUsed;  // -""- wysokość -""-

/// <summary>
/// Each assignment creates four derived fonts; the lemma, analysis and UPOS fonts use the same
/// family at size/1.2, e.g. 12 pt gives 10 pt.
/// </summary>
public Font font { get{ return m_font; } set{     // Bezpośrednie używanie tego pola to zbrodnia!
  m_font = value;
  boldFont = new Font(value, FontStyle.Bold);
  lemmaFont = new Font(value.FontFamily, m_font.Size/1.2f, FontStyle.Regular);
  anaFont = new Font(value.FontFamily, m_font.Size/1.2f, FontStyle.Regular);
  uposFont = new Font(value.FontFamily, m_font.Size/1.2f, FontStyle.Regular);
}}

public bool IsLowerLinkType(string linkType)
{
  if((linkType==null) || (linkType=="")) return false;
  // The condition groups as (match || list is null) ? match : Contains. So a non-empty
  // lowerLinkType always counts, and when extraLowerLinkTypes exists any type listed in it counts
  // too; e.g. lower "a", extras {"b"}: "a" and "b" give true, "c" false. Null or empty input is
  // rejected first, so an empty lowerLinkType never matches.
  return (linkType==lowerLinkType) || (extraLowerLinkTypes==null)? (linkType==lowerLinkType): 
    extraLowerLinkTypes.Contains(linkType);
}

public bool IsUpperLinkType(string linkType)
{
  if((linkType==null) || (linkType=="")) return false;
  // Same grouping as IsLowerLinkType, tested against upperLinkType and extraUpperLinkTypes.
  return (linkType==upperLinkType) || (extraUpperLinkTypes==null)? (linkType==upperLinkType):
    extraUpperLinkTypes.Contains(linkType); 
}


    /*-----------------------------*
     *                             *
     * P U B L I C   M E T H O D S *
     *                             *
     *-----------------------------*/

public void Set(  // Chodzi o to, żeby ich nie używać do zmieniania czcionki!
  string upperLinkType_, string lowerLinkType_, 
  List<string> displayedChunkTypes_,
  ShowLemmas showLemmas_, ShowAna showAna_, ShowUpos showUpos_, 
  TEyeDisplay eyeAbove_, TEyeDisplay eyeBelow_,
  List<string> extraUpperLinkTypes_, List<string> extraLowerLinkTypes_
  )
{
  upperLinkType = upperLinkType_;
  lowerLinkType = lowerLinkType_;
  // The lists are copied item by item, so later changes to the caller's lists do not reach the
  // layouter; displayedChunkTypes_ must not be null, since the foreach would throw, while both
  // extra lists may be null and then stay empty.
  displayedChunkTypes = new List<string>();
  foreach(string item in displayedChunkTypes_)
    displayedChunkTypes.Add(item);
  extraUpperLinkTypes = new List<string>();
  extraLowerLinkTypes = new List<string>();
  if(extraUpperLinkTypes_ != null)
  { foreach(string item in extraUpperLinkTypes_)
      extraUpperLinkTypes.Add(item);
  }
  // Runs after extraUpperLinkTypes is filled because IsUpperLinkType consults it; a lower main
  // type that is also an upper type is cleared to "", so upper placement wins.
  if(IsUpperLinkType(lowerLinkType)) lowerLinkType = "";
  if(extraLowerLinkTypes_ != null)
  { foreach(string item in extraLowerLinkTypes_)
    { // Upper types win: an extra lower type that is already an upper type is dropped here.
      if(!IsUpperLinkType(item)) extraLowerLinkTypes.Add(item);
    }
  }
  showLemmas = showLemmas_;
  showAna = showAna_;
  showUpos = showUpos_;
  eyeAbove = eyeAbove_;
  eyeBelow = eyeBelow_;
  // With settings loaded, each eye display is kept only if at least one type shown on its side has
  // mayLinkToEyeOfGod; types for which GetLinkType returns null count as not allowed. Without
  // settings the passed values stay.
  if(TSaveSettings2.settings != null)
  { bool upperMayLinkToEyeOfGod=false, lowerMayLinkToEyeOfGod=false;
    TLinkType2 linkType;
    linkType = TSaveSettings2.settings.GetLinkType(upperLinkType);
    if(linkType!=null && linkType.mayLinkToEyeOfGod) upperMayLinkToEyeOfGod=true;
    if(extraUpperLinkTypes != null)
    { foreach(string item in extraUpperLinkTypes)
      { linkType = TSaveSettings2.settings.GetLinkType(item);
        if(linkType!=null && linkType.mayLinkToEyeOfGod) upperMayLinkToEyeOfGod=true;
      }
    }
    linkType = TSaveSettings2.settings.GetLinkType(lowerLinkType);
    if(linkType!=null && linkType.mayLinkToEyeOfGod) lowerMayLinkToEyeOfGod=true;
    if(extraLowerLinkTypes != null)
    { foreach(string item in extraLowerLinkTypes)
      { linkType = TSaveSettings2.settings.GetLinkType(item);
        if(linkType!=null && linkType.mayLinkToEyeOfGod) lowerMayLinkToEyeOfGod=true;
      }
    }
    if(!upperMayLinkToEyeOfGod) eyeAbove=TEyeDisplay.None;
    if(!lowerMayLinkToEyeOfGod) eyeBelow=TEyeDisplay.None;
  }
} // Set


/// <summary>
/// Forwards to the float overload; precision beyond float is dropped.
/// </summary>
public TSentHitTest
HitTest(
  double x, double y, 
  bool forLinkDrag,  // Czy to dla zaznaczenia fragmentu, czy do klikania lub ustalenia końców przy przeciąganiu pary?
  double zoomCoef)
{
  return HitTest((float)x, (float)y, forLinkDrag, zoomCoef);
}
  
/// <summary>
/// Tests in fixed precedence: laid-out links (only when forLinkDrag is false), then words, then
/// chunk frames, and returns the first kind hit. A sentence not yet laid out gives a default
/// result. Tolerances scale with zoomCoef.
/// </summary>
public TSentHitTest
  HitTest(
  float x, float y, 
  bool forLinkDrag,  // Czy to dla zaznaczenia fragmentu, czy do klikania lub ustalenia końców przy przeciąganiu pary?
    // Promień trafności dla końców linków zależy od tego, czy to dla zaznaczanego fragmentu, czy dla końców.
  double zoomCoef)
{

  if(sent==null) return new TSentHitTest();

  // With zoomCoef 1.5, lineStrikeProxy is 12 and vertStrikeProxy 3. vertStrikeProxy is passed with
  // each segment's end points to Utils.RectFrom2Pts, and lineStrikeProxy decides how near an end a
  // point must be to count as grabbing that end.
  float lineStrikeProxy = (float)(8*zoomCoef); // Odległość trafnienia do końca linka.
  float vertStrikeProxy = (float)(2*zoomCoef);
  foreach(TLink2 link in sent.links)
  { if(!link.isLaidOut) continue;
    bool hit = false;
    
     // Badamy, czy trafiliśmy w poziome lub wertykalne odcinki od początku i końca linka do jego bar-a.
    RectangleF rcStart = Utils.RectFrom2Pts((float)link.xFrom, (float)link.yFrom, 
      (float)link.xFrom, (float)link.yBar, vertStrikeProxy);
    hit = hit || rcStart.Contains(x, y);
    RectangleF rc=Utils.RectFrom2Pts((float)link.xFrom, (float)link.yBar, (float)link.xTo, (float)link.yBar, vertStrikeProxy);
    hit = hit || rc.Contains(x, y);
    RectangleF rcEnd = Utils.RectFrom2Pts((float)link.xTo, (float)link.yBar, (float)link.xTo, (float)link.yTo, vertStrikeProxy);
    hit = hit || rcEnd.Contains(x, y);
    // Base of the arrowhead, cyArrowTip from yTo toward the bar, e.g. yTo 100 with the bar below
    // at 140 gives 106, with the bar above gives 94; Draw builds its triangle from the same value.
    int yArrowTip = link.yTo<link.yBar? link.yTo+cyArrowTip: link.yTo-cyArrowTip;
      // Trafienie w końcu linka, czyli grocik, czyli poniższy rect.
  rc = Utils.RectFrom2Pts((float)(link.xTo-cxArrowTip/2), (float)yArrowTip, 
    (float)(link.xTo+cxArrowTip/2+1), (float)link.yTo, vertStrikeProxy);
      hit = hit || rc.Contains(x, y); // Trafiliśmy w strzałkę na końcu linka.
      // The label is measured and placed as Draw writes it: the subtype, below the bar of a link
      // under the sentence.
      SizeF dSize = g.MeasureString(link.subType, this.font);
      RectangleF rcLabel = new System.Drawing.RectangleF(
        new PointF{Y=link.isUnderLink? link.yBar+1: link.yBar-1-dSize.Height, X=0.5f*(link.xFrom+link.xTo-dSize.Width)},
        dSize);
      hit = hit || rcLabel.Contains(x,y);
      // During a link drag a link hit is ignored so the point falls through to the word tests.
      // linkStart and linkEnd tell whether the point is on the first or last vertical segment
      // within lineStrikeProxy of that end's y.
      if(hit && !forLinkDrag) return new TSentHitTest(TSentHitTestType.Link, null, link.linkIdx, null)
        {
          linkStart = rcStart.Contains(x,y) && Math.Abs(y-link.yFrom)<lineStrikeProxy,
          linkEnd = rcEnd.Contains(x,y) && Math.Abs(y-link.yTo)<lineStrikeProxy
        };
  }
  // Words are tried in sentence order and the first containing rectangle wins. For dragging, each
  // rcWordTotal is stretched by lineStrikeProxy above and below, e.g. 8 px each at zoom 1, so the
  // area where link ends meet the word counts as the word.
  foreach(TWordInSentence2 word in sent.words)
  {
    RectangleF rc = word.rcWordTotal;
    if(forLinkDrag)
    { rc.Y-=lineStrikeProxy;
      rc.Height+=2*lineStrikeProxy;
    }
    
    if(rc.Contains(x, y)) return new TSentHitTest(TSentHitTestType.Word, word.id, -1, null);
  }

  // Among laid-out chunks with a frame containing the point, the one with the smallest depth wins;
  // LayoutChunks pads frames by depth+1, so this is the least padded frame. Chunks not shallower
  // than the current best are skipped, so at equal depth the first found stays. Coordinates are
  // truncated to int for the Rectangle test.
  int minDepth = int.MaxValue;  TSentHitTest minResult = new TSentHitTest();
  foreach(TChunk2 chunk in sent.chunks)
  { if(!chunk.isLaidOut) continue;
    if(chunk.depth >= minDepth) continue;
    foreach(TChunkRect2 chRc in chunk.bbs)
    { if(chRc.rc.Contains((int)x, (int)y))
      { minDepth = chunk.depth;
        minResult = new TSentHitTest(TSentHitTestType.Chunk, null, -1, chunk.id);  // (Grupa)
        break;
      }
    }
  }
  if(minDepth != int.MaxValue) return minResult;
  return new TSentHitTest(TSentHitTestType.Nothing, null, -1, null);
} // HitTest


/// <summary>
/// Linear blend: lambda 0 gives x, 1 gives y. Clamped to 0..255 before and after rounding;
/// Math.Round rounds halves to even, e.g. x=200, y=255, lambda 0.3: 140+76.5 = 216.5, giving 216.
/// </summary>
private static byte MixBytes(byte x, byte y, double lambda)
{ 
  double d = x*(1-lambda) + y*lambda; 
  if(d<0) d=0; else if(d>255) d=255;
  int i = (int)Math.Round(d);
  if(i<0) i=0; else if(i>255) i=255;
  return (byte)i;
}

/// <summary>
/// Blends red, green and blue only; the result is built without alpha, so it is opaque whatever the
/// inputs' alpha.
/// </summary>
private static Color MixColors(Color x, Color y, double lambda)
{ return Color.FromArgb(MixBytes(x.R, y.R, lambda), MixBytes(x.G, y.G, lambda), MixBytes(x.B, y.B, lambda));
}

/// <summary>
/// Weighted brightness: the weights sum to 100 and 12750 is 100 times 127.5, so a colour is bright
/// when its weighted average channel exceeds 127.5; pure green (18360) is bright, pure red (5355)
/// is not.
/// </summary>
public static bool IsBright(Color c) { return 21*c.R+72*c.G+7*c.B > 12750;}


public void
  Draw(Graphics g_, TSentDrawExtra extra)
    // extra mówi o dodatkowej ramce i linku; zwykle na[Add]Link[From|To]==-1.
{
  // Stored so later hit tests measure labels with this Graphics. Draw reads only geometry stored
  // by Layout, so sent must already be set.
  g = g_;
  Color chunkColNonSel = Color.FromArgb(180,180,180);
  Color chunkSelBorderCol = Color.FromArgb(150, 150, 150);
  Color wordBorderCol = Color.FromArgb(180, 210, 255);
  Color wordFillCol = Color.FromArgb(200, 230, 255);
  Color wordBorderColSel = Color.FromArgb(50, 140, 255);
  Color wordBorderColBold = Color.FromArgb(150, 180, 210);
  Color wordFillColBold = Color.FromArgb(180, 200, 230);
  Color wordBorderColBoldSel = Color.FromArgb(30, 100, 210);
  Color auxFillCol = Color.FromArgb(210, 230, 255);
  Color auxBorderCol = Color.FromArgb(100, 190, 255);
  // Negating depth lets the ascending Array.Sort yield deepest chunks first; their wider frames
  // are painted before shallower ones, which then lie on top. Array.Sort is not stable, so chunks
  // of equal depth are drawn in no guaranteed order.
  TChunk2[] chunks = new TChunk2[sent.chunks.Count];
  int[] depths = new int[sent.chunks.Count];
  for(int i=0; i<sent.chunks.Count; i++) 
  { chunks[i]=sent.chunks[i]; 
    depths[i]=-chunks[i].depth;
  }
  Array.Sort(depths, chunks);  // Sortujemy nierosnąco względem głębokości, żeby najpierw rysować te na dole.
  foreach(TChunk2 chunk in chunks)
  { if(!chunk.isLaidOut) continue;
    SizeF szText = g.MeasureString(chunk.label, this.font);

    TChunkSubType2 chType = TSaveSettings2.settings.GetChunkSubType(chunk.type, chunk.subType);
    // Subtypes the settings do not know fall back to light grey. From the base colour: background
    // 30% toward white, border 10% toward black, and a background 10% darker as border for odd
    // depths.
    Color baseColor = chType==null? Color.FromArgb(220, 220, 220): chType.color;
    Color bkgColor = MixColors(baseColor, Color.White, 0.3);
    Color borderColor = MixColors(baseColor, Color.Black, 0.1);
    Color bkgInnColor = MixColors(bkgColor, Color.Black, 0.1);
    foreach(TChunkRect2 cr in chunk.bbs)
    {
      // Odd non-negative depths use the lighter background pair and all others the base pair, so
      // nested frames alternate shade: depth 0 base, 1 lighter, 2 base.
      Color col = !(chunk.depth>=0 && (chunk.depth%2)!=0) ? baseColor : bkgColor;
      Color colBorder = !(chunk.depth>=0 && (chunk.depth%2)!=0) ? borderColor : bkgInnColor;
      bool selected = chunk.selected && !dontShowSelection;
      // Selection darkens fill and border by 30% and doubles the border width; dontShowSelection
      // turns this off.
      if(selected)
      {
        col = MixColors(col, Color.Black, 0.3);
        colBorder = MixColors(colBorder, Color.Black, 0.3);
      }
        g.FillRectangle(new SolidBrush(col), cr.rc);
        g.DrawRectangle(new Pen(colBorder, selected?2:1), cr.rc);
        // The label is centred horizontally and sits cyChunkPadding above the frame's bottom, in
        // the room LayoutChunks added below the words; it is black on bright fills and white on
        // dark ones, per IsBright.
        g.DrawString(chunk.label, this.font,
          new SolidBrush(IsBright(col)? Color.Black: Color.White),
          (float)(cr.rc.Left + 0.5*(cr.rc.Width-szText.Width)), 
          (float)(cr.rc.Bottom-cyChunkPadding-szText.Height));
    }
  }
  foreach(TWordInSentence2 word in sent.words) 
  { if(word.isSpace) continue;
    // Eye words are drawn only when their side's display is not None; LayoutWords gave hidden ones
    // row -1 and zero size.
    if(word.isEyeOfGodUpper && eyeAbove == TEyeDisplay.None) continue;
    if(word.isEyeOfGodLower && eyeBelow == TEyeDisplay.None) continue;
    // Lemma, analysis and UPOS boxes come from LayoutRowBaselines; each text is centred on the
    // word's width using the width measured in LayoutWords and drawn from its stored baseline
    // minus its height.
    if(word.hasRcLemma)
    { g.FillRectangle(new SolidBrush(auxFillCol), word.rcLemma);
        g.DrawRectangle(new Pen(auxBorderCol), word.rcLemma);
      g.DrawString(word.lemma, lemmaFont, new SolidBrush(Color.Black), 
        word.xWord + (word.cxWord-word.cxLemma)/2, word.yLemmaBaseline-word.cyLemma);
    }
    if(word.hasRcAna)
    { g.FillRectangle(new SolidBrush(auxFillCol), word.rcAna);
        g.DrawRectangle(new Pen(auxBorderCol), word.rcAna);
      g.DrawString(word.ana, anaFont, new SolidBrush(Color.Black), 
        word.xWord + (word.cxWord-word.cxAna)/2, word.yAnaBaseline-word.cyAna);
    }
      
        if(word.hasRcUpos)
        { g.FillRectangle(new SolidBrush(auxFillCol), word.rcUpos);
            g.DrawRectangle(new Pen(auxBorderCol), word.rcUpos);
          g.DrawString(word.GetProp(TWordProperty2.Upos), uposFont, new SolidBrush(Color.Black), 
            word.xWord + (word.cxWord - word.cxUpos)/2, word.yUposBaseline-word.cyUpos);
        }
        
    // Fill is picked from four colours by selection and boldness: selected words use the darker
    // pair, and within each pair bold words get the lighter fill; the border is a darker blue when
    // selected.
    g.FillRectangle(new SolidBrush(
      word.selected && !dontShowSelection ? (word.bold?wordFillColBold: wordBorderColBold) : (word.bold?wordFillCol: wordBorderCol)), 
      word.rcSurface);
    g.DrawRectangle(new Pen(word.selected && !dontShowSelection ? wordBorderColBoldSel : wordBorderColSel), word.rcSurface);
    if(word.isEyeOfGodAny) 
    { TEyeDisplay display = word.isEyeOfGodUpper? eyeAbove: eyeBelow;
      // Big draws the bitmap at its own size, centred over the word and resting on the baseline.
      // Small scales it by the smaller of the width and height ratios so it fits the word box,
      // e.g. a 32x32 bitmap in a 20x16 word gives 0.5 and a centred 16x16 image; Max(...,1) keeps
      // a zero-sized bitmap from dividing by zero. Line draws no image, only the frame.
      if(display == TEyeDisplay.Big) g.DrawImage(bmEyeOfGod, 
        new Point { X=word.xWord + (word.cxWord-bmEyeOfGod.Width)/2, Y=word.yBaseline-bmEyeOfGod.Height});
      else if(display == TEyeDisplay.Small)
      { float lambda = (float)Math.Min((double)word.cxWord/Math.Max(bmEyeOfGod.Width,1),
          (double)word.cyWord/Math.Max(bmEyeOfGod.Height,1));
        RectangleF rc = new RectangleF();
        rc.Width = lambda*bmEyeOfGod.Width; rc.Height=lambda*bmEyeOfGod.Height;
        rc.X = word.xWord+(word.cxWord-rc.Width)/2;
        rc.Y = word.yBaseline-word.cyWord+(word.cyWord-rc.Height)/2;
        g.DrawImage(bmEyeOfGod, rc);
      }
      else if(display == TEyeDisplay.Line)
      {
      }
    }
    else g.DrawString(word.surface, word.bold? this.boldFont: this.font,
            new SolidBrush(Color.Black), 
            word.xWord + (word.cxWord-word.cxLabel)/2, word.yBaseline-word.cyWord);
  }
  // Each laid-out link is an elbow: vertical from its start to yBar, horizontal along yBar,
  // vertical to its end, with a filled arrowhead at xTo; a selected link uses a 2 px pen, and
  // colours come from TLinkSubType2 by type and subtype.
  foreach(TLink2 link in sent.links) {
    if(!link.isLaidOut) continue;
    TWordInSentence2 wordFrom = sent.words[link.iWordFrom];
    TWordInSentence2 wordTo = sent.words[link.iWordTo];
    var ltw = TLinkSubType2.GetWeight(link.type, link.subType);
    var lineCol = TLinkSubType2.GetColor(link.type, link.subType);
    Pen pen = new Pen(lineCol, link.selected? 2: 1);
      Pen penWhite = new Pen(Color.White);
    g.DrawLine(pen, (float)link.xFrom, (float)link.yFrom, (float)link.xFrom, (float)link.yBar);
    g.DrawLine(pen, (float)link.xFrom, (float)link.yBar, (float)link.xTo, (float)link.yBar);
    g.DrawLine(pen, (float)link.xTo, (float)link.yBar, (float)link.xTo, (float)link.yTo);
    // Arrow base computed as in HitTest; when the end lies above the bar, the base's left corner
    // moves one pixel further left.
    int yArrowTip = link.yTo<link.yBar? link.yTo+cyArrowTip: link.yTo-cyArrowTip;
    g.FillPolygon(new SolidBrush(lineCol), new Point[] {
      new Point(link.xTo-cxArrowTip/2-(link.yTo<link.yBar?1:0), yArrowTip),
      new Point(link.xTo+cxArrowTip/2+1, yArrowTip),
      new Point(link.xTo, link.yTo)});

    // The subtype label is centred on the midpoint of xFrom and xTo, just below the bar for
    // isUnderLink links and just above it otherwise; HitTest and CalcXYMaxUsed place it the same
    // way.
    SizeF dSize = g.MeasureString(link.subType, this.font);
    PointF dPos = new System.Drawing.PointF();
    if(link.isUnderLink) dPos.Y = (float)(link.yBar + 1);
    else dPos.Y=link.yBar-1-dSize.Height;
    dPos.X=0.5f * (link.xFrom + link.xTo - dSize.Width);
    g.DrawString(link.subType, this.font, new SolidBrush(Color.Black), dPos);
  } // foreach

  // Feedback while adding a link: a negative addLinkFrom or addLinkTo means no such word, and each
  // present one gets a red 3 px frame two pixels outside its rcWordTotal.
  using(Pen auxPen = new Pen(Color.Red, 3))
  { Rectangle rcExtraFrom = new Rectangle(), rcExtraTo = new Rectangle();
    bool haveExtraFrom = extra.addLinkFrom >= 0;
    bool haveExtraTo = extra.addLinkTo >= 0;
    if(haveExtraFrom)
    { rcExtraFrom = Utils.InflateRect(sent.words[extra.addLinkFrom].rcWordTotal, 2);
      g.DrawRectangle(auxPen, rcExtraFrom);
    }
    if(haveExtraTo)
    { rcExtraTo = Utils.InflateRect(sent.words[extra.addLinkTo].rcWordTotal, 2);
      g.DrawRectangle(auxPen, rcExtraTo);
    }

    // With both ends present a line joins the frame centres; the two word rectangles are excluded
    // from clipping first, so the line shows only outside the words, and the old clip is restored
    // afterwards.
    if(haveExtraFrom && haveExtraTo)
    { Region oldClipping = g.Clip.Clone();
      g.ExcludeClip(sent.words[extra.addLinkFrom].rcWordTotal);
      g.ExcludeClip(sent.words[extra.addLinkTo].rcWordTotal);
      g.DrawLine(auxPen, rcExtraFrom.X+rcExtraFrom.Width/2, rcExtraFrom.Y+rcExtraFrom.Height/2,
        rcExtraTo.X+rcExtraTo.Width/2, rcExtraTo.Y+rcExtraTo.Height/2);
      g.Clip = oldClipping;
    }
  }
} // Draw





    /*-------------------------------*
     *                               *
     * P R O T E C T E D   M E T H O D S *
     *                               *
     *-------------------------------*/

private int cxSpaceBetweenWords = -1; 
public TSentenceLayouter2(
  int width_, int height_, 
  Font font_, Graphics g_, Bitmap bmEyeOfGod_, 
  string upperLinkType_, string lowerLinkType_, 
  List<string> displayedChunkTypes_,
  ShowLemmas showLemmas_, ShowAna showAna_, ShowUpos showUpos_,
  TEyeDisplay eyeAbove_, TEyeDisplay eyeBelow_,
  List<string> extraUpperLinkTypes_, List<string> extraLowerLinkTypes_
  )
{
  width = width_; height = height_; 
  showAna = showAna_; showLemmas = showLemmas_; showUpos = showUpos_;
  // Goes through the font property, so the bold and smaller fonts are derived from a regular copy
  // of font_.
  font = new Font(font_, FontStyle.Regular);
  g = g_;
  // Without a bitmap the first image of the main form's eye image list is used; eye sizing and
  // drawing read its dimensions.
  if(bmEyeOfGod_==null) bmEyeOfGod=(Bitmap)MainForm.g_MainForm.ilEyeOfGod.Images[0]; 
  else bmEyeOfGod = bmEyeOfGod_;
  // Set applies the link and chunk options and may reset the eye displays.
  Set(upperLinkType_, lowerLinkType_, displayedChunkTypes_, 
    showLemmas_, showAna_, showUpos_, eyeAbove_, eyeBelow_,
    extraUpperLinkTypes_, extraLowerLinkTypes_);
  this.dontShowSelection = false;
} // Konstruktor


protected void LayoutWords()
{
  // Word spacing is the width of "M", at least 5 px; chunk and link label heights are one text
  // line. Later passes read these, so LayoutWords must run first.
  cxSpaceBetweenWords = Math.Max((int)Math.Ceiling(g.MeasureString("M", font).Width), 5);
  this.cyChunkLabel = (int)Math.Ceiling(g.MeasureString("A@|", this.font).Height);
  this.cyLinkLabel = (int)Math.Ceiling(g.MeasureString("A@|", this.font).Height);
  // When Globalno.showUnderLinks is set, no wrapping happens and all text words share one row.
  bool oneLineOnly = Globalno.showUnderLinks;
  // Wrap limit is 80% of the inner width, e.g. width 1000 gives (1000-20)*8/10 = 784.
  int rightMost = (width-2*cxOuterPadding) * 8 / 10;
  int x = 0;
  this.nRows = 0;
  bool first = true;  // Czy to akurat ten pierwszy.
  int wordsMaxWidth = 0; 
  
  // Eye words are held back and placed once the text rows are known; if several eye words of one
  // kind exist, only the last is kept.
  TWordInSentence2 eyeOfGodUpper = null, eyeOfGodLower = null;
  foreach(TWordInSentence2 bufNew in sent.words) {
    if(bufNew.isEyeOfGodUpper) { eyeOfGodUpper = bufNew; continue; }
    if(bufNew.isEyeOfGodLower) { eyeOfGodLower = bufNew; continue; }
    
    if(bufNew.isSpace) // Typ 'space'? Specjalny buważek.
    {
      // Row -1 keeps space words out of the per-row loops of every later pass.
      bufNew.row = -1;
      bufNew.xWord = 123;          // Wszystko wyniesione poza ramkę.
      bufNew.yBaseline = 456;
      bufNew.cxWord = 100; bufNew.cyWord = 100;
      bufNew.cyMinAbove = 100;
      continue;
    }
    SizeF dSize = g.MeasureString(bufNew.surface, bufNew.bold ? this.boldFont : this.font);

    bufNew.cxWord = (int)Math.Ceiling(dSize.Width);
    bufNew.cxLabel = bufNew.cxWord;
    bufNew.cyWord = (int)Math.Ceiling(dSize.Height);
    // cyMinAbove starts as text height plus cyChunkPadding.
    bufNew.cyMinAbove = cyChunkPadding + bufNew.cyWord;
    
    // Each shown extra line adds cyBelowLinkLabel+5+its height, e.g. a 14 px lemma adds 20. Empty
    // values are measured as a single space, so their boxes keep a line's height.
    bufNew.cyMinBelow = cyWordPadding;
        // Minimum liczby pikseli pod słowem na lemat, analizę morfo i upos (każde 6+cy lub 0).
    if(bufNew.isEyeOfGodAny || showLemmas == ShowLemmas.No)
    { bufNew.hasRcLemma = false;
      // rcLemma, xLemmaBaseline, cyLemma, cxLemma ustalą się w czasie LayoutRowBaseLines.
    } else
    { dSize = g.MeasureString(bufNew.lemma!=null && bufNew.lemma!=""? bufNew.lemma : " ", lemmaFont);
      bufNew.hasRcLemma = true;
      bufNew.cxLemma = (int)Math.Ceiling(dSize.Width);
        bufNew.cyLemma = (int)Math.Ceiling(dSize.Height);
      bufNew.cyMinBelow += cyBelowLinkLabel + 5 + bufNew.cyLemma;
    }
    if(bufNew.isEyeOfGodAny || showAna == ShowAna.No)
    { bufNew.hasRcAna = false;
      // rcAna, xAnaBaseline, cyAna, cxAna ustalą się w czasie LayoutRowBaseLines.
    } else
    { dSize = g.MeasureString(bufNew.ana!=null && bufNew.ana!=""? bufNew.ana : " ", anaFont);
      bufNew.hasRcAna = true;
      bufNew.cxAna = (int)Math.Ceiling(dSize.Width);
      bufNew.cyAna = (int)Math.Ceiling(dSize.Height);
      bufNew.cyMinBelow += cyBelowLinkLabel + 5 + bufNew.cyAna;
    }
    if(bufNew.isEyeOfGodAny || showUpos == ShowUpos.No)
    { bufNew.hasRcUpos = false;
    } else
    { string uposReal = bufNew.GetProp(TWordProperty2.Upos);
      dSize = g.MeasureString(uposReal!=null && uposReal!=""? uposReal : " ", uposFont);
      bufNew.hasRcUpos = true;
      bufNew.cxUpos = (int)Math.Ceiling(dSize.Width);
      bufNew.cyUpos = (int)Math.Ceiling(dSize.Height);
      bufNew.cyMinBelow += cyBelowLinkLabel + 5 + bufNew.cyUpos;
    }
    // Wrapping is decided from where the next word would begin, x plus spacing and paddings,
    // before its width is added; the first word of a row never wraps.
    int newRightMost = x + cxSpaceBetweenWords + 2*(cxChunkPadding + cxWordPadding);
    
// cyMinAbove += 3*chunkDepth w lay-outowaniu chunków.

    if(!first && newRightMost>rightMost && !oneLineOnly)
    {
      ++nRows; first = true; x = 0;
    }
    if(first)
    { bufNew.row = nRows; bufNew.xWord = cxChunkPadding + cxWordPadding; first=false; }
    else 
    {
      bufNew.row = nRows;
      bufNew.xWord = x + cxSpaceBetweenWords + cxChunkPadding + cxWordPadding; 
    }
    // x is this word's right edge plus padding; wordsMaxWidth keeps the widest row's right edge
    // for centring the eyes.
    x = bufNew.xWord + bufNew.cxWord + cxChunkPadding + cxWordPadding;
    if(x > wordsMaxWidth) wordsMaxWidth = x;
  } // foreach(TBuf...)
  // nRows becomes the count of text rows, numbered 0 to nRows-1.
  ++nRows;
  
  // Each shown eye gets a row of its own: the upper eye row 0, the lower eye the row after the
  // last, and rows at or below the eye's row shift down by one. E.g. two text rows with both eyes:
  // upper eye 0, text rows 1 and 2, lower eye 3, nRows 4.
  for(int ind=1; ind<=2; ++ind) // Dla górnego i dolnego wiersza.
  { TWordInSentence2 bufNew = ind==1?eyeOfGodUpper: eyeOfGodLower;
    if(bufNew == null) continue;
    TEyeDisplay display = ind==1? this.eyeAbove: this.eyeBelow;
    // A hidden eye gets row -1 and zero size, so no pass lays it out and Draw skips it.
    if(display == TEyeDisplay.None) 
    {
      bufNew.row = -1; bufNew.cxWord=0; bufNew.cyWord=0; bufNew.cxLabel=0; bufNew.cyMinAbove=0;
      bufNew.xWord = 0; 
      continue;
    }
    bufNew.row = (ind==1)?0:nRows;
    ++nRows;
    if(display == TEyeDisplay.Big)
    { bufNew.cxWord = bmEyeOfGod.Width; bufNew.cyWord = bmEyeOfGod.Height;
    } else if(display == TEyeDisplay.Small)
    {
      // Small is one text line high, with a width that keeps the bitmap's aspect ratio, e.g. a
      // 32x32 bitmap and an 18 px line give 18x18; Line is the bitmap's width and 4 px high.
      SizeF dSize = g.MeasureString("A@j|x", this.font);
      bufNew.cyWord = (int)Math.Ceiling(dSize.Height);
      bufNew.cxWord = (int)Math.Ceiling((dSize.Height/Math.Max(1,bmEyeOfGod.Height))*bmEyeOfGod.Width);
    } else if(display == TEyeDisplay.Line)
    { bufNew.cxWord=bmEyeOfGod.Width; bufNew.cyWord=4;
    }
    bufNew.cxLabel = bufNew.cxWord;
    bufNew.cyMinAbove = cyChunkPadding + bufNew.cyWord;
    // Centred over the widest text row; RecalcWordWidths centres it again after widths change.
    bufNew.xWord = Math.Max(0, (wordsMaxWidth-bufNew.cxWord)/2);
      // Wiersze od wiersza godła w dół dostają numery większe o jeden.
    foreach(TWordInSentence2 bufNew2 in sent.words) {
      if(bufNew2.isEyeOfGodAny) continue;
      if(bufNew2.row < bufNew.row) continue;
      ++bufNew2.row;
    }
  }
} // LayoutWords



/// <summary>
/// Places laid-out links whose two ends are both in rowNo, in TLinkRec2 order: shortest span first,
/// then leftmost, then index. Shorter links are placed first, so longer ones spanning them are
/// raised above their bars.
/// </summary>
protected void LayoutLinksWithinRow(int rowNo)
{
  List<TLinkRec2> wsk = new List<TLinkRec2>();
  foreach(TLink2 item in sent.links)
  { if(!item.isLaidOut) continue;
    if(sent.words[item.iWordFrom].row != rowNo || sent.words[item.iWordTo].row != rowNo) continue;
    wsk.Add(new TLinkRec2(item, sent));
  }
  wsk.Sort();
  foreach(TLinkRec2 linkRec in wsk)
  { TLink2 item = sent.links[linkRec.iLink];
    if(!item.isLaidOut) continue;
    System.Diagnostics.Debug.Assert(item.linkIdx == linkRec.iLink);
    TWordInSentence2 w1, w2;
    int ind1 = Math.Min(item.iWordFrom, item.iWordTo), ind2 = Math.Max(item.iWordFrom, item.iWordTo);
    w1 = sent.words[ind1];
    w2 = sent.words[ind2];
    bool isLower = item.isLowerLink;
    if(isLower) {
      // Lower bars also clear the chunk frames under the row: each nesting level takes
      // cyChunkLabel+2*cyChunkPadding+cyAboveChunkLabel, e.g. 2 levels with 15 px labels add
      // 2*(15+6+3) = 48.
      int yBar = cyMinLinkVert + Math.Max(w1.cyMinBelow, w2.cyMinBelow) + 
        GetMaxChunkDepthForRow(rowNo) * (this.cyChunkLabel+2*cyChunkPadding+cyAboveChunkLabel);
      // The bar is raised to at least what sent.GetLowestLink reports for links already on the
      // left word's right side and for every word strictly between the ends.
      yBar = Math.Max(yBar, sent.GetLowestLink(w1.rightLowerLinks));
      for(int bufInd=ind1+1; bufInd<ind2; ++bufInd)
        yBar = Math.Max(yBar, sent.GetLowestLink(sent.words[bufInd]));
      item.yBarRel = yBar;
      item.iWordForBar = item.iWordFrom;
      // Inserting at the front of the left word's list and appending to the right word's list
      // gives each longer link the outer slot at both ends once CalcLinkEndpoints spreads slots
      // left to right, so nested links do not cross.
      w1.rightLowerLinks.Insert(0, item.linkIdx);
      w2.leftLowerLinks.Add(item.linkIdx);
    } else
    { int yBar = cyMinLinkVert + Math.Max(w1.cyMinAbove, w2.cyMinAbove);
      yBar = Math.Max(yBar, sent.GetHighestLink(w1.rightLinks));
      for(int bufInd=ind1+1; bufInd<ind2; ++bufInd)
        yBar = Math.Max(yBar, sent.GetHighestLink(sent.words[bufInd]));
      item.yBarRel = yBar;
      item.iWordForBar = item.iWordFrom;
      // Same slot rule as for lower links, on the upper lists.
      w1.rightLinks.Insert(0, item.linkIdx);
      w2.leftLinks.Add(item.linkIdx);
    }
  }
} // LayoutLinksWithinRow


protected void LayoutLinks()
{
  // Resets each word's link lists and degree counts, so LayoutLinks must run before any pass that
  // fills or reads them.
  foreach(TWordInSentence2 word in sent.words)
  { word.inDeg = 0; word.outDeg = 0;
    word.leftLinks = new List<int>(); word.rightLinks = new List<int>();
    word.upLinks = new List<int>(); word.downLinks = new List<int>();
    word.leftLowerLinks = new List<int>(); word.rightLowerLinks = new List<int>();
  }
  for(int iLink=0; iLink<sent.links.Count; ++iLink)
  { var link = sent.links[iLink];

    // Upper types are checked first, so a type in both sets becomes an upper link; other types
    // stay in the sentence but are not laid out.
    if(IsUpperLinkType(link.type))
    { link.isLaidOut = true; link.isLowerLink=false;
    } else if(IsLowerLinkType(link.type))
    { link.isLaidOut = true; link.isLowerLink=true;
    } else
    { link.isLaidOut = false;
    }
    link.yBarRel = -1; link.yBar = -1;
    link.linkIdx = iLink;
    link.iWordFrom = sent.GetWordIndex(link.wFrom, !link.isLowerLink);
    link.iWordTo = sent.GetWordIndex(link.wTo, !link.isLowerLink);
    // Debug.Assert checks only in debug builds; the indexing below needs both word indices to be
    // found.
    System.Diagnostics.Debug.Assert(link.iWordFrom >= 0, link.wFrom);
    System.Diagnostics.Debug.Assert(link.iWordTo >= 0, link.wTo);
    // Links touching an eye word are marked cross-row, since an eye has a row of its own, and are
    // not laid out when the eye on their type's side is hidden.
    bool linkToEyeOfGod = sent.words[link.iWordFrom].isEyeOfGodAny || sent.words[link.iWordTo].isEyeOfGodAny;
    link.isCrossRowLink = linkToEyeOfGod;
    if(linkToEyeOfGod)
    { if(IsUpperLinkType(link.type) && eyeAbove==TEyeDisplay.None) link.isLaidOut = false;
      if(IsLowerLinkType(link.type) && eyeBelow==TEyeDisplay.None) link.isLaidOut = false;
    }
    // Room above a bar for its label; LayoutLinksBetweenRows stacks later bars at least this far
    // above earlier ones.
    link.cyMinAbove = cyBelowLinkLabel + cyLinkLabel + cyAboveLinkLabel;
    // Degrees count every link, laid out or not.
    ++sent.words[link.iWordFrom].outDeg;
    ++sent.words[link.iWordTo].inDeg;
  }
  // Numbers, in each row, only words with at least one link; TLinkRec2 measures spans in these
  // numbers, so unlinked words between two ends do not lengthen a span. E.g. row A B C D with B
  // unlinked: A=0, C=1, D=2, and A to D has span 2.
  for(int row=0; row<this.nRows; ++row)
  { int k = 0; // Nr kolejny słowa w wierszu.
    for(int i=0; i<sent.words.Count; ++i) {
      var x = sent.words[i];
      if(x.row != row) continue;
      if(x.inDeg==0 && x.outDeg==0) continue;
      x.idxInRow = k; 
      ++k;
    }
  }
  for(int row=0; row<this.nRows; ++row)
    LayoutLinksWithinRow(row);
} // LayoutLinks

protected void InsertCrossRowLink_old(List<int> list, bool leftBeforeRight, TLink2 newLink)
{ bool right = !leftBeforeRight;
  bool left = leftBeforeRight;
  int i=0, end=list.Count;
  while(i < 0 && sent.links[list[i]].isRightEstimate==right) ++i;
  list.Insert(i, newLink.linkIdx);
}

/// <summary>
/// Keeps list ascending by the chosen end's x as returned by xTop or xBottom; a new link goes after
/// entries with an equal key.
/// </summary>
protected void InsertCrossRowLink(List<int> list, bool orderByXTop, TLink2 newLink)
{ 
  int i=0, end=list.Count;
  int xnew = orderByXTop? newLink.xTop(sent) : newLink.xBottom(sent);
  while(i < end && (xnew >= (orderByXTop? sent.links[list[i]].xTop(sent) : sent.links[list[i]].xBottom(sent))))
    ++i;
  list.Insert(i, newLink.linkIdx);
}

/// <summary>
/// Places links whose ends lie in different rows, measuring each bar from its lower word's
/// baseline; it reuses in-row lists and link x positions from earlier passes, so Layout calls it
/// after CalcLinkEndpoints and repeats it once widths and baselines change.
/// </summary>
protected void LayoutLinksBetweenRows()
{
  // Up and down lists are rebuilt on every call, so repeated passes do not accumulate entries.
  foreach(TWordInSentence2 word in sent.words) {
    word.upLinks = new List<int>();
    word.downLinks = new List<int>();
  }
    List<TCrossRowLinkRec> wsk = new List<TCrossRowLinkRec>();
  foreach(TLink2 link in sent.links)
  {
    if(!link.isLaidOut) continue;
    var wFrom = sent.words[link.iWordFrom];
    var wTo = sent.words[link.iWordTo];
    if(wFrom.row == wTo.row) continue; // To tylko linki w poprzek rzedow.
    link.yBarRel = -1; // Not placed yet in this pass, whatever an earlier pass gave it.
    if(wFrom.row < wTo.row)
    {
      // Estimated x at the upper end: the centred block of the word's left and right link slots,
      // shifted past the left ones. E.g. xWord 100, cxWord 40, one left and one right link, 7 px
      // apart: 100+(40-14)/2+7 = 120. The lower end is taken at the word's centre.
      int wxFrom = wFrom.xWord+(wFrom.cxWord-(wFrom.leftLinks.Count+wFrom.rightLinks.Count)*cxMinBetweenLinks)/2
        + wFrom.leftLinks.Count*cxMinBetweenLinks;
      int wxTo = wTo.xWord + wTo.cxWord/2;
      // isRightEstimate is true when the upper end lies right of the lower end.
      link.isRightEstimate = wxFrom>wxTo;

      wsk.Add(new TCrossRowLinkRec
        { bottomRow = wTo.row, xBottom = wxTo, 
            xTop = wxFrom, iLink = link.linkIdx
        });
    }
    else
    {
      int wxFrom = wFrom.xWord+wFrom.cxWord/2;
      int wxTo = wTo.xWord+(wTo.cxWord-(wTo.leftLinks.Count+wTo.rightLinks.Count)*cxMinBetweenLinks)/2
        + wTo.leftLinks.Count*cxMinBetweenLinks;
      link.isRightEstimate = wxTo>wxFrom;
      wsk.Add(new TCrossRowLinkRec
        { bottomRow = wFrom.row, xBottom = wxFrom,
            xTop = wxTo, iLink = link.linkIdx
        });
    }
  }
  // Records sort by TCrossRowLinkRec.CompareTo, so links are placed row by row and earlier ones
  // act as obstacles for later ones.
  wsk.Sort();
  foreach(TCrossRowLinkRec linkRec in wsk)
  { TLink2 link = sent.links[linkRec.iLink];
    TWordInSentence2 w1, w2, wUpper, wLower;
    w1 = sent.words[link.iWordFrom];
    w2 = sent.words[link.iWordTo];
    if(w1.row<w2.row) { wUpper=w1; wLower=w2; } else { wUpper=w2; wLower=w1; }
    // The bar is measured from the lower word's baseline; LayoutRowBaselines turns yBarRel into
    // yBar through this word.
    link.iWordForBar = w1.row>w2.row? link.iWordFrom: link.iWordTo;
    int wxStart = wUpper.xWord+(wUpper.cxWord-(wUpper.leftLinks.Count+wUpper.rightLinks.Count)*cxMinBetweenLinks)/2
      + wUpper.leftLinks.Count*cxMinBetweenLinks;
    int wxEnd = wLower.xWord+wLower.cxWord/2;
    // Start above the lower word's own space, then clear its in-row links on the side facing the
    // upper end: leftLinks when that end is at or left of the lower end's x.
    int minDistTotal = cyMinLinkVert + wLower.cyMinAbove;
    minDistTotal = Math.Max(minDistTotal, sent.GetHighestLink(wxStart<=wxEnd? wLower.leftLinks: wLower.rightLinks));
    
    // Earlier cross-row links into the same lower word going the same way push this bar above
    // theirs plus label room.
    foreach(int iLinkOld in wLower.upLinks)
    { var linkOld = sent.links[iLinkOld];
      if(linkOld.isRightEstimate != link.isRightEstimate) continue; 
        // Ignorujemy linki do dolnego wiersza, które idą w przeciwną stronę.
      int distTotalOld = linkOld.yBarRel+linkOld.cyMinAbove;
        // Musimy uważać, żeby nie iść do góry tak, żeby się zetknąć z linkiem przechodzącym w poprzek.
      if(linkOld.yBarRel>=0 && distTotalOld>minDistTotal)
        minDistTotal=distTotalOld;
    }

    // Any link already placed (in-row, or cross-row earlier in this pass, since the others were
    // reset to -1) that ends in the same bottom row, has a different bar word and lies
    // horizontally within cxMinBetweenLinks of this link's span also pushes the bar above it plus
    // label room.
    foreach(TLink2 linkOld in sent.links)
    { if(linkOld.yBarRel<0) continue;
      var wOldFrom=sent.words[linkOld.iWordFrom];
      var wOldTo=sent.words[linkOld.iWordTo];
      int wRows=Math.Max(wOldFrom.row, wOldTo.row); // Bottom row of old link.
      if(wRows!=wLower.row) continue; // Only at the bottom of new it may touch the old.
      if(linkOld.iWordForBar == link.iWordForBar) continue;
      
      if(Math.Min(wxStart, wxEnd) > Math.Max(linkOld.xFrom, linkOld.xTo) + cxMinBetweenLinks) continue;
        // Old link is completely to the left of new link: we don't care.
      if(Math.Max(wxStart, wxEnd) < Math.Min(linkOld.xFrom, linkOld.xTo) - cxMinBetweenLinks) continue;

      minDistTotal = Math.Max(minDistTotal, linkOld.yBarRel+linkOld.cyMinAbove);
    }
    link.yBarRel = minDistTotal;
    
    // Now the estimated places of link's endpoints are known: we can insert it into word.upLinks and down.  
    InsertCrossRowLink(wUpper.downLinks, false, link);
    InsertCrossRowLink(wLower.upLinks, true, link);
  } // foreach(link)
} // LayoutLinksBetweenRows



/// <summary>
/// Orders the laid-out chunks, then gives each a depth one above the deepest earlier chunk in that
/// order that overlaps it, or 0 when none does. E.g. A before B before C, with A overlapping B and
/// C, and B overlapping C: A 0, B 1, C 2.
/// </summary>
protected void CalcChunkDepths() {
  List<int> list = new List<int>();
  for(int i=0; i<sent.chunks.Count; ++i) if(sent.chunks[i].isLaidOut) list.Add(i);
  var cmpUpper = new TSentence2.TChunkComparerForSaves(sent.chunks, true);
  var cmpLower = new TSentence2.TChunkComparerForSaves(sent.chunks, false);
  list.Sort(cmpUpper);
  for(int i=0; i<list.Count; ) // Dzielimy na przedziały równe względem cmpUpper.
  { int j=i+1;
    while(j<list.Count && cmpUpper.Compare(list[i], list[j])==0) ++j;
    list.Sort(i, j-i, cmpLower); // Porządkujemy w tym przedziale względem cmpLower.
    if(j>i+1) sent.SortChunksTopologically(list, i, j-1); // I robimy top sort w przedziale dłuższym niż 1.
    i=j;
  }
  for(int i=0; i<list.Count; ++i)
  { TChunk2 chunk = sent.chunks[list[i]];
    int maxBelowDepth = -1;
    for(int j=0; j<i; ++j)
    { TChunk2 bchunk = sent.chunks[list[j]];
      if(sent.DoChunksOverlap(bchunk, chunk))
        if(bchunk.depth > maxBelowDepth) maxBelowDepth = bchunk.depth;
    }
    chunk.depth = maxBelowDepth+1;
  }
} // CalcChunkDepths()


protected void PrepareToLayoutChunks()
{
   // Only chunk types in displayedChunkTypes are laid out; a null list shows none. Must follow
   // LayoutWords, which resets the cyMinAbove added to below, and precede LayoutLinks, which reads
   // cyMinAbove for bar heights.
   foreach(TChunk2 chunk in sent.chunks)
     chunk.isLaidOut = displayedChunkTypes != null && displayedChunkTypes.Contains(chunk.type);
   CalcChunkDepths();
   sent.InitEffectiveChunks();
   foreach(TWordInSentence2 word in sent.words) { // Do cyMinAbove każdego słowa dodajemy 3*maksymalną głębokość.
     int wordDepth = 0;
     // Depth 0 adds nothing; a word whose effective chunks reach depth 2 gets 6 px more above it.
     foreach(string id in word.efChunks) { TChunk2 chunk = sent.GetChunkById(id); wordDepth = Math.Max(chunk.depth, wordDepth); }
     word.cyMinAbove += 3*wordDepth;
   }
} // PrepareToLayoutChunks

protected void LayoutChunks()
{
   // Needs final rcWordTotal from LayoutRowBaselines. Old frames are cleared first, so chunks not
   // shown end up with none.
   foreach(TChunk2 chunk in sent.chunks) {
     chunk.bbs.Clear();
     if(!chunk.isLaidOut) continue;
     List<int> firstWords = new List<int>(), lastWords = new List<int> ();
     // Per row, collects runs of consecutive words in the chunk; space words are passed over
     // without breaking a run, while any other word outside the chunk ends it. -2 marks no run
     // yet.
     for(int row=0; row<nRows; ++row)
     { int firstOne = -2, lastOne = -2;
       bool foundFirstOne = true;  // Na początek musimy być gotowi na wpadnięcie w 'firstOne'.
       for(int w=0; w<sent.words.Count; ++w) {
         TWordInSentence2 word = sent.words[w];
         if(word.row == row && word.IsInChunkEf(chunk.id))  // Następne słowo w tym wierszu, które należy do fragmentu 'chunk'.
         { if(foundFirstOne)  // Zaczyna się nowy przedział słów z fragmentu chunk?
           { if(firstOne>=0) {firstWords.Add(firstOne); lastWords.Add(lastOne);}
              firstOne=w;
              foundFirstOne = false;
           }
           lastOne = w;
         }  else if(!word.isSpace) foundFirstOne = true;
      }
      if(firstOne>=0) { firstWords.Add(firstOne); lastWords.Add(lastOne); }
    }

    // Wreszcie robimy prostokąty, dla każdego takiego przedziału.
    for(int i=0; i<firstWords.Count; ++i)
    { int firstOne = firstWords[i], lastOne = lastWords[i];
      Rectangle rcFirst = sent.words[firstOne].rcWordTotal;
      Rectangle rcLast = sent.words[lastOne].rcWordTotal;
      Rectangle rc = new Rectangle();
      // Frames grow with depth: sides and top by padding*(depth+1), bottom by
      // (depth+1)*(2*cyChunkPadding+cyChunkLabel) to hold this and inner labels. E.g. depth 1,
      // padding 3, 15 px label: 6 px at sides and top, 42 px below.
      rc.X = Math.Min(rcFirst.Left, rcLast.Left) - cxChunkPadding*(chunk.depth+1);
      rc.Y = Math.Min(rcFirst.Top, rcLast.Top) - cyChunkPadding*(chunk.depth+1);
      rc.Width = Math.Max(rcFirst.Right, rcLast.Right)+cxChunkPadding*(chunk.depth+1) - rc.X;
      rc.Height = Math.Max(rcFirst.Bottom, rcLast.Bottom) + (chunk.depth+1)*(cyChunkPadding+cyChunkLabel+cyChunkPadding) - rc.Y;
      chunk.bbs.Add(new TChunkRect2(rc));
    }

  } // foreach(TChunk2 chunk)
} // LayoutChunks


/// <summary>
/// Widens each word to fit its text, its link slots (upper or lower, whichever side has more) and
/// its extra lines, then repacks each row from cxOuterPadding. Rows are unchanged; only widths and
/// x positions move.
/// </summary>
protected void RecalcWordWidths()
{
  TWordInSentence2 eyeOfGodUpper=null, eyeOfGodLower=null;
  int rightMost = 0;
  for(int row=0; row<nRows; ++row)
  { int x = cxOuterPadding;
    bool first = true;
    foreach(TWordInSentence2 word in sent.words) {
      if(word.row != row) continue;
      int linkCount=word.leftLinks.Count + word.upLinks.Count + word.rightLinks.Count;
      int linkCountLower=word.leftLowerLinks.Count + word.downLinks.Count + word.rightLowerLinks.Count;
      int linkCountMax = Math.Max(linkCount, linkCountLower);
      
      // E.g. 5 link ends at 7 px need 35 px, so a 20 px word grows to 35.
      if(linkCountMax > 0) 
        word.cxWord = Math.Max(word.cxLabel, linkCountMax*cxMinBetweenLinks);
      if(word.hasRcLemma) word.cxWord = Math.Max(word.cxWord, word.cxLemma);
      if(word.hasRcAna) word.cxWord = Math.Max(word.cxWord, word.cxAna);
      if(word.hasRcUpos) word.cxWord = Math.Max(word.cxWord, word.cxUpos);
      
      if(first)
      { 
        word.xWord = x + cxChunkPadding + cxWordPadding; first = false;
      } else
        word.xWord = x + 2*(cxChunkPadding + cxWordPadding) + cxSpaceBetweenWords;
      // Neighbouring texts end up cxSpaceBetweenWords plus three times
      // (cxChunkPadding+cxWordPadding) apart, e.g. 10+3*6 = 28 px.
      x = word.xWord + word.cxWord + cxChunkPadding + cxWordPadding;
      rightMost = Math.Max(rightMost, word.xWord+word.cxWord);
      
      if(word.isEyeOfGodUpper) eyeOfGodUpper = word;
      if(word.isEyeOfGodLower) eyeOfGodLower = word;
    }
  }
  // Eyes are recentred over the widest row; a hidden eye has row -1, is never visited and stays
  // null here.
  if(eyeOfGodUpper != null) eyeOfGodUpper.xWord = Math.Max(0, (rightMost - eyeOfGodUpper.cxWord)/2);
  if(eyeOfGodLower != null) eyeOfGodLower.xWord = Math.Max(0, (rightMost - eyeOfGodLower.cxWord)/2);
} // RecalcWordWidths


/// <summary>
/// Number of chunk nesting levels touching the row: one more than the deepest laid-out chunk with a
/// word in it, or 0 when none.
/// </summary>
protected int GetMaxChunkDepthForRow(int rowNo)
{
  int k = 0;
  foreach(TChunk2 chunk in sent.chunks)
  { if(!chunk.isLaidOut) continue;
    foreach(string w1 in chunk.words)
    {
      TWordInSentence2 w1B = sent.GetWordById(w1, false);
      if(w1B.row != rowNo) continue;
      if(chunk.depth+1 > k) k = chunk.depth+1;
    }
  }
  return k;
}

protected void LayoutRowBaselines()
{
  // Walks rows top to bottom from cyOuterPadding, fixing each row's baseline and word boxes, then
  // converts every laid-out link's yBarRel into an absolute yBar.
  int yPos = cyOuterPadding;
  for(int row=0; row<this.nRows; ++row)
  {
    int cyMinAbove=0, cyMinBelow=0;
    int cyJustAbove=0, cyJustBelow=0;
    int chunkMaxDepth;
    foreach(TWordInSentence2 word in sent.words) {
      if(word.row != row) continue;
      cyJustAbove=Math.Max(cyJustAbove, word.cyMinAbove);
      cyMinAbove=Math.Max(cyMinAbove, sent.GetHighestLink(word));
      cyJustBelow = Math.Max(cyJustBelow, word.cyMinBelow);
      cyMinBelow=Math.Max(cyMinBelow, sent.GetLowestLink(word));
    }
    // Room above the baseline is the largest of 10 px, any word's cyMinAbove and what
    // GetHighestLink reports for the row's words.
    cyMinAbove=Math.Max(cyMinAbove, 10); // Jakieś minimum.
    cyMinAbove=Math.Max(cyMinAbove, cyJustAbove);
    int yBaseline = yPos + cyMinAbove;
    chunkMaxDepth = GetMaxChunkDepthForRow(row);
    
    int cyAnaMax2=0, cyLemmaMax2=0, cyUposMax2=0;
    foreach(TWordInSentence2 word in sent.words) {
      if(word.row != row) continue;
      word.yBaseline = yBaseline;
      // The surface box pads the text by cyWordPadding; lemma, analysis and UPOS boxes follow
      // below in that order, each cy+6 high and starting on the previous box's last pixel so
      // borders share a line.
      word.rcSurface = new Rectangle(word.xWord-cxWordPadding,
        word.yBaseline-word.cyWord-cyWordPadding,
        word.cxWord+2*cxWordPadding, word.cyWord+2*cyWordPadding);
      int y = word.rcSurface.Bottom-1;

      if(word.hasRcLemma)
      {
        word.rcLemma = new Rectangle(word.rcSurface.Left, y, word.rcSurface.Width, word.cyLemma+6);
        // Text baseline inside the box, e.g. box top 60 and cyLemma 14: 60+3+14+1 = 78; Draw
        // writes at 78-14 = 64, 4 px under the box top.
        word.yLemmaBaseline = y + 3 + word.cyLemma + 1;
        y = word.rcLemma.Bottom - 1;

        cyLemmaMax2 = Math.Max(cyLemmaMax2, word.cyLemma);
      }
      
      if(word.hasRcAna)
      {
        word.rcAna = new Rectangle(word.rcSurface.Left, y, word.rcSurface.Width, word.cyAna+6);
        word.yAnaBaseline = y + 3 + word.cyAna + 1;
        y = word.rcAna.Bottom - 1;

        cyAnaMax2 = Math.Max(cyAnaMax2, word.cyAna);
      }
       if(word.hasRcUpos)
       {
        word.rcUpos = new Rectangle(word.rcSurface.Left, y, word.rcSurface.Width, word.cyUpos+6);
        word.yUposBaseline = y + 3 + word.cyUpos + 1;
        y = word.rcUpos.Bottom - 1;

        cyUposMax2 = Math.Max(cyUposMax2, word.cyUpos);
       }
       
      word.rcWordTotal = word.rcSurface;
      // rcWordTotal runs from the surface top to the last extra box, so hits, link ends and chunk
      // frames include the extra lines.
      word.rcWordTotal.Height = y-word.rcWordTotal.Top+1;
    }
    // Next row starts below this row's text and its tallest extra lines, plus the largest of link
    // space below, word cyMinBelow and chunk label space. E.g. baseline 50, padding 3, only lemmas
    // of 14 px: 50+3+2+14 = 69 before that addition.
    yPos = yBaseline+cyWordPadding+2+cyAnaMax2+cyLemmaMax2+cyUposMax2;
    yPos+=Math.Max(Math.Max(cyMinBelow, cyJustBelow), chunkMaxDepth*(this.cyChunkLabel+2*cyChunkPadding+cyAboveChunkLabel));
  } // for(row)

  // isUnderLink bars lie yBarRel below the bar word's baseline, the others yBarRel above it.
  foreach(TLink2 link in sent.links)
  { if(!link.isLaidOut) continue;
    TWordInSentence2 word = sent.words[link.iWordForBar];
    if(link.isUnderLink) link.yBar = word.yBaseline + link.yBarRel;
    else link.yBar = -link.yBarRel + word.yBaseline;
  }
}


/// <summary>
/// Spreads each word's link ends cxMinBetweenLinks apart, centred on the word: upper ends along the
/// top of rcWordTotal in the order leftLinks, upLinks, rightLinks, lower ends along its bottom
/// likewise. E.g. xWord 100, cxWord 30, three upper links at 7 px: 108, 115, 122.
/// </summary>
protected void CalcLinkEndpoints()
{
  int wx;
  string spId;
  int linkCount, linkCountLow;
  foreach(TWordInSentence2 word in sent.words) {
    linkCount=word.leftLinks.Count + word.upLinks.Count + word.rightLinks.Count;
    spId = word.GetIdWithoutEyeOfGodSuffix();
    wx = word.xWord+(word.cxWord-(linkCount-1)*cxMinBetweenLinks)/2;
    foreach(int i in word.leftLinks) {
      sent.links[i].SetEndpoint(spId, wx, word.rcWordTotal.Y);
      wx += cxMinBetweenLinks;
    }
    foreach(int i in word.upLinks) {
      sent.links[i].SetEndpoint(spId, wx, word.rcWordTotal.Y);
      wx += cxMinBetweenLinks;
    }
    foreach(int i in word.rightLinks) {
      sent.links[i].SetEndpoint(spId, wx, word.rcWordTotal.Y);
      wx += cxMinBetweenLinks;
    }
    linkCountLow=word.leftLowerLinks.Count + word.downLinks.Count + word.rightLowerLinks.Count;
    wx = word.xWord+(word.cxWord-(linkCountLow-1)*cxMinBetweenLinks)/2;
    foreach(int i in word.leftLowerLinks) {
      sent.links[i].SetEndpoint(spId, 
        wx, word.rcWordTotal.Y+word.rcWordTotal.Height);
      wx += cxMinBetweenLinks;
    }
    foreach(int i in word.downLinks) {
      sent.links[i].SetEndpoint(spId, 
        wx, word.rcWordTotal.Y+word.rcWordTotal.Height);
      wx += cxMinBetweenLinks;
    }
    foreach(int i in word.rightLowerLinks) {
      sent.links[i].SetEndpoint(spId, 
        wx, word.rcWordTotal.Y+word.rcWordTotal.Height);
      wx += cxMinBetweenLinks;
    }
  } // foreach(TBuf)
} // CalcLinkEndpoints


/// <summary>
/// Extent of everything laid out (word boxes, chunk frames, link ends and bars, and link labels
/// placed as Draw places them) plus outer padding. Vertically the label's bottom counts;
/// horizontally link ends count, not label width.
/// </summary>
protected void CalcXYMaxUsed()
{
  xMaxUsed=0; yMaxUsed=0;
  foreach(TWordInSentence2 word in sent.words) {
    xMaxUsed = Math.Max(xMaxUsed, word.rcWordTotal.Right);
    yMaxUsed = Math.Max(yMaxUsed, word.rcWordTotal.Bottom);
  }
  foreach(TChunk2 chunk in sent.chunks) if(chunk.isLaidOut) {
    foreach(TChunkRect2 r in chunk.bbs)
    { 
      xMaxUsed = Math.Max(xMaxUsed, r.rc.Right);
      yMaxUsed = Math.Max(yMaxUsed, r.rc.Bottom);
    }
  }
  foreach(TLink2 link in sent.links) if(link.isLaidOut) {
    SizeF dSize = g.MeasureString(link.subType, this.font);
    PointF dPos = new System.Drawing.PointF();
    if(link.isUnderLink) dPos.Y = (float)(link.yBar + 1);
    else dPos.Y=link.yBar-1-dSize.Height;
    dPos.X=0.5f * (link.xFrom + link.xTo - dSize.Width);

    xMaxUsed = Math.Max(xMaxUsed, Math.Max(link.xFrom, link.xTo));
    yMaxUsed = Math.Max(yMaxUsed, Math.Max(
      Math.Max(link.yBar, (int)(dPos.Y + dSize.Height)),
      Math.Max(link.yFrom, link.yTo)));
  }
  xMaxUsed += cxOuterPadding;
  yMaxUsed += cyOuterPadding;
  return;
}


/// <summary>
/// Order matters because each pass reads what earlier ones wrote. Widths depend on link counts,
/// endpoints on widths, cross-row bars on endpoints, and baselines on bars, so widths, baselines,
/// endpoints and cross-row placement run in alternation to settle; the first CalcLinkEndpoints
/// supplies x positions the first cross-row pass compares. LayoutChunks needs final rcWordTotal,
/// and CalcXYMaxUsed needs everything.
/// </summary>
public void Layout(TSentence2 sent_)
{ 
  // A lower type equal to the upper type is cleared before anything is placed, so such links go
  // above.
  if(lowerLinkType==upperLinkType) lowerLinkType="";
  sent = sent_;
  sent.ClrPrivateFields();
  LayoutWords();
  PrepareToLayoutChunks();
  LayoutLinks();
  RecalcWordWidths();
  CalcLinkEndpoints();
  LayoutLinksBetweenRows();
  RecalcWordWidths();
  LayoutRowBaselines();
  CalcLinkEndpoints();
  LayoutLinksBetweenRows();
  RecalcWordWidths();
  LayoutRowBaselines();
  CalcLinkEndpoints();
  LayoutChunks();
  CalcXYMaxUsed();
}


/// <summary>
/// Sort key for in-row links: span in linked-word positions, then leftmost position, then link
/// index, so shorter links are placed first; e.g. a span-1 link sorts before a span-3 one whatever
/// their left positions.
/// </summary>
protected struct TLinkRec2 : IComparable {
  public int delta, left;
    // (Szerokość (i kierunek w prawo/w lewo) linka mnie interesuje.)
  public int iLink; // Indeks w sent.links.
  public TLinkRec2(TLink2 link, TSentence2 sent)
  {
    iLink = link.linkIdx;
    int i1 = sent.words[link.iWordFrom].idxInRow, i2 = sent.words[link.iWordTo].idxInRow;
    delta = Math.Abs(i1 - i2);
    left = Math.Min(i1, i2);
  }
  public int CompareTo(object obj) {
    TLinkRec2 x = (TLinkRec2)obj;
    int cmp = delta-x.delta;
    if(cmp != 0) return cmp;
    cmp = left-x.left;
    if(cmp != 0) return cmp;
    return iLink-x.iLink;
  }
}

/// <summary>
/// Sort key for cross-row links; xBottom and xTop are the x estimates from LayoutLinksBetweenRows.
/// </summary>
protected struct TCrossRowLinkRec : IComparable {
  public int bottomRow; // Wiersz, w którym jest końcowe (dolne) słowo tego linka.
  public int xBottom;   // Współrzędne końców o takich parametrach: xBottom to współrzędna końca znajdującego się w
     // dolnym wierszu (bottomRow). Drugi koniec nazywamy xTop.
  public int xTop; 
  public int iLink;     // Indeks w sent.links[].
  public TCrossRowLinkRec(int bottomRow_, int xBottom_, int xTop_, int iLink_)
  {
    bottomRow = bottomRow_; xBottom = xBottom_; xTop=xTop_; iLink = iLink_;
  }
  public int CompareTo_old(object obj) {
    TCrossRowLinkRec x = (TCrossRowLinkRec)obj;
    int cmp=bottomRow-x.bottomRow;
    if(cmp != 0) return cmp;
    int dir = Math.Sign(xBottom-xTop);
    cmp=dir-Math.Sign(x.xBottom-x.xTop);
    if(cmp != 0) return cmp;
    dir = -dir;
    cmp=Math.Abs(xBottom-xTop)-Math.Abs(x.xBottom-x.xTop);
      //  Jeżeli cmp>0 (czyli ten jest dłuższy), to chcemy go położyć niżej, czyli dalej od całego zdania.
    if(cmp != 0) return -cmp;
    cmp=xBottom-x.xBottom;
    if(cmp != 0) return cmp*dir;
    cmp=xTop-x.xTop;
    if(cmp != 0) return cmp*dir;
    return iLink-x.iLink;
  }
  /// <summary>
  /// Order: bottom row, then xBottom; at equal xBottom, links whose upper end is left of the lower
  /// end come first, ascending by xTop, then the rest, descending by xTop; then link index. E.g. at
  /// xBottom 200, xTop values 150, 100, 300, 250 sort as 100, 150, 300, 250.
  /// </summary>
  public int CompareTo(object obj) {
    TCrossRowLinkRec x = (TCrossRowLinkRec)obj;
    int cmp=bottomRow-x.bottomRow;
    if(cmp != 0) return cmp;
    cmp=xBottom-x.xBottom;
    if(cmp != 0) return cmp;
    bool right = xTop<xBottom;
    bool right2 = x.xTop<x.xBottom;
    if(right != right2) return (right?0:1)-(right2?0:1);
    cmp=(xTop-x.xTop)*(right? 1: -1);
    if(cmp != 0) return cmp;
    return iLink-x.iLink;
  }
}

  public enum ShowAna { No=0, Yes = 1 };
  public enum ShowLemmas { No=0, Yes = 1};
  public enum ShowUpos { No=0, Yes = 1 };
} // end: class TSentenceLayouter2
} // end: namespace SentenceMarkup
