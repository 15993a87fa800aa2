using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace SentenceMarkup
{
    /// <summary>
    /// How the source element ("eye") is drawn above or below the sentence.
    /// </summary>
    public enum TEyeDisplay { None, Big, Small, Line }

    /// <summary>
    /// Program-wide state shared by the main window and the sentence editors, and the display
    /// options that are fixed in this version of the program.
    /// </summary>
    static class Globalno
    {
        public static Dictionary<string, EditForm> editForms = new Dictionary<string, EditForm>(); // sentence id --> its open editor
        public static PageSettings pageSettings = new PageSettings();
        public static PrinterSettings printerSettings = new PrinterSettings();

        public static readonly bool showEyeOfGod = true;   // the source element words are part of every sentence
        public static readonly bool showUnderLinks = true; // the layouter puts the whole sentence in one row
        public static readonly bool singleRow = true;      // the mouse wheel scrolls along the row
        public static readonly bool showLinks = true;
        public static readonly bool showBoldWords = true;
        public static readonly bool showChunkTypes = true; // chunk labels show the subtype, not the chunk id

        const string EyeDisplayCodes = "nbsl"; // one character per TEyeDisplay value, in its order

        public static string EyeDisplayToStr(TEyeDisplay eyeDisplay)
        {
            return EyeDisplayCodes[(int)eyeDisplay].ToString();
        }

        public static TEyeDisplay StrToEyeDisplay(string s)
        {
            int i = (s == null || s.Length != 1) ? -1 : EyeDisplayCodes.IndexOf(s[0]);
            return i < 0 ? TEyeDisplay.None : (TEyeDisplay)i;
        }

        /// <summary>
        /// The settings live in an XML file (TSaveSettings2), and nothing of the program's is kept
        /// in the registry, so there is nothing to carry over.
        /// </summary>
        public static void MigrateOldRegistrySettings()
        {
        }
    }

    /// <summary>
    /// The two window calls the sentence editor uses, done with Windows Forms so that they work
    /// wherever Windows Forms runs.
    /// </summary>
    static class Win32
    {
        public static bool GetCursorPos(ref Point pt)
        {
            pt = Cursor.Position;
            return true;
        }

        public static bool ScreenToClient(IntPtr hWnd, ref Point pt)
        {
            Control control = Control.FromHandle(hWnd);
            if (control == null)
                return false;
            pt = control.PointToClient(pt);
            return true;
        }
    }
}
