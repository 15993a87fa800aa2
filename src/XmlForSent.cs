/*
 * Holds the annotation scheme and display settings: link types and chunk types, each with named
 * subtypes that carry a shortcut key and a colour, plus an MSD list file and the word font.
 * LoadSettings reads the first settings file that exists and builds an instance through the
 * XmlDocument constructor, which builds each type and subtype from its element. It stores that
 * instance in the static settings field, and SaveSettings writes it back through the ToXml
 * methods. TLinkTag and TChunkTag look types up through that field without a null check, so
 * LoadSettings must run first; TLinkSubType2.Find instead returns null when nothing is loaded. The
 * Xml class supplies element and attribute names and an ancestor test.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace SentenceMarkup
{
	/// <summary>
	/// Stored in a chunkType element's overlap attribute as "none", "nested" or "any"; a missing or
	/// unrecognised value reads back as None.
	/// </summary>
	public enum TChunkOverlap { None, Nested, Any }
	/// <summary>
	/// Has a single member, which TLinkSubType2.GetWeight returns for every type and subtype.
	/// </summary>
	public enum TLinkTypeWeight { Normal }

	public class Xml
	{
		public const string Tag_Choice = "choice";
		public const string Tag_Orig = "orig";
		public const string Tag_Reg = "reg";
		public const string Tag_C = "c";
		public const string Tag_Pc = "pc";
		public const string Tag_W = "w";
		public const string Tag_Sentence = "s";
		public const string Tag_Seg = "seg";
		public const string Tag_LinkGrp = "linkGrp";
		public const string Tag_Link = "link";
		public const string Tag_Body = "body";
		public const string Tag_Div = "div";
		public const string Tag_P = "p";

		public const string Attr_Id = "xml:id";
		public const string Attr_W_Ana = "ana";
		public const string Attr_W_Lemma = "lemma";
		public const string Attr_W_Msd = "msd";
		public const string Attr_Seg_Type = "type";
		public const string Attr_Seg_SubType = "subtype";
		public const string Attr_LinkGrp_Type = "type";
		public const string Attr_LinkGrp_Corresp = "corresp";
		public const string Attr_LinkGrp_TargFunc = "targFunc";
		public const string Attr_LinkGrp_TargFunc_Head = "head";
		public const string Attr_LinkGrp_TargFunc_Argument = "argument";
		public const string Attr_Link_Ana = "ana";
		public const string Attr_Link_Target = "target";
		public const string Attr_W_Join = "join";
		public const string Attr_W_Join_Right = "right";

		public static bool IsDescendantOf(XmlNode desc, XmlNode candAncestor)
		{
			return IsDescendantOf(desc, candAncestor, null);
		}

		/// <summary>
		/// Walks ParentNode upward from desc, testing each node before moving on, so a node counts
		/// as its own descendant and maxAncestor itself may still match. The walk stops after
		/// maxAncestor, or at the top of the tree when maxAncestor is null or not on the path.
		/// </summary>
		public static bool IsDescendantOf(XmlNode desc, XmlNode candAncestor, XmlNode maxAncestor)
		{
			while (desc != null)
			{
				if (desc == candAncestor) return true;
				if (desc == maxAncestor) break;
				desc = desc.ParentNode;
			}
			return false;
		}
	}

	public class TSaveSettings2
	{
		public const string ConllLinkType = "UD-SYN";

		public static TSaveSettings2 settings;

		public List<TLinkType2> lts;
		public List<TChunkType2> cts;

		public bool forceMsdFromList;
		public string fnMsdList;
		/// <summary>
		/// One entry per nonblank trimmed line of the MSD list file, sorted after reading. msdHash
		/// maps each line to its position among nonblank lines in file order, and a repeated line
		/// keeps the later position.
		/// </summary>
		public List<string> msdList;
		public Dictionary<string, int> msdHash;

		public string wordFontName;
		public float wordFontSizePt;
		public bool wordFontItalic;
		public bool wordFontBold;

		/// <summary>
		/// Compares the type lists element by element in order, so the same types in another order
		/// count as unequal, along with the MSD file name and the force flag. The font fields and
		/// the loaded MSD entries take no part.
		/// </summary>
		public bool Equals(TSaveSettings2 o) {
			if (o == null) return false;
			if (this.lts.Count != o.lts.Count) return false;
			if (this.cts.Count != o.cts.Count) return false;
			if ((this.forceMsdFromList != o.forceMsdFromList) || (this.fnMsdList != o.fnMsdList)) return false;
			int i;
			for (i = 0; i < this.lts.Count; i++) if (!this.lts[i].Equals(o.lts[i])) return false;
			for (i = 0; i < this.cts.Count; i++) if (!this.cts[i].Equals(o.cts[i])) return false;
			return true;
		}

		/// <summary>
		/// Copies every type and subtype through their own Clone and copies the MSD list and map
		/// entry by entry, so edits to the clone leave this instance untouched. The MSD file is not
		/// reread.
		/// </summary>
		public TSaveSettings2 Clone() {
			TSaveSettings2 res = new TSaveSettings2();
			foreach (TLinkType2 lt in this.lts) res.lts.Add(lt.Clone());
			foreach (TChunkType2 ct in this.cts) res.cts.Add(ct.Clone());
			res.fnMsdList = this.fnMsdList;
			res.msdList = new List<string>();
			foreach (string msd in this.msdList) res.msdList.Add(msd);
			res.msdHash = new Dictionary<string, int>();
			foreach (string msd in this.msdHash.Keys) res.msdHash[msd] = this.msdHash[msd];
			res.forceMsdFromList = this.forceMsdFromList;
			res.wordFontSizePt = this.wordFontSizePt;
			res.wordFontBold = this.wordFontBold;
			res.wordFontItalic = this.wordFontItalic;
			res.wordFontName = this.wordFontName;
			return res;
		}

		public TSaveSettings2()
		{
			lts = new List<TLinkType2>();
			cts = new List<TChunkType2>();
			this.fnMsdList = "";
			this.msdList = new List<string>();
			this.msdHash = new Dictionary<string, int>();
		}

		public TSaveSettings2(XmlDocument doc)
		{
			lts = new List<TLinkType2>();
			cts = new List<TChunkType2>();
			// GetElementsByTagName searches the whole document, so every linkType and chunkType
			// element is taken in document order wherever it sits, not only inside the wrappers
			// ToXml writes.
			foreach (XmlElement e in doc.GetElementsByTagName("linkType")) lts.Add(new TLinkType2(e));
			foreach (XmlElement e in doc.GetElementsByTagName("chunkType")) cts.Add(new TChunkType2(e));
			// No settings file yet (an empty document): the attributes read below are all absent.
			if (doc.DocumentElement == null) doc.AppendChild(doc.CreateElement("settings"));
			// The root element's name is not checked, so a QCatSettings root and the placeholder
			// root created above are read the same way.
			this.fnMsdList = doc.DocumentElement.GetAttribute("fnMsdList");
			this.forceMsdFromList = doc.DocumentElement.GetAttribute("forceMsdFromList") == "true";
			// Must come after fnMsdList is assigned, since InitMsdList reads the list from that
			// file.
			InitMsdList();
			this.wordFontName = doc.DocumentElement.GetAttribute("wordFontName");
			if ((this.wordFontName == null) || (this.wordFontName == "")) this.wordFontName = "Tahoma";
			this.wordFontBold = ("true" == doc.DocumentElement.GetAttribute("wordFontBold"));
			this.wordFontItalic = ("true" == doc.DocumentElement.GetAttribute("wordFontItalic"));
			// A missing or unparsable size falls back to 8 points. Parsing with the invariant
			// culture matches how ToXml writes the value, so "8.5" reads back the same under any
			// regional settings.
			if (!float.TryParse(doc.DocumentElement.GetAttribute("wordFontSize"), System.Globalization.NumberStyles.Any,
				System.Globalization.CultureInfo.InvariantCulture, out this.wordFontSizePt)) this.wordFontSizePt = 8;
		}

		/// <summary>
		/// Empties both collections, then reads the file named by fnMsdList if it exists; with no
		/// name or no file, both stay empty. Any failure while reading is written to debug output
		/// and swallowed, which leaves the lines added before it. The reader is closed in every
		/// case.
		/// </summary>
		public void InitMsdList()
		{
			if (this.msdList == null) this.msdList = new List<string>();
			else this.msdList.Clear();
			if (this.msdHash == null) this.msdHash = new Dictionary<string, int>();
			else this.msdHash.Clear();

			try
			{
				if ((this.fnMsdList != null) && (this.fnMsdList != "") && File.Exists(this.fnMsdList))
				{
					TextReader tr = null;
					try
					{
						tr = new StreamReader(this.fnMsdList, Encoding.UTF8);
						while (true)
						{
							string s = tr.ReadLine();
							if (s == null) break;
							s = s.Trim();
							if (s == "") continue;
							this.msdList.Add(s);
							this.msdHash[s] = msdList.Count - 1;


						}
						this.msdList.Sort();
					}
					finally
					{
						try { if (tr != null) tr.Close(); }
						catch (Exception) { }
					}
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// Linear search that returns the first type whose typeName matches exactly. A null or
		/// empty name returns null rather than matching a type with an empty name.
		/// </summary>
		public TLinkType2 GetLinkType(string type) {
			if ((this.lts == null) || (type == null) || (type=="")) return null;
			foreach (TLinkType2 lt in this.lts) if (lt.typeName == type) return lt;
			return null;
		}

		public TLinkSubType2 GetLinkSubType(string type, string subType) {
			TLinkType2 lt = GetLinkType(type);
			if (lt == null) return null;
			else return lt.GetSubType(subType);
		}

		public TChunkType2 GetChunkType(string type) {
			if ((this.cts == null) || (type == null) || (type == "")) return null;
			foreach (TChunkType2 ct in this.cts) if (ct.typeName == type) return ct;
			return null;
		}

		public TChunkSubType2 GetChunkSubType(string type, string subType) {
			TChunkType2 ct = GetChunkType(type);
			if (ct == null) return null;
			else return ct.GetSubType(subType);
		}

		/// <summary>
		/// Same as GetLinkType but matches on anaPrefix, the short form that TLinkTag.ToString
		/// prints in place of the type name.
		/// </summary>
		public TLinkType2 GetLinkTypeByPrefix(string typePrefix) {
			if ((this.lts == null) || (typePrefix == null) || (typePrefix=="")) return null;
			foreach (TLinkType2 lt in this.lts) if (lt.anaPrefix == typePrefix) return lt;
			return null;
		}

		public TLinkSubType2 GetLinkSubTypeByPrefix(string typePrefix, string subType) {
			TLinkType2 lt = GetLinkTypeByPrefix(typePrefix);
			if (lt == null) return null;
			else return lt.GetSubType(subType);
		}

		public TChunkType2 GetChunkTypeByPrefix(string typePrefix) {
			if ((this.cts == null) || (typePrefix == null) || (typePrefix == "")) return null;
			foreach (TChunkType2 ct in this.cts) if (ct.anaPrefix == typePrefix) return ct;
			return null;
		}

		public TChunkSubType2 GetChunkSubTypeByPrefix(string typePrefix, string subType) {
			TChunkType2 ct = GetChunkTypeByPrefix(typePrefix);
			if (ct == null) return null;
			else return ct.GetSubType(subType);
		}

		private static string GetBaseName()
		{
			return "Q-CAT-Settings.xml";
		}
		private static string GetBaseNameOld()
		{
			return "SentenceMarkupSettings2.xml";
		}
		/// <summary>
		/// Always the current base name in the user's roaming application-data folder; SaveSettings
		/// writes only to this path.
		/// </summary>
		public static string GetFileName()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
				TSaveSettings2.GetBaseName());
		}
		/// <summary>
		/// common selects the machine-wide application-data folder instead of the user's, and
		/// oldBase selects the earlier base name. LoadSettings tries these paths as fallbacks.
		/// </summary>
		public static string GetFileNameEx(bool common, bool oldBase)
		{
			return Path.Combine(Environment.GetFolderPath(common ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.ApplicationData),
				oldBase ? TSaveSettings2.GetBaseNameOld() : TSaveSettings2.GetBaseName());
		}

		public static void SaveSettings()
		{
			// Serialises the shared instance, since the method is static. Exceptions from saving
			// reach the caller.
			XmlDocument doc = TSaveSettings2.settings.ToXml();
			string fn = GetFileName();
			doc.Save(fn);
		}

		/// <summary>
		/// Scalar settings become attributes of the root element, followed by a chunkTypes wrapper
		/// and then a linkTypes wrapper, each holding every type's own ToXml. Only the MSD file
		/// name is written, not the entries; InitMsdList rebuilds them from that file on the next
		/// load.
		/// </summary>
		public XmlDocument ToXml()
		{
			XmlDocument res = new XmlDocument();
			XmlDeclaration dec = res.CreateXmlDeclaration("1.0", "", null);
			XmlElement elem = res.CreateElement("QCatSettings");
			elem.SetAttribute("fnMsdList", fnMsdList);
			elem.SetAttribute("forceMsdFromList", this.forceMsdFromList ? "true" : "false");
			elem.SetAttribute("wordFontName", this.wordFontName);
			elem.SetAttribute("wordFontBold", this.wordFontBold ? "true" : "false");
			elem.SetAttribute("wordFontItalic", this.wordFontItalic ? "true" : "false");
			elem.SetAttribute("wordFontSize", this.wordFontSizePt.ToString(System.Globalization.CultureInfo.InvariantCulture));

			// With no root yet, InsertBefore with a null reference node appends, so the
			// declaration lands first and the root element follows it.
			res.InsertBefore(dec, res.DocumentElement);
			res.AppendChild(elem);
			XmlElement el2 = res.CreateElement("chunkTypes");
			elem.AppendChild(el2);
			foreach (TChunkType2 ct in cts) el2.AppendChild(ct.ToXml(res));
			el2 = res.CreateElement("linkTypes");
			elem.AppendChild(el2);
			foreach (TLinkType2 lt in lts) el2.AppendChild(lt.ToXml(res));

			return res;
		}

		public Font GetWordFont()
		{
			// Returns a new Font on each call, which the caller owns. FontStyle.Regular is zero,
			// so ORing it in adds nothing and bold and italic combine freely.
			return new Font(wordFontName, wordFontSizePt,
				(wordFontBold ? FontStyle.Bold : FontStyle.Regular) | (wordFontItalic ? FontStyle.Italic : FontStyle.Regular),
				GraphicsUnit.Point);
		}

		public static void LoadSettings(string fileName)
		{
			XmlDocument doc = new XmlDocument();
			// Unlike the parameterless overload, load errors propagate here and the shared
			// settings stay as they were.
			doc.Load(fileName);
			TSaveSettings2.settings = new TSaveSettings2(doc);
		}
		public static void LoadSettings()
		{
			XmlDocument doc = new XmlDocument();
			string fn = GetFileName();
			try
			{
				// Fallback order: the user folder with the current name, the user folder with the
				// old name, the machine-wide folder with the current name, then the machine-wide
				// folder with the old name. Saving always goes to the first path, so settings
				// found at a fallback move there on the next save.
				if (!File.Exists(fn)) fn = GetFileNameEx(false,true);
				if (!File.Exists(fn)) fn = GetFileNameEx(true,false);
				if (!File.Exists(fn)) fn = GetFileNameEx(true,true);
				if (File.Exists(fn)) doc.Load(fn);
			}
			catch (Exception ex)
			{
				// After the warning, control falls through, so settings are still built from doc;
				// this yields defaults when nothing was loaded.
				MessageBox.Show(MainForm.g_MainForm, @"Error while reading """ + fn + @""": " + ex.ToString(),
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			// If no file was found, doc stays empty and the constructor supplies defaults: no
			// types, no MSD list, Tahoma at 8 points.
			TSaveSettings2.settings = new TSaveSettings2(doc);
		}
	}

	public class TLinkSubType2
	{
		/// <summary>
		/// A subtype whose name is exactly this marks a separator entry rather than a real value,
		/// as IsSeparator reports.
		/// </summary>
		public const string SeparatorName = @"|";

		public string name;
		public string shortcutKey;

		public Color color;
		public static Color defaultLinkColor = Color.Black;

		public bool Equals(TLinkSubType2 o)
		{
			// Colours are compared with Color's own equality, which also tells a named colour such
			// as Color.Red apart from the same ARGB value built by FromArgb, as the XML
			// constructor builds it.
			if ((o == null) || (name != o.name) || (shortcutKey != o.shortcutKey) || (color != o.color)) return false;
			else return true;
		}

		public TLinkSubType2 Clone()
		{
			return new TLinkSubType2(name, shortcutKey, color);
		}

		public TLinkSubType2()
		{
		}
		public TLinkSubType2(string name_, string shortcutKey_, Color color_)
		{
			name = name_;
			shortcutKey = shortcutKey_;
			color = color_;
		}

		public bool IsSeparator()
		{
			return name == SeparatorName;
		}

		public XmlElement ToXml(XmlDocument doc)
		{
			XmlElement res = doc.CreateElement("linkSubType");
			res.SetAttribute("name", name);
			res.SetAttribute("shortcutKey", shortcutKey);
			System.IFormatProvider fmt = System.Globalization.CultureInfo.InvariantCulture;
			// Only red, green and blue are written, so alpha is not stored and reads back as fully
			// opaque.
			res.SetAttribute("colorR", color.R.ToString(fmt));
			res.SetAttribute("colorG", color.G.ToString(fmt));
			res.SetAttribute("colorB", color.B.ToString(fmt));

			return res;
		}
		public TLinkSubType2(XmlElement e)
		{
			name = e.GetAttribute("name");
			shortcutKey = e.GetAttribute("shortcutKey");
			System.IFormatProvider fmt = System.Globalization.CultureInfo.InvariantCulture;
			int r, g, b;
			// A missing or non-integer component becomes 0. Color.FromArgb throws
			// ArgumentException for any component outside 0 to 255, so such a value stops loading
			// here.
			if (!int.TryParse(e.GetAttribute("colorR"), System.Globalization.NumberStyles.Integer,
				fmt, out r)) r = 0;
			if (!int.TryParse(e.GetAttribute("colorG"), System.Globalization.NumberStyles.Integer,
				fmt, out g)) g = 0;
			if (!int.TryParse(e.GetAttribute("colorB"), System.Globalization.NumberStyles.Integer,
				fmt, out b)) b = 0;
			color = Color.FromArgb(r, g, b);
		}

		/// <summary>
		/// Returns null when no settings are loaded or when the type or subtype is unknown.
		/// GetColor and GetShortcut then fall back to defaultLinkColor and an empty string.
		/// </summary>
		public static TLinkSubType2 Find(string type, string subType) {
			TSaveSettings2 s = TSaveSettings2.settings;
			if (s == null) return null;
			return s.GetLinkSubType(type, subType);
		}

		/// <summary>
		/// Both arguments are ignored.
		/// </summary>
		public static TLinkTypeWeight GetWeight(string type, string subType) {
			return TLinkTypeWeight.Normal;
		}

		public static Color GetColor(string type, string subType) {
			TLinkSubType2 lst = TLinkSubType2.Find(type, subType);
			if (lst == null) return defaultLinkColor;
			else return lst.color;
		}

		public static string GetShortcut(string type, string subType) {
			TLinkSubType2 lst = TLinkSubType2.Find(type, subType);
			if (lst == null) return "";
			else return lst.shortcutKey;
		}

	}

	public class TLinkType2
	{
		public string typeName;
		public string anaPrefix;
		public List<TLinkSubType2> subTypes;
		/// <summary>
		/// True by default in the parameterless constructor. The XML constructor sets it false only
		/// for the exact text "false" in mayLinkToEye.
		/// </summary>
		public bool mayLinkToEyeOfGod;

		public bool Equals(TLinkType2 o) {
			if (o == null) return false;
			if ((this.typeName != o.typeName) || (this.anaPrefix != o.anaPrefix) || (this.subTypes.Count != o.subTypes.Count)
				|| (this.mayLinkToEyeOfGod != o.mayLinkToEyeOfGod)) return false;
			for (int i = 0; i < subTypes.Count; i++) if (!subTypes[i].Equals(o.subTypes[i])) return false;
			return true;
		}

		public TLinkType2 Clone()
		{
			TLinkType2 res = new TLinkType2(typeName, anaPrefix, mayLinkToEyeOfGod);
			foreach (TLinkSubType2 st in subTypes) res.subTypes.Add(st.Clone());
			return res;
		}
		public TLinkSubType2 GetSubType(string subType) {
			if ((this.subTypes == null) || (subType == null) || (subType=="")) return null;
			foreach (TLinkSubType2 lst in this.subTypes) if (lst.name == subType) return lst;
			return null;
		}

		public TLinkType2() {
			subTypes = new List<TLinkSubType2>();
			mayLinkToEyeOfGod = true;
		}

		public TLinkType2(string typeName_, string anaPrefix_, bool mayLinkToEyeOfGod_)
		{
			typeName = typeName_;
			anaPrefix = anaPrefix_;
			mayLinkToEyeOfGod = mayLinkToEyeOfGod_;
			subTypes = new List<TLinkSubType2>();
		}
		public void AddSubType(TLinkSubType2 sub)
		{
			subTypes.Add(sub);
		}
		public void AddSubType(string name_, string shortcutKey_, Color color_)
		{
			AddSubType(new TLinkSubType2(name_, shortcutKey_, color_));
		}

		public XmlElement ToXml(XmlDocument doc)
		{
			XmlElement res = doc.CreateElement("linkType");
			res.SetAttribute("name", this.typeName);
			res.SetAttribute("anaPrefix", this.anaPrefix);
			res.SetAttribute("mayLinkToEye", this.mayLinkToEyeOfGod ? "true" : "false");
			foreach (TLinkSubType2 lt in this.subTypes) res.AppendChild(lt.ToXml(doc));

			return res;
		}
		public TLinkType2(XmlElement e)
		{
			typeName = e.GetAttribute("name");
			anaPrefix = e.GetAttribute("anaPrefix");
			string s = e.GetAttribute("mayLinkToEye");
			this.mayLinkToEyeOfGod = !(s == "false" ); // empty means true in this version of the program
			subTypes = new List<TLinkSubType2>();
			// GetElementsByTagName searches all descendants, so linkSubType elements nested at any
			// depth under this element are collected in document order.
			foreach (XmlElement el in e.GetElementsByTagName("linkSubType")) subTypes.Add(new TLinkSubType2(el));
		}
	}

	public class TChunkSubType2
	{
		public string name;
		public string shortcutKey;
		public Color color;
		public TChunkSubType2()
		{
		}
		public TChunkSubType2(string name_, string shortcutKey_, Color color_)
		{
			name = name_;
			shortcutKey = shortcutKey_;
			color = color_;
		}
		public TChunkSubType2 Clone()
		{
			TChunkSubType2 res = new TChunkSubType2(name, shortcutKey, color);
			return res;
		}
		public bool Equals(TChunkSubType2 o) {
			if ((o == null) || (name != o.name) || (shortcutKey != o.shortcutKey) || (color != o.color)) return false;
			else return true;
		}

		public XmlElement ToXml(XmlDocument doc)
		{
			XmlElement res = doc.CreateElement("chunkSubType");
			res.SetAttribute("name", this.name);
			res.SetAttribute("shortcutKey", this.shortcutKey);
			System.IFormatProvider fmt = System.Globalization.CultureInfo.InvariantCulture;
			res.SetAttribute("colorR", color.R.ToString(fmt));
			res.SetAttribute("colorG", color.G.ToString(fmt));
			res.SetAttribute("colorB", color.B.ToString(fmt));

			return res;
		}
		public TChunkSubType2(XmlElement e)
		{
			name = e.GetAttribute("name");
			shortcutKey = e.GetAttribute("shortcutKey");
			System.IFormatProvider fmt = System.Globalization.CultureInfo.InvariantCulture;
			int r, g, b;
			if (!int.TryParse(e.GetAttribute("colorR"), System.Globalization.NumberStyles.Integer,
				fmt, out r)) r = 0;
			if (!int.TryParse(e.GetAttribute("colorG"), System.Globalization.NumberStyles.Integer,
				fmt, out g)) g = 0;
			if (!int.TryParse(e.GetAttribute("colorB"), System.Globalization.NumberStyles.Integer,
				fmt, out b)) b = 0;
			color = Color.FromArgb(r, g, b);
		}
		public string btnLabel
		{
			get {
				if (this.name == null) return "";
				if (this.shortcutKey == null || this.shortcutKey == "") return this.name;
				// Puts '&' before the first case-sensitive match of shortcutKey in the name, so
				// WinForms shows that letter as the button's access key. Name "Noun" with key "o"
				// gives "N&oun"; key "x" finds no match and leaves "Noun".
				int i = this.name.IndexOf(this.shortcutKey);
				if (i < 0) return this.name;
				return this.name.Substring(0, i) + "&" + this.name.Substring(i);
			}
		}
	}

	public class TChunkType2
	{
		public string typeName;
		public bool savedAsSeg;
		public string anaPrefix;
		public List<TChunkSubType2> subTypes;
		public TChunkOverlap overlap;
		public bool contiguous;

		public bool Equals(TChunkType2 o) {
			if (o == null) return false;
			if ((this.typeName != o.typeName) || (this.anaPrefix != o.anaPrefix) || (this.savedAsSeg != o.savedAsSeg)
				|| (this.overlap != o.overlap) || (this.contiguous != o.contiguous) || (this.subTypes.Count != o.subTypes.Count)) return false;
			for (int i = 0; i < subTypes.Count; i++) if (!subTypes[i].Equals(o.subTypes[i])) return false;
			return true;
		}

		public TChunkType2 Clone()
		{
			TChunkType2 res = new TChunkType2(typeName, savedAsSeg, anaPrefix, overlap, contiguous);
			foreach (TChunkSubType2 st in subTypes) res.subTypes.Add(st.Clone());
			return res;
		}
		public TChunkSubType2 GetSubType(string subType) {
			if ((this.subTypes == null) || (subType == null) || (subType == "")) return null;
			foreach (TChunkSubType2 cst in this.subTypes) if (cst.name == subType) return cst;
			return null;
		}

		public TChunkType2() {
			subTypes = new List<TChunkSubType2>();
		}
		public TChunkType2(string typeName_, bool savedAsSeg_, string anaPrefix_, TChunkOverlap overlap_, bool contiguous_)
		{
			typeName = typeName_;
			savedAsSeg = savedAsSeg_;
			anaPrefix = anaPrefix_;
			subTypes = new List<TChunkSubType2>();
			overlap = overlap_;
			contiguous = contiguous_;
		}
		public void AddSubType(TChunkSubType2 sub)
		{
			subTypes.Add(sub);
		}
		public void AddSubType(string name_, string shortcutKey_, Color color_)
		{
			AddSubType(new TChunkSubType2(name_, shortcutKey_, color_));
		}

		public XmlElement ToXml(XmlDocument doc)
		{
			XmlElement res = doc.CreateElement("chunkType");
			res.SetAttribute("name", this.typeName);
			res.SetAttribute("anaPrefix", this.anaPrefix);
			res.SetAttribute("savedAsSeg", this.savedAsSeg ? "true" : "false");
			res.SetAttribute("overlap", this.overlap == TChunkOverlap.Any ? "any" : this.overlap == TChunkOverlap.Nested ? "nested" : "none");
			res.SetAttribute("contiguous", this.contiguous ? "true" : "false");
			foreach (TChunkSubType2 ct in this.subTypes) res.AppendChild(ct.ToXml(doc));

			return res;
		}
		public TChunkType2(XmlElement e)
		{
			typeName = e.GetAttribute("name");
			anaPrefix = e.GetAttribute("anaPrefix");
			// savedAsSeg and contiguous are true only for the exact text "true". Anything else,
			// including a missing attribute, gives false.
			this.savedAsSeg = e.GetAttribute("savedAsSeg") == "true";
			subTypes = new List<TChunkSubType2>();
			foreach (XmlElement el in e.GetElementsByTagName("chunkSubType")) subTypes.Add(new TChunkSubType2(el));
			string s = e.GetAttribute("overlap");
			if (s == "any") this.overlap = TChunkOverlap.Any;
			else if (s == "nested") this.overlap = TChunkOverlap.Nested;
			else this.overlap = TChunkOverlap.None;
			this.contiguous = e.GetAttribute("contiguous") == "true";
		}
	}

	/// <summary>
	/// Orders by type and then by subtype with string.Compare, which is culture-sensitive and
	/// places null before any string.
	/// </summary>
	public class TLinkTag : IComparable<TLinkTag>
	// Unambiguously identifies this sort of link type / link value pair
	{
		public string		type, subType;

		public TLinkTag(string type_, string subType_)
		{
			this.type = type_;
			this.subType = subType_;
		}
		
		private bool Equals(TLinkTag other) {
			if (other == null) return false;
			return (this.type == other.type) && (this.subType == other.subType);
		}
		
		public TLinkType2 GetType() {
			return TSaveSettings2.settings.GetLinkType(this.type);
		}
		public TLinkSubType2 GetSubType() {
			return TSaveSettings2.settings.GetLinkSubType(this.type, this.subType);
		}
		public override string ToString() {
			// Prints the type's anaPrefix when the type is known and has one, and otherwise the
			// raw type name. Type "syn" with prefix "s" and subtype "obj" gives "s:obj"; an
			// unknown type "x" gives "x:obj".
			string typ = ""; if (this.type != null) {
				TLinkType2 lt = this.GetType();
				if (lt != null) typ = lt.anaPrefix;
			}
			return string.Format("{0}:{1}", string.IsNullOrEmpty(typ) ? this.type : typ, this.subType);
		}

		public int CompareTo(TLinkTag other) {
			int res = string.Compare(this.type, other.type);
			if (res == 0) res = string.Compare(this.subType, other.subType);
			return res;
		}
	}
	/// <summary>
	/// Chunk counterpart of TLinkTag: it resolves and prints the same way through the chunk types
	/// of the shared settings.
	/// </summary>
	public class TChunkTag : IComparable<TChunkTag>
	// Unambiguously identifies this sort of chunk type / chunk value pair
	{
		public string		type, subType;

		public TChunkTag(string type_, string subType_) {
			this.type = type_;
			this.subType = subType_;
		}

		private bool Equals(TLinkTag other)	{
			if (other == null) return false;
			return (this.type == other.type) && (this.subType == other.subType);			
		}
		
		// Get the objects that describe the type of this tag
		public TChunkType2 GetType() {
			return TSaveSettings2.settings.GetChunkType(this.type);
		}
		public TChunkSubType2 GetSubType() {
			return TSaveSettings2.settings.GetChunkSubType(this.type, this.subType);
		}
		public override string ToString()	{
			string typ = ""; if (this.type != null) {
				TChunkType2 ct = this.GetType();
				if (ct != null) typ = ct.anaPrefix;
			}
			return string.Format("{0}:{1}", string.IsNullOrEmpty(typ) ? this.type : typ, this.subType);
		}
		public int CompareTo(TChunkTag other) {
			int res = string.Compare(this.type, other.type);
			if (res == 0) res = string.Compare(this.subType, other.subType);
			return res;
		}
	}

}
