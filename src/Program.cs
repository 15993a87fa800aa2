/*
 * Renders one sentence of an annotated document to an image file from the command line, or
 * otherwise starts the interactive window. If the first real argument starts with "--",
 * GenerateExternalImage reads "--name value" pairs, loads the settings, and reads the document as
 * CoNLL or XML according to its extension. It then picks one sentence by "#ID" or by 0-based index
 * and lays it out on a 10x10 scratch bitmap to measure its size. A second layout runs on a bitmap
 * sized by the requested scaling, and that one is drawn and saved. Known input errors return
 * distinct nonzero codes, and unexpected exceptions are appended to a log file next to the
 * executable.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using Microsoft.Win32;
using System.Drawing;

namespace SentenceMarkup
{
  internal static class Program
  {
    ///<summary> Generate an image file from an XML document.
    /// This method is invoked from the Main method, if there are command line
    /// arguments starting with "--". </summary>
    private static int GenerateExternalImage(string[] args)
    { // IMPORTANT: This function should return an integer,
      // that is different from 0 if something went wrong.
      try
      {
        // 1. Read the command-line arguments.
        Dictionary<string, string> paraValue = new Dictionary<string, string>();
        // The loop starts at 1 because args[0] from Environment.GetCommandLineArgs is the
        // executable path. Every token must be "--name value", and the name is stored without its
        // dashes. A later duplicate overwrites an earlier one. For example, "--inFile a.xml
        // --sentence #s3" yields inFile=a.xml and sentence=#s3.
        for(int i = 1; i < args.Length; i++)
        { if(args[i].StartsWith("--") && i+1 < args.Length)
          { paraValue[args[i].Substring(2)] = args[i+1];
            // Skip the value that was just consumed so the next pass sees the following option
            // name.
            i++;
          }
          else
          { Console.Error.WriteLine("Error in the command-line arguments: args[{0}] = \"{1}\".", i, args[i]);
            return 1;
          }
        }
        // These three, and wordFontName further down, are required: indexing a missing key throws
        // KeyNotFoundException, which the outer catch logs before returning 1.
        string settingsXml                = paraValue["settingsXml"];
        string inFile                     = paraValue["inFile"];
        string outFile                    = paraValue["outFile"];
        // Optional parameters:
        string sentence; if(!paraValue.TryGetValue("sentence",       out sentence))       sentence       = ""; // Index or ID of the sentence to be drawn.
        string upperLinkType; if(!paraValue.TryGetValue("upperLinkType",  out upperLinkType))  upperLinkType  = ""; // Type of the relations above the words
        string lowerLinkType; if(!paraValue.TryGetValue("lowerLinkType",  out lowerLinkType))  lowerLinkType  = ""; // Type of the relations below the words
        string upperLinkTypes; if(!paraValue.TryGetValue("upperLinkTypes", out upperLinkTypes)) upperLinkTypes = ""; // These comma-separated lists contain more than one type
        string lowerLinkTypes; if(!paraValue.TryGetValue("lowerLinkTypes", out lowerLinkTypes)) lowerLinkTypes = ""; // each.
        // Splitting an empty string gives a list holding one empty string, not an empty list, so
        // the layouter receives [""] when the option is absent.
        List<string> upperLinkTypesList = new List<string>(upperLinkTypes.Split(','));
        List<string> lowerLinkTypesList = new List<string>(lowerLinkTypes.Split(','));
        string displayedChunkTypes; if(!paraValue.TryGetValue("displayedChunkTypes", out displayedChunkTypes)) displayedChunkTypes = ""; // A comma-separated list of chunk types that will be drawn
        List<string> displayedChunkTypesList = new List<string>(displayedChunkTypes.Split(',')); // as underlines.
        // Only "true" (in any letter case) switches a flag on; "yes", "1" or any other text leaves
        // it off.
        TSentenceLayouter2.ShowLemmas   showLemmas = TSentenceLayouter2.ShowLemmas.No; if(!paraValue.TryGetValue("showLemmas",   out string strShowLemmas))  strShowLemmas = "false"; if(strShowLemmas.ToLowerInvariant() == "true")  showLemmas = TSentenceLayouter2.ShowLemmas.Yes;
        TSentenceLayouter2.ShowAna      showAna    = TSentenceLayouter2.ShowAna.No;    if(!paraValue.TryGetValue("showAna",      out string strShowAna))     strShowAna    = "false"; if(strShowAna.ToLowerInvariant()    == "true")  showAna    = TSentenceLayouter2.ShowAna.Yes;
        TSentenceLayouter2.ShowUpos     showUpos   = TSentenceLayouter2.ShowUpos.No;   if(!paraValue.TryGetValue("showUpos",     out string strShowUpos))    strShowUpos   = "false"; if(strShowUpos.ToLowerInvariant()   == "true")  showUpos   = TSentenceLayouter2.ShowUpos.Yes;
        if(!paraValue.TryGetValue("eyeAbove", out string strEyeAbove))       strEyeAbove   = "none"; strEyeAbove = strEyeAbove.ToLowerInvariant();
        // Any word other than big, small or line, including a misspelling, falls back to None.
        TEyeDisplay eyeAbove = strEyeAbove == "big"? TEyeDisplay.Big: strEyeAbove == "small"? TEyeDisplay.Small: strEyeAbove == "line"? TEyeDisplay.Line: TEyeDisplay.None;
        if(!paraValue.TryGetValue("eyeBelow", out string strEyeBelow))       strEyeBelow   = "none"; strEyeBelow = strEyeBelow.ToLowerInvariant();
        TEyeDisplay eyeBelow = strEyeBelow == "big"? TEyeDisplay.Big: strEyeBelow == "small"? TEyeDisplay.Small: strEyeBelow == "line"? TEyeDisplay.Line: TEyeDisplay.None;
        string wordFontName       = paraValue["wordFontName"];
        bool wordFontBold         = false;        if(!paraValue.TryGetValue("wordFontBold",   out string strWordFontBold))   strWordFontBold   = "false";   if(strWordFontBold.ToLowerInvariant()   == "true")  wordFontBold = true;
        bool wordFontItalic       = false;        if(!paraValue.TryGetValue("wordFontItalic", out string strWordFontItalic)) strWordFontItalic = "false";   if(strWordFontItalic.ToLowerInvariant() == "true")  wordFontItalic = true;
        int wordFontSize;         if(!paraValue.TryGetValue("wordFontSize",   out string strWordFontSize))   strWordFontSize   = "";
        // A missing size means 10 points, while text that is not an integer ends the run with code
        // 2.
        if(strWordFontSize == "") wordFontSize = 10; else if(!int.TryParse(strWordFontSize, out wordFontSize)) { Console.Error.WriteLine("The wordFontSize parameter must be an integer, not \"{0}\".", strWordFontSize); return 2; }
        int    outWidth = -1;
        int    outHeight = -1;
        // Only one sizing option is honoured, with scaleCoef first, then outWidth, then outHeight;
        // lower-priority options are not even read when a higher one is present. scaleCoef is
        // parsed with the invariant culture, so "1.5" works regardless of the machine's locale.
        double scaleCoef = -1; if(paraValue.TryGetValue("scaleCoef", out string strSCoef))
        { if(!double.TryParse(strSCoef, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out scaleCoef)) { Console.Error.WriteLine("The scaleCoef parameter must be a floating-point number, not \"{0}\".", strSCoef); return 3; } }
        else if(paraValue.TryGetValue("outWidth", out string strOutWidth))
        { if(!int.TryParse(strOutWidth, out outWidth)) { Console.Error.WriteLine("The outWidth parameter must be a floating-point number, not \"{0}\".", strOutWidth); return 4; } }
        else if(paraValue.TryGetValue("outHeight", out string strOutHeight))
        { if(!int.TryParse(strOutHeight, out outHeight)) { Console.Error.WriteLine("The outHeight parameter must be a floating-point number, not \"{0}\".", strOutHeight); return 5; } }
        // If no positive sizing value was given, for example none at all or "--scaleCoef -2", the
        // image is drawn at its natural size.
        if(scaleCoef <= 0 && outWidth <= 0 && outHeight <= 0) scaleCoef = 1;
        // These lines go only to debug listeners, not to the console.
        System.Diagnostics.Debug.WriteLine("GenerateExternalImage:");
        System.Diagnostics.Debug.WriteLine(string.Format(" - settingsXml = \"{0}\"", settingsXml));
        System.Diagnostics.Debug.WriteLine(string.Format(" - inFile = \"{0}\"", inFile));
        System.Diagnostics.Debug.WriteLine(string.Format(" - outFile = \"{0}\"", outFile));
        System.Diagnostics.Debug.WriteLine(string.Format(" - sentence = \"{0}\"", sentence));
        System.Diagnostics.Debug.WriteLine(string.Format(" - upperLinkType = \"{0}\"", upperLinkType));
        System.Diagnostics.Debug.WriteLine(string.Format(" - lowerLinkType = \"{0}\"", lowerLinkType));
        System.Diagnostics.Debug.WriteLine(string.Format(" - upperLinkTypes = \"{0}\"", upperLinkTypes));
        System.Diagnostics.Debug.WriteLine(string.Format(" - lowerLinkTypes = \"{0}\"", lowerLinkTypes));
        System.Diagnostics.Debug.WriteLine(string.Format(" - displayedChunkTypes = \"{0}\"", displayedChunkTypes));
        System.Diagnostics.Debug.WriteLine(string.Format(" - showLemmas = \"{0}\"", showLemmas == TSentenceLayouter2.ShowLemmas.Yes? "true": "false"));
        System.Diagnostics.Debug.WriteLine(string.Format(" - showAna = \"{0}\"", showAna == TSentenceLayouter2.ShowAna.Yes? "true": "false"));
        System.Diagnostics.Debug.WriteLine(string.Format(" - showUpos = \"{0}\"", showUpos == TSentenceLayouter2.ShowUpos.Yes? "true": "false"));
        System.Diagnostics.Debug.WriteLine(string.Format(" - eyeAbove = \"{0}\"", eyeAbove == TEyeDisplay.Big? "big": eyeAbove == TEyeDisplay.Small? "small": eyeAbove == TEyeDisplay.Line? "line": "none"));
        System.Diagnostics.Debug.WriteLine(string.Format(" - eyeBelow = \"{0}\"", eyeBelow == TEyeDisplay.Big? "big": eyeBelow == TEyeDisplay.Small? "small": eyeBelow == TEyeDisplay.Line? "line": "none"));
        if(scaleCoef > 0)  System.Diagnostics.Debug.WriteLine(string.Format(" - scaleCoef = {0}",  scaleCoef));
        if(outWidth > 0)  System.Diagnostics.Debug.WriteLine(string.Format(" - outWidth = {0}",  outWidth));
        if(outHeight > 0) System.Diagnostics.Debug.WriteLine(string.Format(" - outHeight = {0}", outHeight));
        
        // 2. Open the document.
        TSaveSettings2.LoadSettings(settingsXml);
        TDocument2 document = new TDocument2();
        // The extension test is case-insensitive and prefix-based, so ".conllu" also goes to the
        // CoNLL reader. Any other extension is read as XML, and a read failure returns 1.
        try
        { if(Path.GetExtension(inFile).ToLower().StartsWith(".conll")) document.InitFromConll(inFile); else document.InitFromXml(inFile); } catch(Exception e) { Console.Error.WriteLine(string.Format("Error while reading \"{0}\".\n\n{1}", inFile, e.ToString())); return 1; }
        
        // 3. Get the sentence to be drawn.
        TSentence2 sent2;
        // A leading "#" selects by ID: "#s3" looks up "s3" in sentsById and returns 6 if it is
        // absent.
        if(sentence.StartsWith("#"))
        { string id = sentence.Substring(1);
          if(!document.sentsById.ContainsKey(id)) { Console.Error.WriteLine(string.Format("The document \"{0}\" does not contain a sentence with the ID \"{1}\".", inFile, id)); return 6; }
          sent2 = document.sentsById[id];
        }
        else
        { int sentIndex = 0;
          // An empty value keeps index 0, the first sentence. Non-numeric text returns 7, and an
          // out-of-range index returns 8, which also covers an empty document.
          if(sentence != "") if(!int.TryParse(sentence, out sentIndex)) { Console.Error.WriteLine(string.Format("\"{0}\" should be a sentence ID or a 0-based index.", sentence)); return 7; }
          if(sentIndex < 0 || sentIndex >= document.sents.Count) { Console.Error.WriteLine(string.Format("Invalid sentence index: \"{0}\".  The document \"{1}\" contains {2} sentences.", sentence, inFile, document.sents.Count)); return 8; }
          sent2 = document.sents[sentIndex];
        }
        
        // 4. Create the external image.
        #pragma warning disable CA1416
          Font font = new Font(wordFontName, wordFontSize, (wordFontBold? FontStyle.Bold: 0) | (wordFontItalic? FontStyle.Italic: 0), GraphicsUnit.Point);
          System.ComponentModel.IContainer components = new System.ComponentModel.Container();
          // The eye image is loaded from MainForm's resources under the ilEyeOfGod.ImageStream
          // key, so this path gets the image without creating the form.
          System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
          ImageList ilEyeOfGod = new ImageList(components);
          ilEyeOfGod.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("ilEyeOfGod.ImageStream");
          ilEyeOfGod.TransparentColor = System.Drawing.Color.Transparent;
          ilEyeOfGod.Images.SetKeyName(0, "eye-horus.jpg");
          Bitmap eyeOfHorus = (System.Drawing.Bitmap)ilEyeOfGod.Images[0];
        #pragma warning restore CA1416
        // First pass: the scratch bitmap exists only to give the layouter a Graphics for
        // measuring. The real extent comes back in xMaxUsed and yMaxUsed.
        int imgWidth = 10, imgHeight = 10;
        
        Bitmap image = new Bitmap(imgWidth, imgHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
        #pragma warning disable CA1416
          Graphics g = Graphics.FromImage(image);
          g.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.White), 0, 0, imgWidth, imgHeight);
          g.Transform = new System.Drawing.Drawing2D.Matrix();
        #pragma warning restore CA1416
        TSentenceLayouter2 layouter = new TSentenceLayouter2(imgWidth, imgHeight, font, g, eyeOfHorus, upperLinkType, lowerLinkType, displayedChunkTypesList, showLemmas, showAna, showUpos, eyeAbove, eyeBelow, upperLinkTypesList, lowerLinkTypesList);
        layouter.Layout(sent2);
        // The measured size replaces the 10x10 placeholder. The scratch Graphics and bitmap are
        // then released because a new bitmap of the final size is built below.
        imgWidth = layouter.xMaxUsed; imgHeight = layouter.yMaxUsed;
        g.Dispose();
        image.Dispose();
        // The resolution starts at 72 dpi and is scaled together with the pixel size, so the
        // physical size stays the same. For example, a measured 400x150 with scaleCoef 2 becomes
        // 800x300 at 144 dpi, still about 5.6 inches wide.
        int dpi = 72;
        if(scaleCoef > 0)
        { outWidth = (int)Math.Round(imgWidth * scaleCoef);
          outHeight = (int)Math.Round(imgHeight * scaleCoef);
          dpi = (int)Math.Round(dpi * scaleCoef);
        }
        else if(outWidth > 0)
        { scaleCoef = (double)outWidth / Math.Max(1, imgWidth);
          outHeight = (int)Math.Round(imgHeight * scaleCoef);
          dpi = (int)Math.Round(dpi * scaleCoef);
        }
        else if(outHeight > 0)
        { scaleCoef = (double)outHeight / Math.Max(1, imgHeight);
          outWidth = (int)Math.Round(imgWidth * scaleCoef);
          dpi = (int)Math.Round(dpi * scaleCoef);
        }
        else { scaleCoef = 1; outWidth = imgWidth; outHeight = imgHeight; }
        Console.Out.WriteLine("Default image size: {0} * {1}.", imgWidth, imgHeight);
        Console.Out.WriteLine("Image size to be generated: {0} * {1}, {2} dpi (scaling coefficient: {3}).", outWidth, outHeight, dpi, scaleCoef);
        image = new Bitmap(outWidth, outHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
        #pragma warning disable CA1416
          // Second pass, on the final bitmap: a white background is filled first because a new
          // 24-bit bitmap does not start white.
          g = Graphics.FromImage(image);
          g.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.White), 0, 0, outWidth, outHeight);
          g.Transform = new System.Drawing.Drawing2D.Matrix();
            // The scale transform magnifies everything drawn afterwards by scaleCoef, so it has to
            // be set before Draw.
            g.ScaleTransform((float)scaleCoef, (float)scaleCoef);
          g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
          g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        #pragma warning restore CA1416
        // Layout must run again on the new Graphics before Draw, which paints the positions that
        // this Layout call computes.
        layouter = new TSentenceLayouter2(outWidth, outHeight, font, g, eyeOfHorus, upperLinkType, lowerLinkType, displayedChunkTypesList, showLemmas, showAna, showUpos, eyeAbove, eyeBelow, upperLinkTypesList, lowerLinkTypesList);
        layouter.Layout(sent2);
        layouter.Draw(g, new TSentDrawExtra());
        // SetResolution only records the dpi in the file's metadata; the pixel dimensions stay
        // outWidth by outHeight.
        image.SetResolution(dpi, dpi);
        image.Save(outFile);
        g.Dispose();
        image.Dispose();
      }
      catch(Exception e)
      { System.Diagnostics.Debug.WriteLine(string.Format("Exception in SentenceMarkup.GenerateExternalImage:"));
        System.Diagnostics.Debug.WriteLine(e.ToString());
        try
        { string logName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
          // The log name comes from the executable path: "App.exe" becomes "App-ErrorLog.txt" in
          // the same folder, and a name without ".exe" gets ".ErrorLog.txt" appended.
          if(logName.ToLower().EndsWith(".exe")) logName = logName.Substring(0, logName.Length - 4) + "-ErrorLog.txt"; else logName = logName + ".ErrorLog.txt";
          // Appending keeps the entries of earlier runs, and the dashed line separates each entry
          // from the previous one.
          TextWriter w = new StreamWriter(logName, /*append*/ true);
          w.WriteLine("-------------------------------------------------------");
          w.WriteLine(string.Format("Exception in SentenceMarkup.GenerateExternalImage:"));
          w.WriteLine(e.ToString());
          w.WriteLine("\nThe command-line arguments were:");
          for(int i = 0; i < args.Length; i++) w.WriteLine("  args[{0}] = \"{1}\"", i, args[i]);
          w.WriteLine("  args.Length = {0}", args.Length);
          w.Close();
        }
        catch(Exception e2){ System.Diagnostics.Debug.WriteLine(e2.ToString()); }
        return 1;
      }
      return 0;
    } // GenerateExternalImage

    ///<summary>Start the application.</summary>
    [STAThread]
    static int Main()
    {
      // Main takes no parameters and reads the arguments here instead. Index 0 is the executable,
      // so the mode switch tests args[1].
      string[] args = Environment.GetCommandLineArgs();
      if(args.Length > 1 && args[1].StartsWith("--"))
      { return GenerateExternalImage(args);
      }
      else
      { Globalno.MigrateOldRegistrySettings(); 
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.Run(new MainForm());
        return 0;
      }
    } // Main
  } // static class Program
} // namespace SentenceMarkup
