/*
 * Static helpers used across the program: XML escaping and unescaping, padded rectangles from two
 * corners, one of four word forms chosen by a count, file-name extension handling, whitespace
 * splitting and OK-only message boxes. The methods keep no state. XmlToStr decodes every reference
 * that StrToXml writes, so text round-trips through the pair. Each message-box overload without a
 * caption forwards to its captioned twin with Application.ProductName.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SentenceMarkup
{
	class Utils
	{

		/// <summary>
		/// Escapes the five XML special characters by name, and every character below space or
		/// above '~' as a decimal reference, so the result is printable ASCII. For example, "é&lt;"
		/// becomes "&amp;#233;&amp;lt;". Null input throws.
		/// </summary>
		public static string StrToXml(string s)
// Convert a string to its XML representation
		{
			string r = "";
			int i, n = s.Length;
			for (i = 0; i < n; i++) {
				char zn = s[i];
				if (zn == '<') r += "&lt;";
				else if (zn == '>') r += "&gt;";
				else if (zn == '"') r += "&quot;";
				else if (zn == '\'') r += "&apos;";
				else if (zn == '&') r += "&amp;";
				else if ((zn < (char) 32) || (zn > '~')) r += String.Format("&#{0};", (System.UInt16) zn);
				else r += zn;
			}
			return r;
		}

		public static string XmlToStr(string s)
// Convert an XML string to a .NET string
		{
			// Text without '&' is returned as is. Otherwise plain runs are copied through and each
			// '&' starts a reference, so "a&lt;b&#x41;" gives "a<bA".
			if (s.IndexOf('&') < 0) return s;
			int i = 0, n = s.Length;
			string res = "";
			while (i < n) {
				int i0 = i;
				while ((i < n) && (s[i] != '&')) i++;
				if (i0 < i) res += s.Substring(i0, i - i0);
				if (!(i < n)) break;
				// A numeric reference, either "&#65;" or "&#x41;", both giving 'A'. Digits end at
				// ';', which is consumed, or at any other character, which is left to be read as
				// ordinary text.
				if ((i+1 < n) && (s[i+1] == '#')) {
					int code;
					if ((i+2 < n) && ((s[i+2] == 'x') || (s[i+2] == 'X'))) {
						code = 0;
						i += 3;
						while (i < n) {
							char ch = s[i];
							if (('A' <= ch) && (ch <= 'F')) code = 16 * code + (ch - 'A') + 10;
							else if (('a' <= ch) && (ch <= 'f')) code = 16 * code + (ch - 'a') + 10;
							else if (('0' <= ch) && (ch <= '9')) code = 16 * code + (ch - '0');
							else {
								if (ch == ';') {
									i++;
									break;
								} else break;
							}
						}
						res += (char) code;
					} else {
						code = 0;
						i += 2;
						while (i < n) {
							char ch = s[i];
							if (('0' <= ch) && (ch <= '9')) code = 10 * code + (ch - '0');
							else {
								if (ch == ';') {
									i++;
									break;
								} else break;
							}
						}
						res += (char) code;
					}
				} else {
					// A named reference spans up to and including the next ';', or to the end if
					// there is none. Only the five names StrToXml writes are decoded; anything
					// else, such as "&nbsp;" or a bare "&", is copied unchanged.
					i0 = i;
					while ((i < n) && (s[i] != ';')) i++;
					if (i < n) i++;
					System.String nam = s.Substring(i0, i - i0);
					if (nam == "&lt;") res += '<';
					else if (nam == "&gt;") res += '>';
					else if (nam == "&quot;") res += '"';
					else if (nam == "&apos;") res += '\'';
					else if (nam == "&amp;") res += '&';
					else res += nam;
				}
			}
			return res;
		}

		public static Rectangle RectFrom2Pts(int x1, int y1, int x2, int y2, int padding)
		{
			// The two corners may come in either order, and the box grows by padding on every
			// side: (10,5) and (4,8) with padding 2 give X=2, Y=3, Width=10, Height=7.
			Rectangle r = new Rectangle(Math.Min(x1, x2) - padding, Math.Min(y1, y2) - padding,
				Math.Abs(x1 - x2) + 2 * padding, Math.Abs(y1 - y2) + 2 * padding);
			return r;
		}

		public static RectangleF RectFrom2Pts(float x1, float y1, float x2, float y2, float padding)
		{
			RectangleF r = new RectangleF(Math.Min(x1, x2) - padding, Math.Min(y1, y2) - padding,
				Math.Abs(x1 - x2) + 2 * padding, Math.Abs(y1 - y2) + 2 * padding);
			return r;
		}
		public static Rectangle InflateRect(Rectangle r, int by)
		{
			return new Rectangle(r.X - by, r.Y - by,
				r.Width + 2 * by, r.Height + 2 * by);
		}

		public static string EdDvMn2(int n, string ednina, string dvojina, string imenovalnikMnozine, string rodilnikMnozine)
		// Vrne pravilno slovensko besedo glede na stevilo. Primer za "etiketa(e):":
		// EdDvMn2(x, "etiketa", "etiketi", "etikete", "etiket")
		{
			// Only the last two digits decide the form. Counts 1 and 101 give the second argument,
			// 2 and 102 the third, 3 and 4 the fourth, and 0, 5 to 99 and every negative count the
			// fifth.
			n = n % 100;
			if (n == 1) return ednina;
			else if (n == 2) return dvojina;
			else if ((n == 3) || (n == 4)) return imenovalnikMnozine;
			else return rodilnikMnozine;
		}

		public static void Toggle(ref bool x)
		{
			x = !x;
		}
		
		// Prilepi niz "with" pred koncnico imena v nizu fn.
		// Npr. "c:\imena\besedilo.xml"  +  ".out"  -->  "c:\imena\besedilo.out.xml".
		public static string AugmentFileName(string fn, string with)
		{
			int i = fn.LastIndexOf('.');
			int j = fn.LastIndexOf('\\');
			int k = fn.LastIndexOf(':');
			// A dot before the last backslash or colon belongs to a directory or drive part, so
			// the text is appended instead: "c:\a.b\name" with ".out" gives "c:\a.b\name.out".
			if (i < 0) return fn + with;
			else if ((j > i) || (k > i)) return fn + with;
			else return fn.Substring(0, i) + with + fn.Substring(i);
		}

		// Zamenja koncnico imena v nizu fn.
		// Npr. "c:\imena\besedilo.xml" --> "c:\imena\besedilo.out"  (*.out predpostavljen)
		public static string ReplaceExtension(string fn, string newExt)
		{
			int i = fn.LastIndexOf('.');
			int j = fn.LastIndexOf('\\');
			int k = fn.LastIndexOf(':');
			// Everything from the last usable dot onward is replaced, dot included, so newExt
			// carries its own dot: "c:\d\a.b.xml" with ".out" gives "c:\d\a.b.out".
			if (i < 0) return fn + newExt;
			else if ((j > i) || (k > i)) return fn + newExt;
			else return fn.Substring(0, i) + newExt;
		}

		// razdeli niz na besede, locene s presledkom
		public static List<string> SplitOnWs(string s)
		{
			List<string> res = new List<string>();
			if (s == null) return res;
			int i, n, i0;
			n = s.Length;
			i = 0;
			// Any run of whitespace separates tokens, and leading or trailing whitespace yields
			// nothing, so " a\t bc " gives ["a", "bc"]. A null or all-whitespace string gives an
			// empty list.
			while (i < n) {
				if (Char.IsWhiteSpace(s[i])) i++;
				else {
					i0 = i + 1;
					while ((i0 < n) && !Char.IsWhiteSpace(s[i0])) i0++;
					res.Add(s.Substring(i, i0 - i));
					i = i0;
				}
			}
			return res;
		}

		public static void ExclaimBox(IWin32Window owner, string text, string caption)
		{
			MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		public static void ExclaimBox(IWin32Window owner, string text)
		{
			Utils.ExclaimBox(owner, text, Application.ProductName);
		}
		public static void InformBox(IWin32Window owner, string text, string caption)
		{
			MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
		public static void InformBox(IWin32Window owner, string text)
		{
			Utils.InformBox(owner, text, Application.ProductName);
		}
	}
}
