/*
 * Hosts an editor window for one sentence. The form keeps an edited clone of the sentence, lays it
 * out through a layouter at a zoomed size, paints it via an offscreen bitmap, and turns mouse and
 * keyboard input into selections, new or moved links, and new, retyped or deleted chunks. Toolbar
 * menus built from the shared settings choose which link level is drawn above and below the
 * sentence and which chunk levels are shown, and their checked subtypes decide the type given to
 * new links and chunks. Typed keys build a shortcut prefix that is matched against those menus,
 * listed in a floating hint window and cleared after three seconds without a key. Edits end with
 * SetDirty and RefreshNow, which redoes layout, scroll bars and drawing; saving hands the clone
 * back to the original sentence and its document, and printing and image export build their own
 * layouters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace SentenceMarkup
{
    public partial class EditForm: Form
    {
        /// <summary>
        /// Path the sentence is saved to; Save switches it to an .xml name when a CoNLL document is
        /// converted, and OnFileNameChanged lets the main form replace it.
        /// </summary>
        string fileName;
        string baseCaption;
        /// <summary>
        /// Document that owns the original sentence; it decides between CoNLL and XML output and
        /// does the writing of files.
        /// </summary>
        TDocument2 doc;
        /// <summary>
        /// Sentence as held by the document; apart from reading its id, the form only touches it in
        /// Save, where PrepareToSave hands it the working copy.
        /// </summary>
        TSentence2 sentOrig;
        /// <summary>
        /// Working clone that all selection, layout and edit code reads and changes; edits here
        /// keep the form dirty until a save succeeds.
        /// </summary>
        TSentence2 sent;
        /// <summary>
        /// Layout engine for the screen; it is rebuilt when the zoomed view size changes or
        /// forceNewLayouter is set, and its Graphics is swapped before each hit test or render,
        /// with the previous one disposed.
        /// </summary>
        TSentenceLayouter2 layouter;

        public bool anySaves;
        /// <summary>
        /// Shown as an asterisk in the caption and checked by TryToSaveIfNecessary when the form
        /// closes.
        /// </summary>
        public bool dirty = false;

        /// <summary>
        /// Zoom step, kept within minZoomLevel..maxZoomLevel by the mouse wheel handler; 0 draws at
        /// natural size.
        /// </summary>
        int zoomLevel = 0;
        public const int minZoomLevel = -10;
        public const int maxZoomLevel = 10;
        
        /// <summary>
        /// Factor between screen pixels and layout units, 1.1 to the power of zoomLevel. Level 2
        /// gives 1.21, so a 1000-pixel wide view is laid out 1210 units wide and drawn scaled by
        /// 1/1.21, making everything smaller; level -2 gives about 0.826 and enlarges. Hit tests
        /// multiply mouse coordinates by it.
        /// </summary>
        double zoomCoef
        {
            get { return Math.Pow(1.1, zoomLevel); }
        }

        const bool showToolTip = false;
        const string LinkShortcutsTag_Upper = "u";
        const string LinkShortcutsTag_Lower = "l";

        int addLinkPhase = 0;  /* 0 = none, -1 = first click [and release], 1 = dragging */
        /// <summary>
        /// Word indices into sent.words for the link being added, -1 when unset; RenderPbMain
        /// passes them to the layouter so the line being dragged is drawn.
        /// </summary>
        int addLinkFrom = -1;
        int addLinkTo = -1;

        /// <summary>
        /// Set by a single press on a word; the press only turns into a link drag once the mouse
        /// has moved more than 5 pixels (see pbMain_MouseMove).
        /// </summary>
        bool isWordDrag = false;
        /// <summary>
        /// Index of the pressed word and the press position with the scroll offset added, used for
        /// the 5-pixel threshold.
        /// </summary>
        int wordDragFrom = -1;
        int wordDragX = -1;
        int wordDragY = -1;

        /// <summary>
        /// Set while an end of an existing link is dragged to another word; linkDragHt keeps the
        /// hit result from the press, which holds the link index and whether its start or end was
        /// grabbed, and linkDragNew holds the word index under the mouse, -1 when none.
        /// </summary>
        bool isLinkDrag = false;
        TSentHitTest linkDragHt;
        int linkDragNew = -1;

        /// <summary>
        /// Kept between paints as long as the picture box client size stays the same.
        /// </summary>
        Bitmap bmOffscreen = null;
        bool forceNewLayouter = false;   /* set to true if a sentence layouter regarding layout-relevant computations must be made by force, even if the link or chunk type names are the same as in the old sentence layouter */
        /// <summary>
        /// Shortcut characters typed so far; linkTypeLastKey records when the prefix last changed
        /// so the timer can clear it after 3 seconds.
        /// </summary>
        string linkTypePrefix = "";
        DateTime linkTypeLastKey;

        /// <summary>
        /// One split button per displayed chunk type, rebuilt by RebuildLinkAndChunkGui; their
        /// drop-down items carry TChunkTag tags.
        /// </summary>
        Dictionary<string, ToolStripSplitButton> tbbByChunkType = new Dictionary<string, ToolStripSplitButton>();
        /// <summary>
        /// Link level drawn above and below the sentence; an empty string means none, and a lower
        /// level equal to the upper one is treated as not set.
        /// </summary>
        string upperLinkType;
        string lowerLinkType;
        /// <summary>
        /// Chunk levels shown; the constructor fills it with a copy of the caller's list.
        /// </summary>
        List<string> displayedChunkTypes = new List<string>();
        /// <summary>
        /// Types used most recently, newest first, each at most once; the first entry gets the
        /// highlighted toolbar color, and the order picks the level for new links and breaks ties
        /// between keyboard shortcuts.
        /// </summary>
        List<string> recentlyUsedTypes = new List<string>();

        /// <summary>
        /// How the source element is displayed above and below the sentence; the tbbEyeOfGod menu
        /// changes them and every layouter receives them.
        /// </summary>
        TEyeDisplay eyeAbove;
        TEyeDisplay eyeBelow;

        /// <summary>
        /// Floating list of matching shortcuts, shown only while linkTypePrefix is non-empty.
        /// </summary>
        THintWindow hintWnd;


        //
        // Print-related members
        //
        TSentenceLayouter2 printLayouter = null;
        /// <summary>
        /// Clone and layouter are made on the first page of a print job and cleared by BeginPrint
        /// and EndPrint; printCyOtherPages is how far each page after the first moves down, in
        /// layout units.
        /// </summary>
        TSentence2 printSent = null;
        Font printFont;
        /// <summary>
        /// Number of pages in the current job and the index of the next page to print, both -1
        /// outside a job.
        /// </summary>
        int printPageCount = -1;
        int printCurPage = -1;
        int printCyOtherPages = -1;

        //
        // Methods that are workarounds for general .NET problems
        //
        void FixBackColor(ToolStripItem item)
        {
            // Gives the item a 1x1 fully transparent ARGB bitmap as background image, drawn once
            // without tiling. It is applied to the two link-type split buttons and to every
            // chunk-type split button, whose BackColor SetDropDownBackColor changes later. A null
            // item is ignored.
            if (item == null)
                return;
            Bitmap bm = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            bm.SetPixel(0, 0, Color.FromArgb(0, 0, 0, 0));
            item.BackgroundImage = bm;
            item.BackgroundImageLayout = ImageLayout.None;
        }

        //********************************************************************
        //
        // User-configurable settings
        //
        //********************************************************************
        Font GetWordFont()
            { return (TSaveSettings2.settings == null ? this.Font : TSaveSettings2.settings.GetWordFont()); }


        /// <summary>
        /// Rebuilds the tbbEyeOfGod drop-down from scratch: for above and then below it adds a
        /// disabled heading, a separator and four display choices with the current one checked,
        /// plus a separator between the two groups.
        /// </summary>
        void RebuildEyeOfGodMenu()
        {
            tbbEyeOfGod.DropDownItems.Clear();

            for (int iAboveBelow = 1; iAboveBelow <= 2; iAboveBelow++)
            {
                ToolStripMenuItem mi = (ToolStripMenuItem)tbbEyeOfGod.DropDownItems.Add("Display the source element " + (iAboveBelow == 1 ? "above" : "below") + " the sentence as:");
                mi.Enabled = false;
                tbbEyeOfGod.DropDownItems.Add(new ToolStripSeparator());

                TEyeDisplay g = (iAboveBelow == 1 ? eyeAbove : eyeBelow);
                string s = (iAboveBelow == 1 ? "a" : "b");

                mi = (ToolStripMenuItem)tbbEyeOfGod.DropDownItems.Add("Large image");
                mi.Checked = (g == TEyeDisplay.Big);
                // The tag is a side letter, 'a' or 'b', followed by the display's string form;
                // tbbEyeOfGod_Click reads the first character as the side, passes the rest to
                // StrToEyeDisplay, and ignores any tag whose length is not two.
                mi.Tag = s + Globalno.EyeDisplayToStr(TEyeDisplay.Big);
                mi.Click += tbbEyeOfGod_Click;

                mi = (ToolStripMenuItem)tbbEyeOfGod.DropDownItems.Add("Small image");                
                mi.Checked = (g == TEyeDisplay.Small);
                mi.Tag = s + Globalno.EyeDisplayToStr(TEyeDisplay.Small);
                mi.Click += tbbEyeOfGod_Click;

                mi = (ToolStripMenuItem)tbbEyeOfGod.DropDownItems.Add("Line");
                mi.Checked = (g == TEyeDisplay.Line);
                mi.Tag = s + Globalno.EyeDisplayToStr(TEyeDisplay.Line);
                mi.Click += tbbEyeOfGod_Click;

                mi = (ToolStripMenuItem)tbbEyeOfGod.DropDownItems.Add("Do not display");
                mi.Checked = (g == TEyeDisplay.None);
                mi.Tag = s + Globalno.EyeDisplayToStr(TEyeDisplay.None);
                mi.Click += tbbEyeOfGod_Click;

                if (iAboveBelow == 1)
                    tbbEyeOfGod.DropDownItems.Add(new ToolStripSeparator());
            }
        }


        /// <summary>
        /// Handles a click on a link subtype item: the item's tag, a TLinkTag or TChunkTag, gives
        /// the type and subtype that ApplyTypeAndSubtype puts on the current selection. Items
        /// without a tag are ignored.
        /// </summary>
        void mnuLinkOrChunkType_Click(object sender, EventArgs e)
        {
            if (sender == null)
                return;
            ToolStripMenuItem mi = (ToolStripMenuItem)sender;
            if (mi.Tag == null)
                return;

            if (mi.Tag is TLinkTag)
            {
                TLinkTag tag = (TLinkTag)mi.Tag;
                ApplyTypeAndSubtype(tag.type, tag.subType);
            }
            if (mi.Tag is TChunkTag)
            {
                TChunkTag tag = (TChunkTag)mi.Tag;
                ApplyTypeAndSubtype(tag.type, tag.subType);
            }
        }


        /// <summary>
        /// Rebuilds the two link-type split buttons and the per-chunk-type split buttons from the
        /// shared settings, keeping the subtype that was checked in each. It runs from the
        /// constructor, after the shown levels change and after a settings change, and needs
        /// TSaveSettings2.settings to be set.
        /// </summary>
        void RebuildLinkAndChunkGui()
        {
            //
            // Memorize what was selected
            //
            List<string> prevChecked = new List<string>();
            // Index -2 stands for the upper link menu, -1 for the lower one and 0 upward for the
            // displayed chunk types, the same scheme FindMenuItemByShortcut uses.
            for (int iTypeDisplayed = -2; iTypeDisplayed < displayedChunkTypes.Count; iTypeDisplayed++)
            {
                ToolStripSplitButton i = null;
                if (iTypeDisplayed == -2)
                    i = tbbAddUpperLinkMenu;
                else if (iTypeDisplayed == -1)
                    i = tbbAddLowerLinkMenu;
                else
                {
                    string displayedChunkType = displayedChunkTypes[iTypeDisplayed];
                    if (tbbByChunkType.ContainsKey(displayedChunkType))
                        i = tbbByChunkType[displayedChunkType];
                }
                if (i == null)
                    continue;
                foreach (ToolStripItem item in i.DropDownItems)
                {
                    if (! (item is ToolStripMenuItem))
                        continue;
                    if (item.Tag == null || ! ((ToolStripMenuItem)item).Checked)
                        continue;
                    if (item.Tag is TLinkTag)
                    {
                        TLinkTag tag = (TLinkTag)item.Tag;
                        // Type and subtype are joined with a fixed separator string into one key,
                        // so a subtype name only matches within its own type; the rebuild below
                        // forms keys the same way to restore the check marks.
                        prevChecked.Add(tag.type + "#< \t@#" + tag.subType);
                    }
                    if (item.Tag is TChunkTag)
                    {
                        TChunkTag tag = (TChunkTag)item.Tag;
                        prevChecked.Add(tag.type + "#< \t@#" + tag.subType);
                    }
                }
            }
        
            //
            // Build the menus
            //
            Graphics g = this.CreateGraphics();
            for (int iAboveBelow = 1; iAboveBelow <= 2; iAboveBelow++)
            {
                // A level the settings return null for is skipped before its menu is cleared, so
                // its old items stay; its button is hidden below when the level name is empty.
                TLinkType2 ltUpperOrLower = TSaveSettings2.settings.GetLinkType(iAboveBelow == 1 ? upperLinkType : lowerLinkType);
                if (ltUpperOrLower == null)
                    continue;

                bool firstSub = true;
                int maxWidth = 0;
                ToolStripSplitButton mbUpperOrLower = (iAboveBelow == 1 ? tbbAddUpperLinkMenu : tbbAddLowerLinkMenu);
                mbUpperOrLower.DropDownItems.Clear();
                Color prevMiBackColor = System.Drawing.Color.Black;
                string title = "—";
                foreach (TLinkSubType2 lts in ltUpperOrLower.subTypes)
                {
                    // A separator goes between neighbouring subtypes whose colors differ, so
                    // subtypes of one color form a group; the first subtype never gets a separator
                    // before it.
                    if (lts.color != prevMiBackColor && !firstSub)
                        mbUpperOrLower.DropDownItems.Add(new ToolStripSeparator());
                    prevMiBackColor = lts.color;
                    firstSub = false;
                    for (int i = 1; i <= 1; i++)
                    {
                        ToolStripMenuItem mi = new ToolStripMenuItem(lts.name + (i == 1 ? "" : "?"));
                        if (lts.shortcutKey != null && lts.shortcutKey != "")
                            mi.ShortcutKeyDisplayString = lts.shortcutKey;
                        mi.Tag = new TLinkTag(ltUpperOrLower.typeName, lts.name);
                        mi.Click += mnuLinkOrChunkType_Click;
                        if (prevChecked.Contains(ltUpperOrLower.typeName + "#< \t@#" + lts.name))
                        {
                            mi.Checked = true;
                            title = lts.name;
                        }
                        mbUpperOrLower.DropDownItems.Add(mi);
                        // Width is measured with an extra M on each side as padding; the button
                        // only grows here, to the widest item seen.
                        int curWidth = (int)Math.Ceiling(g.MeasureString("M" + mi.Text + "M", mi.Font).Width);
                        maxWidth = Math.Max(maxWidth, curWidth);
                    }
                    if (mbUpperOrLower.Width < maxWidth)
                        mbUpperOrLower.Width = maxWidth;
                }

                title = ltUpperOrLower.typeName;

                mbUpperOrLower.Text = title;
            }
            // The lower button is hidden when it would show the same level as the upper one, so
            // each level has a single button.
            tbbAddUpperLinkMenu.Visible = (upperLinkType != "");
            tbbAddLowerLinkMenu.Visible = (lowerLinkType != upperLinkType && lowerLinkType != "");

            //
            // Build the buttons for chunks
            //
            foreach (ToolStripSplitButton oldDropDownMenu in tbbByChunkType.Values)
                    tsMain.Items.Remove(oldDropDownMenu);
            tbbByChunkType.Clear();

            // New chunk buttons go right after tbbAddChunk, one per chunk type in settings order
            // that is also in displayedChunkTypes; the old buttons were taken off the toolbar
            // first so none is left twice.
            int indexInsCt = tsMain.Items.IndexOf(tbbAddChunk) + 1;
            foreach (TChunkType2 ct in TSaveSettings2.settings.cts)
            {
                if (displayedChunkTypes == null || !displayedChunkTypes.Contains(ct.typeName))
                    continue;
                ToolStripSplitButton mi = new ToolStripSplitButton(ct.typeName);
                FixBackColor(mi);
                mi.DisplayStyle = ToolStripItemDisplayStyle.Text;
                string title = ct.typeName;
                foreach (TChunkSubType2 cst in ct.subTypes)
                {
                    ToolStripMenuItem miSub = new ToolStripMenuItem(cst.name);
                    mi.DropDownItems.Add(miSub);
                    // The subtype's shortcut is only displayed here; typed keys are matched by
                    // FindMenuItemByShortcut, and a click goes to AddChunk through
                    // tbbAddChunkWithType_Click.
                    miSub.ShortcutKeyDisplayString = cst.shortcutKey;
                    miSub.Tag = new TChunkTag(ct.typeName, cst.name);
                    miSub.Click += tbbAddChunkWithType_Click;
                    miSub.Checked = prevChecked.Contains(ct.typeName + "#< \t@#" + cst.name);

                    if (miSub.Checked)
                        title = (ct.anaPrefix != "" ? ct.anaPrefix : ct.typeName) + ":" + cst.name;
                }
                tbbByChunkType[ct.typeName] = mi;
                // Clicking the button part, not an item, marks the type as recently used and opens
                // the drop-down instead of adding anything.
                mi.ButtonClick += tbbAddChunkType_Click;
                tsMain.Items.Insert(indexInsCt, mi);
                indexInsCt++;
                title = ct.typeName;
                mi.Text = title;
            }
            // The buttons are new objects, so the recently-used highlight has to be applied again.
            SetDropDownBackColors();
        }

        /// <summary>
        /// Finds which displayed chunk type the clicked button belongs to by comparing references
        /// in tbbByChunkType, moves that type to the front of recentlyUsedTypes, then opens the
        /// button's subtype list.
        /// </summary>
        void tbbAddChunkType_Click(object sender, EventArgs e)
        {
            if (sender == null || !(sender is ToolStripSplitButton))
                return;

            ToolStripSplitButton btn = (ToolStripSplitButton)sender;

            foreach (string displayedChunkType in displayedChunkTypes)
            {
                if (!tbbByChunkType.ContainsKey(displayedChunkType))
                    continue;
                if (tbbByChunkType[displayedChunkType] == btn)
                {
                    SetMostRecentlyUsed(displayedChunkType);
                    break;
                }
            }
            btn.ShowDropDown();
        }

        /// <summary>
        /// Fills the three display menus: every link type in the settings appears in both the above
        /// and below menus and every chunk type in the chunks menu, each item tagged with its type
        /// name and checked when currently shown. It only lists choices; the editing buttons come
        /// from RebuildLinkAndChunkGui.
        /// </summary>
        void RebuildLinkChunkMenus()
        {
            tbbLinksAboveMenu.DropDownItems.Clear();
            tbbLinksBelowMenu.DropDownItems.Clear();
            tbbChunksMenu.DropDownItems.Clear();

            foreach (TLinkType2 lt in TSaveSettings2.settings.lts)
            {
                ToolStripMenuItem mi;
                
                mi = (ToolStripMenuItem)(tbbLinksAboveMenu.DropDownItems.Add(lt.typeName));
                mi.Click += tbbLinkAboveMenu_Click;
                mi.Checked = upperLinkType == lt.typeName;
                mi.Tag = lt.typeName;

                mi = (ToolStripMenuItem)(tbbLinksBelowMenu.DropDownItems.Add(lt.typeName));
                mi.Checked = lowerLinkType == lt.typeName;
                mi.Tag = lt.typeName;
                mi.Click += tbbLinkBelowMenu_Click;
            }
            foreach (TChunkType2 ct in TSaveSettings2.settings.cts)
            {
                ToolStripMenuItem mi;
                mi = (ToolStripMenuItem)(tbbChunksMenu.DropDownItems.Add(ct.typeName));
                mi.Checked = displayedChunkTypes.Contains(ct.typeName);
                mi.Tag = ct.typeName;
                mi.Click += tbbChunksMenu_Click;
            }
        }

        /// <summary>
        /// Picking the level already shown above turns it off (empty string) and picking another
        /// one replaces it: with A above, clicking A leaves nothing above and clicking B shows B.
        /// The menus, edit buttons and drawing are then refreshed in that order.
        /// </summary>
        void tbbLinkAboveMenu_Click(object sender, EventArgs e)
        {
            ToolStripItem item = (ToolStripItem)sender;
            if (item == null)
                return;
            string linkType = (string)item.Tag;
            upperLinkType = (upperLinkType == linkType ? "" : linkType);
            ShowSelectedLinkChunkTypesInMenus();
            RebuildLinkAndChunkGui();
            RefreshNow();
        }

        /// <summary>
        /// Same toggle as the handler above, for the level drawn below the sentence.
        /// </summary>
        void tbbLinkBelowMenu_Click(object sender, EventArgs e)
        {
            ToolStripItem item = (ToolStripItem)sender;
            if (item == null)
                return;
            string linkType = (string)item.Tag;
            lowerLinkType = (lowerLinkType == linkType ? "" : linkType);
            ShowSelectedLinkChunkTypesInMenus();
            RebuildLinkAndChunkGui();
            RefreshNow();
        }

        /// <summary>
        /// Toggles the clicked chunk type in displayedChunkTypes; a newly shown type goes to the
        /// end of the list, while its button still follows settings order.
        /// </summary>
        void tbbChunksMenu_Click(object sender, EventArgs e)
        {
            ToolStripItem item = (ToolStripItem)sender;
            if (item == null)
                return;
            string chunkType = (string)item.Tag;
            if (displayedChunkTypes.Contains(chunkType))
            {
                displayedChunkTypes.Remove(chunkType);
            }
            else
                displayedChunkTypes.Add(chunkType);
            ShowSelectedLinkChunkTypesInMenus();
            RebuildLinkAndChunkGui();
            RefreshNow();
        }


        /// <summary>
        /// Writes the current choices onto the display buttons: a link button shows the level's ana
        /// prefix, or its type name when the prefix is null or empty, or a dash when no level is
        /// set. The chunk button shows the first displayed type the settings know, with "..."
        /// appended when more than one is known, so A and B show as "A...".
        /// </summary>
        void ShowSelectedLinkChunkTypesInMenus()
        {
            TLinkType2 upperLinkType_ = TSaveSettings2.settings.GetLinkType(upperLinkType);
            tbbLinksAboveMenu.Text = (
                upperLinkType_ == null ? "—" :
                (upperLinkType_.anaPrefix == null || upperLinkType_.anaPrefix == "") ? upperLinkType_.typeName :
                upperLinkType_.anaPrefix);
            foreach (ToolStripMenuItem mi in tbbLinksAboveMenu.DropDownItems)
                mi.Checked = (upperLinkType == (string)mi.Tag);

            TLinkType2 lowerLinkType_ = TSaveSettings2.settings.GetLinkType(lowerLinkType);
            tbbLinksBelowMenu.Text = (
                lowerLinkType_ == null ? "—" :
                (lowerLinkType_.anaPrefix == null || lowerLinkType_.anaPrefix == "") ? lowerLinkType_.typeName :
                lowerLinkType_.anaPrefix);
            foreach (ToolStripMenuItem mi in tbbLinksBelowMenu.DropDownItems)
                mi.Checked = (lowerLinkType == (string)mi.Tag);

            int nChunkTypesDisplayed = 0;
            string lastChunkType = "—";
            foreach (string displayedChunkType in displayedChunkTypes)
            {
                TChunkType2 ct = TSaveSettings2.settings.GetChunkType(displayedChunkType);
                if (ct == null)
                    continue;
                if (nChunkTypesDisplayed == 0)
                        lastChunkType = (ct.anaPrefix == null || ct.anaPrefix == "") ? ct.typeName : ct.anaPrefix;
                nChunkTypesDisplayed++;
            }
            if (nChunkTypesDisplayed > 1)
                lastChunkType += "...";
            tbbChunksMenu.Text = lastChunkType;
            
            foreach (ToolStripMenuItem mi in tbbChunksMenu.DropDownItems)
                mi.Checked = displayedChunkTypes.Contains((string)mi.Tag);
        }

        /// <summary>
        /// These three map the checked toggle buttons to layouter options; every layout reads them
        /// afresh, so a toggle only needs a repaint.
        /// </summary>
        TSentenceLayouter2.ShowAna GetShowAna()
        {
            return (tbbShowAna.Checked ? TSentenceLayouter2.ShowAna.Yes : TSentenceLayouter2.ShowAna.No);
        }

        TSentenceLayouter2.ShowLemmas GetShowLemmas()
        {
            return (tbbShowLemma.Checked ? TSentenceLayouter2.ShowLemmas.Yes : TSentenceLayouter2.ShowLemmas.No);
        }

        TSentenceLayouter2.ShowUpos GetShowUpos()
        {
            return (tbbShowUpos.Checked ? TSentenceLayouter2.ShowUpos.Yes : TSentenceLayouter2.ShowUpos.No);
        }

        

        //********************************************************************
        //
        // Constructor
        //
        //********************************************************************
        internal EditForm(
          string fileName_,
          TSentence2 sent_, TDocument2 doc_, 
          string upperLinkType_, string lowerLinkType_,
          List<string> displayedChunkTypes_,
          bool showLemmas_, bool showAnas_, bool showUpos_,
          out bool ok,
          TEyeDisplay eyeAbove_, TEyeDisplay eyeBelow_)
        {
            //
            // Required for Windows Forms designer support
            //

            InitializeComponent();

            //
            // Initialisation that needs to be done before "ok" is set
            //

            fileName = fileName_;
            // Construction clones the sentence so edits stay off the document until saved, copies
            // the display choices, builds menus and buttons from the shared settings, and only
            // then sets ok to true; ok is set false before the settings-dependent steps.
            dirty = false;
            sentOrig = sent_;
            doc = doc_;
            // Clone(false) gives the working copy; sentOrig stays the document's object and gets
            // the result only in Save.
            sent = sentOrig.Clone(false);
           
            // Keeps the designer caption so ResetCaption can prepend the sentence id and dirty
            // mark to it.
            baseCaption = this.Text;
            anySaves = false;

            upperLinkType = upperLinkType_;
            lowerLinkType = lowerLinkType_;
            // Copied so that showing or hiding chunk levels here does not change the caller's
            // list.
            displayedChunkTypes = new List<string>();
            foreach (string s in displayedChunkTypes_)
                displayedChunkTypes.Add(s);
            recentlyUsedTypes = new List<string>();
            eyeAbove = eyeAbove_;
            eyeBelow = eyeBelow_;

            tbbShowAna.Checked = showAnas_;
            tbbShowLemma.Checked = showLemmas_;
            tbbShowUpos.Checked = showUpos_;

            tbbByChunkType = new Dictionary<string, ToolStripSplitButton>();
            tbbAddUpperLinkMenu.DropDownItems.Clear();
            tbbAddLowerLinkMenu.DropDownItems.Clear();

            ResetCaption();
            // The hint window must exist before SetLinkTypePrefix, which reads its Visible
            // property.
            hintWnd = new THintWindow(this);
            SetLinkTypePrefix("");
            FixBackColor(tbbAddUpperLinkMenu);
            FixBackColor(tbbAddLowerLinkMenu);

            ok = false;

            //
            // User-settable parameters (that need to be taken into account in nominal size computations)
            //

            layouter = new TSentenceLayouter2(300, 300, GetWordFont(), pbMain.CreateGraphics(), null,
                upperLinkType, lowerLinkType, displayedChunkTypes, GetShowLemmas(), GetShowAna(), GetShowUpos(), eyeAbove, eyeBelow, null, null);
            // The first layouter uses a 300 by 300 area; RefreshNow replaces it as soon as the
            // zoomed view size differs, and the mouse handlers need one to exist from the start.
            forceNewLayouter = false;

            //
            // More initialization
            //

            tbbAddUpperLinkMenu.Visible = (Globalno.showLinks);
            tbbAddLowerLinkMenu.Visible = (Globalno.showLinks);
            tbbBoldWords.Visible = (Globalno.showBoldWords);

            // Order matters: the display menus are filled first, then the edit buttons that read
            // their choices, then the button texts and checks, then the tbbEyeOfGod menu.
            RebuildLinkChunkMenus();
            RebuildLinkAndChunkGui();
            ShowSelectedLinkChunkTypesInMenus();
            RebuildEyeOfGodMenu();
            ok = true;
            ResetTbbBoldWords();

            // The wheel handler is attached to the form, the picture box and both scroll bars, so
            // zoom and scrolling work whichever of them has focus.
            this.MouseWheel += pbMain_MouseWheel;
            pbMain.MouseWheel += pbMain_MouseWheel;
            sbMain.MouseWheel += pbMain_MouseWheel;
            sbBottom.MouseWheel += pbMain_MouseWheel;
        }

        /// <summary>
        /// Caption is the sentence id, an asterisk when dirty, then the designer caption: for id s1
        /// it reads "s1* - Sentence editor" while unsaved.
        /// </summary>
        void ResetCaption()
        {
            this.Text = sent.id + (dirty ? "*" : "") + " - " + baseCaption;
        }

        /// <summary>
        /// Edits go through here so the caption asterisk appears; ClearDirty is the reverse and
        /// runs after a successful write.
        /// </summary>
        void SetDirty()
        {
            dirty = true;
            ResetCaption();
        }

        void ClearDirty()
        {
            dirty = false;
            ResetCaption();
        }


        /// <summary>
        /// Maps a path to its XML counterpart, testing the extension without regard to case and
        /// keeping the rest as given: "a.conll" and "a.CONLLU" become "a.xml", "a.xml" stays, and
        /// any other name gets ".xml" appended, so "a.txt" becomes "a.txt.xml". The order of the
        /// first two tests does not matter, since ".conllu" does not end with ".conll".
        /// </summary>
        static string ConvertConllToXmlFileName(string fn)
        {
            if (fn.ToLower().EndsWith(".conll"))
                return fn.Substring(0, fn.Length - 6) + ".xml";
            else if (fn.ToLower().EndsWith(".conllu"))
                return fn.Substring(0, fn.Length - 7) + ".xml";
            else if (!fn.ToLower().EndsWith(".xml"))
                return fn + ".xml";
            else
                return fn;
        }


        /// <summary>
        /// For a CoNLL document, a sentence that CanSaveToConll reports with canSaveToConll false is
        /// first written out as XML next to the original file. If shouldConvertToXml is also false,
        /// nothing is saved.
        /// </summary>
        void SaveAs()
        {
            // Starts from the current path; when a CoNLL sentence cannot be saved as CoNLL, the
            // whole document is written as XML next to it and the dialog then opens at that XML
            // name.
            string dirName = fileName;

            //
            // First, make sure we can save in conll format (this check is only significant if we want to convert the file to XML format)
            //
            bool canSaveToConll, shouldConvertToXml;
            if (doc.isConllDoc)
            {
                sent.CanSaveToConll(this, out canSaveToConll, /* offerToConvertToXml = */ true, out shouldConvertToXml);
                if (! canSaveToConll)
                {
                    if (! shouldConvertToXml)
                        return;
                    doc.GenerateXmlDocument();
                    dirName = ConvertConllToXmlFileName(dirName);
                    doc.WriteXmlDoc(dirName);
                }
            }

            //
            // Proceed with the save
            //
            dlgSave.InitialDirectory = Path.GetDirectoryName(dirName);
            dlgSave.FileName = Path.GetFileName(dirName);
            
            // Cancelling leaves fileName unchanged, while an XML conversion made above has already
            // been written.
            if (dlgSave.ShowDialog(this) != DialogResult.OK)
                return;

            string oldFileName = fileName;
            fileName = dlgSave.FileName;

            // Choosing an .xml name for a CoNLL document regenerates the XML form of the document
            // before anything is saved.
            if (doc.isConllDoc && fileName.ToLower().EndsWith(".xml"))
                doc.GenerateXmlDocument();

            // The main form learns the new name before Save writes to fileName, which now holds
            // the chosen path.
            MainForm.g_MainForm.OnSaveAs(fileName);

            Save(oldFileName);

        }

        /// <summary>
        /// Lets the main form change the path this editor saves to.
        /// </summary>
        public void OnFileNameChanged(string newFileName)
        {
            fileName = newFileName;
        }

        /// <summary>
        /// Writes the edited sentence back and returns true, or returns false when CoNLL output is
        /// impossible and the user declines the XML conversion. Conversion writes the whole
        /// document as XML under ConvertConllToXmlFileName(fileName) and switches fileName to it,
        /// so later saves go to XML, and the main form is told the new name.
        /// </summary>
        bool Save(string oldFileName)
        {
            bool bConvertedToXml = false;

            //
            // First, make sure we can save in conll format (this check is only significant if we want to convert the file to XML format)
            //
            if (doc.isConllDoc)
            {
                bool canSaveToConll, shouldConvertToXml;
                sent.CanSaveToConll(this, out canSaveToConll, /* offerToConvertToXml = */ true, out shouldConvertToXml);
                if (! canSaveToConll)
                {
                    if (! shouldConvertToXml)
                        return false;
                    bConvertedToXml = true;
                    doc.GenerateXmlDocument();
                    fileName = ConvertConllToXmlFileName(fileName);
                    doc.WriteXmlDoc(fileName);
                }
            }

            //
            // Proceed with the save
            //
            sentOrig.PrepareToSave(sent);

            // PrepareToSave was just handed the working copy, so the original sentence carries the
            // edits; only the sentence with this id is then written, in the document's own format.
            string idToSave = sentOrig.id;
            if (doc.isConllDoc)
                doc.SaveOneSentenceToConll(fileName, idToSave);
            else
                doc.SaveOneSentenceToXml(fileName, idToSave);

            // Dirty is cleared only after the write call returns; if the write throws, the form
            // stays dirty.
            ClearDirty();

            if (bConvertedToXml)
                MainForm.g_MainForm.OnSaveAs(fileName);
           
            MainForm.g_MainForm.OnSentenceSaved();
 
            return true;
        }

        //***************************************************************************
        //***************************************************************************
        //
        // XML writer that writes spaces as empty elements
        //
        //***************************************************************************
        //***************************************************************************

        class XmlWriterWrapper : System.Xml.XmlWriter
        {
            /// <summary>
            /// Passes each call on to the wrapped writer w. With a null w the write calls do
            /// nothing, LookupPrefix, Settings and XmlLang return null, WriteState returns Error
            /// and XmlSpace returns Default. Subclasses override single calls to change the output.
            /// </summary>
            protected System.Xml.XmlWriter w;

            public XmlWriterWrapper(System.Xml.XmlWriter w_)
            {
                w = w_;
            }
            public override void WriteStartDocument()
            {
                if (w != null) w.WriteStartDocument();
            }
            public override void WriteStartDocument(bool b)
            {
                if (w != null) w.WriteStartDocument(b);
            }
            public override void WriteEndDocument()
            {
                if (w != null) w.WriteEndDocument();
            }
            public override void WriteDocType(string s1, string s2, string s3, string s4)
            {
                if (w != null) w.WriteDocType(s1, s2, s3, s4);
            }
            public override void WriteStartElement(string s1, string s2, string s3)
            {
                if (w != null) w.WriteStartElement(s1, s2, s3);
            }
            public override void WriteEndElement()
            {
                if (w != null) w.WriteEndElement();
            }
            public override void WriteFullEndElement()
            {
                if (w != null) w.WriteFullEndElement();
            }
            public override void WriteStartAttribute(string s1, string s2, string s3)
            {
                if (w != null) w.WriteStartAttribute(s1, s2, s3);
            }
            public override void WriteEndAttribute()
            {
                if (w != null) w.WriteEndAttribute();
            }
            public override void WriteCData(string s)
            {
                if (w != null) w.WriteCData(s);
            }
            public override void WriteComment(string s)
            {
                if (w != null) w.WriteComment(s);
            }
            public override void WriteProcessingInstruction(string s1, string s2)
            {
                if (w != null) w.WriteProcessingInstruction(s1, s2);
            }
            public override void WriteEntityRef(string s)
            {
                if (w != null) w.WriteEntityRef(s);
            }
            public override void WriteCharEntity(char c)
            {
                if (w != null) w.WriteCharEntity(c);
            }
            public override void WriteWhitespace(string s)
            {
                if (w != null) w.WriteWhitespace(s);
            }
            public override void WriteString(string s)
            {
                if (w != null) w.WriteString(s);
            }
            public override void WriteSurrogateCharEntity(char c1, char c2)
            {
                if (w != null) w.WriteSurrogateCharEntity(c1, c2);
            }
            public override void WriteChars(char[] ca, int i1, int i2)
            {
                if (w != null) w.WriteChars(ca, i1, i2);
            }
            public override void WriteRaw(char[] ca, int i1, int i2)
            {
                if (w != null) w.WriteRaw(ca, i1, i2);
            }
            public override void WriteRaw(string s)
            {
                if (w != null) w.WriteRaw(s);
            }
            public override void WriteBase64(byte[] ba, int i1, int i2)
            {
                if (w != null) w.WriteBase64(ba, i1, i2);
            }
            public override void Close()
            {
                if (w != null) w.Close();
            }
            public override void Flush()
            {
                if (w != null) w.Flush();
            }
            public override string LookupPrefix(string s)
            {
                if (w != null) return w.LookupPrefix(s); else return null;
            }
            public override System.Xml.XmlWriterSettings Settings
            {
                get { if (w != null) return w.Settings; else return null; }
            }
            public override System.Xml.WriteState WriteState
            {
                get { if (w != null) return w.WriteState; else return System.Xml.WriteState.Error; }
            }
            public override string XmlLang
            {
                get { if (w != null) return w.XmlLang; else return null; }
            }
            public override System.Xml.XmlSpace XmlSpace
            {
                get { if (w != null) return w.XmlSpace; else return System.Xml.XmlSpace.Default; }
            }
        }

        /// <summary>
        /// Changes how elements named S are written: after an S start element, null or empty
        /// strings are dropped and the next full end element is written in short form, so an empty
        /// S comes out as &lt;S /&gt; rather than &lt;S&gt;&lt;/S&gt;. Every overridden call
        /// flushes.
        /// </summary>
        class TMyXmlWriterWrapper : XmlWriterWrapper
        {
            /// <summary>
            /// True from the start of an S element until the next full end element, which clears
            /// it.
            /// </summary>
            bool inSpace;
            public TMyXmlWriterWrapper(System.Xml.XmlWriter w_)
                : base(w_)
            {
                inSpace = false;
            }

            public override void WriteStartElement(string prefix, string localName, string ns)
            {
                // Calls w directly, so this subclass needs a non-null inner writer.
                w.WriteStartElement(prefix, localName, ns);
                if (localName == "S")
                    inSpace = true;
                Flush();
            }

            public override void WriteString(string s)
            {
                if (inSpace && (s == null || s == "")) { }
                else base.WriteString(s);
                Flush();
            }
            public override void WriteFullEndElement()
            {
                if (inSpace)
                {
                    // WriteEndElement lets the inner writer close the element in short form when
                    // it has no content.
                    WriteEndElement();
                    inSpace = false;
                }
                else
                    base.WriteFullEndElement();
                Flush();
            }
        }



        //********************************************************************
        //
        // Error reporting
        //
        //********************************************************************
        void ExclaimBox(string text, string title)
        {
            MessageBox.Show(this, text, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }


        //********************************************************************
        //
        // Adding of new chunks
        //
        //********************************************************************
        void UnselectWords(List<string> tempSelectedWords)
        {
            // Undoes the temporary selection AddChunk makes: each listed word id is deselected;
            // null, empty and unknown ids are skipped, and a null list does nothing.
            if (tempSelectedWords == null)
                return;
            foreach (string curWordId in tempSelectedWords)
            {
                if (curWordId == null || curWordId == "")
                    continue;
                TWordInSentence2 wis = sent.GetWordById(curWordId, false);
                if (wis == null)
                    continue;
                wis.selected = false;
            }
        }

        /// <summary>
        /// Moves the type to the front of recentlyUsedTypes, dropping any earlier entry: [A, B, C]
        /// with B gives [B, A, C]. The split button colors are then repainted so the new front type
        /// is highlighted.
        /// </summary>
        void SetMostRecentlyUsed(string type)
        {
            if (recentlyUsedTypes == null)
                recentlyUsedTypes = new List<string>();
            if (recentlyUsedTypes.Contains(type))
                recentlyUsedTypes.Remove(type);
            recentlyUsedTypes.Insert(0, type);
            SetDropDownBackColors();
        }


        /// <summary>
        /// Adds a chunk of the given type and subtype from the selected words, or retypes existing
        /// chunks. The type's overlap rule and contiguity flag from the settings decide whether the
        /// chunk is refused, widened, merged with an existing one or added beside others. When the
        /// Add toggle is off and the selection names existing chunks, those are relabelled instead.
        /// A type the settings do not know counts as non-overlapping and not contiguous.
        /// </summary>
        void AddChunk(string chunkType, string chunkSubType)
        {
            TChunkType2 chunkTypeInfo = TSaveSettings2.settings.GetChunkType(chunkType);
            TChunkOverlap chunkOverlap = (chunkTypeInfo == null ? TChunkOverlap.None : chunkTypeInfo.overlap);
            bool contiguous = (chunkTypeInfo == null ? false : chunkTypeInfo.contiguous);

            // tbbAddChunk checked means a new chunk is always added; unchecked allows existing
            // chunks to be modified.
            bool addChunk = tbbAddChunk.Checked;
            SetMostRecentlyUsed(chunkType);

            // Checks the chosen subtype in this type's button menu and unchecks the other items.
            ToolStripSplitButton ts = (tbbByChunkType == null || !tbbByChunkType.ContainsKey(chunkType) ? null : tbbByChunkType[chunkType]);
            if (ts != null)
            {
                foreach (ToolStripItem item in ts.DropDownItems)
                {
                    if (item.Tag == null || !(item is ToolStripMenuItem))
                        continue;
                    TChunkTag tag = (TChunkTag)item.Tag;
                    bool check = (tag.type == chunkType && tag.subType == chunkSubType);
                    ((ToolStripMenuItem)item).Checked = check;
                    if (check)
                        ts.Text = (chunkTypeInfo == null ? chunkType : chunkTypeInfo.typeName);
                }
            }

            bool bModifyOld = false;

            int nSelectedWords = 0;
            int nSelectedChunks = 0;
            List<TChunk2> selectedChunks = new List<TChunk2>();
            // Only laid-out chunks count, so selected chunks of hidden levels are ignored.
            foreach (TChunk2 chunk in sent.chunks)
            {
                if (!chunk.isLaidOut)
                    continue;
                if (chunk.selected)
                {
                    nSelectedChunks++;
                    selectedChunks.Add(chunk);
                }
            }
            foreach (TWordInSentence2 word in sent.words)
            {
                if (word.selected)
                    nSelectedWords++;
            }

            //
            // Special cases:
            //
            if (nSelectedWords == 0 && nSelectedChunks >= 1)
            {
                // Only chunks and no words selected: the selected chunks are the ones to modify.
                bModifyOld = true;
            }
            else if (nSelectedChunks == 0 && nSelectedWords > 0 && chunkOverlap == TChunkOverlap.None)
            {
                System.Diagnostics.Debug.Assert(selectedChunks.Count == 0);

                selectedChunks.Clear();
                // With only words selected under the no-overlap rule, this looks for a single
                // laid-out chunk of the type that holds them. matchStatus is 0 while none is
                // found, 1 once one chunk id is found, 2 when a second id of this type turns up,
                // and -1 when a word's chunk list lacks the found id; 2 and -1 never change back.
                // Words w1 and w2 both in c5 leave 1 and c5 is modified; w1 in c5 and w2 in c6
                // give 2.
                string matchingChunkId = "";
                int matchStatus = 0;
                foreach (TWordInSentence2 word in sent.words)
                {
                    if (!word.selected)
                        continue;

                    //
                    // Check if the word is in a chunk of the required type
                    //
                    List<string> chunks = sent.GetChunksOfWord(word);
                    foreach (string chunkId in chunks)
                    {
                        TChunk2 chunk = sent.GetChunk(chunkId);
                        if (chunk != null && chunk.type == chunkType && chunk.isLaidOut)
                        {
                            if (matchStatus == 0)
                            {
                                matchingChunkId = chunkId;
                                matchStatus = 1;
                            }
                            else if (matchStatus == 1)
                            {
                                if (matchingChunkId != chunkId)
                                    matchStatus = 2;
                            }
                        }

                        if (matchStatus == 1 && !chunks.Contains(matchingChunkId))
                            matchStatus = -1;
                    }
                }
                if (matchStatus == 1)
                {
                    //
                    // Found a new chunk
                    //
                    bModifyOld = true;
                    selectedChunks.Add(sent.GetChunk(matchingChunkId));
                }
            }

            //
            // More special cases
            //
            if (bModifyOld && selectedChunks.Count > 0 && !addChunk)
            {
                // Retype path: the selected or matched chunks take the new type and subtype,
                // whatever type they had, and no words are added or removed.
                foreach (TChunk2 chunk in selectedChunks)
                {
                    chunk.type = chunkType;
                    chunk.subType = chunkSubType;
                }
                SetMostRecentlyUsed(chunkType);
                SetDirty();
                RefreshNow();
                return;
            }

            //
            // Make List of the words that are to comprise the chunk.
            // Memorize previously selected words in a temporary collection
            // so that they can be de-selected if anything goes wrong
            //
            List<string> tempSelectedWords = new List<string>();
            // Words of selected chunks become selected too, so a new chunk can be built from
            // chunks; they go into tempSelectedWords so the early exits below can deselect them
            // again. Words already selected and punctuation are left out.
            foreach (TChunk2 chunk in sent.chunks)
            {
                if (! chunk.selected || chunk.words == null)
                    continue;
                foreach (string curWordId in chunk.words)
                {
                    TWordInSentence2 curWord = sent.GetWordById(curWordId, false);
                    if (curWord == null || curWord.selected || curWord.isPunctuation)
                        continue;
                    tempSelectedWords.Add(curWordId);
                    curWord.selected = true;
                }
            }

            List<string> wordsInChunk = new List<string>();

            bool punctuationSelected = false;
            int wordIdxMin = -1;
            int wordIdxMax = -1;
            // Collects the selected non-punctuation words in sentence order with the first and
            // last index; selected punctuation is only noted, for the message below.
            for (int wordIdx = 0; wordIdx < sent.words.Count; wordIdx++)
            {
                TWordInSentence2 w = sent.words[wordIdx];
                if (!w.selected)
                    continue;
                if (w.isPunctuation)
                {
                    punctuationSelected = true;
                }
                else
                {
                    wordsInChunk.Add(w.id);
                    if (wordIdxMin < 0)
                        wordIdxMin = wordIdx;
                    wordIdxMax = wordIdx;
                }
            }

            // The selection is contiguous when every non-punctuation word between the first and
            // last selected one is selected; punctuation gaps do not count. With words 2 and 5
            // selected and word 3 not, it is not contiguous; if word 3 is punctuation and 4 is
            // selected, it is.
            bool contigNewChunk = true;
            if (wordIdxMin >= 0)
                for (int wordIdx = wordIdxMin; wordIdx <= wordIdxMax; wordIdx++)
                {
                    TWordInSentence2 w = sent.words[wordIdx];
                    if (w.isPunctuation)
                        continue;
                    if (!w.selected)
                    {
                        contigNewChunk = false;
                        break;
                    }
                }

            // No usable word: in Add mode the user is told so; otherwise only the subtype check
            // marks are set again.
            if (wordIdxMin < 0)
            {
                if (addChunk)
                    ExclaimBox("First, select the words that compose the new chunk." + (punctuationSelected ? "  Punctuation may not be part of a chunk." : ""),
                        "Add new chunk");
                else
                {
                    ts = (tbbByChunkType.ContainsKey(chunkType) ? tbbByChunkType[chunkType] : null);
                    if (ts == null)
                        return;
                    foreach (ToolStripItem item in ts.DropDownItems)
                    {
                        if (item.Tag == null || !(item is ToolStripMenuItem))
                            continue;
                        TChunkTag tag = (TChunkTag)item.Tag;
                        ((ToolStripMenuItem)item).Checked = (tag.type == chunkType && tag.subType == chunkSubType);
                    }
                }
                return;
            }

            //
            // First, check: If the chunk type is a contiguous one and there are holes, it is not permitted
            //
            //
            if (contiguous && !contigNewChunk)
            {
                // For contiguous types, after confirmation the gap words are selected and added to
                // the chunk, and the form is marked dirty and redrawn right away.
                if (MessageBox.Show(this, string.Format("Chunks on this level (\"{0}\") must be contiguous. Are you sure you want to proceed with adding this chunk?  If yes, additional words will automatically be selected to make the chunk contiguous.", chunkType),
                                                      "Add new chunk", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) != DialogResult.Yes)
                    return;
                for (int wordIdx = wordIdxMin; wordIdx <= wordIdxMax; wordIdx++)
                {
                    TWordInSentence2 w = sent.words[wordIdx];
                    if (w.selected || w.isPunctuation)
                        continue;
                    w.selected = true;
                    wordsInChunk.Add(w.id);
                }
                SetDirty();
                RefreshNow();
            }


            //
            // Check whether there are already chunks on the same level
            //
            // Case 1: none of them intersect the new chunk (do the angels sing?)
            // Case 2: all of them intersect the new chunk, and chunkOverlap == TChunkOverlap.None (not permitted)
            // Case 3: some of them intersect the new chunk but not all of them, and chunkOverlap != TChunkOverlap.Any (not permitted)
            // Case 4: all labeled chunks intersect the new chunk, and chunkOverlap == TChunkOverlap.Any (if contigNewChunk == true do the angels sing, otherwise ask)
            // Case 5: all of them intersect the new chunk, and contigNewChunk == true
            /// Case 6: none of them intersect the new chunk, BUT the new chunk composes an already existing chunk
            //
            bool anySameLevel = false;          // Case 2, 4
            // Flags gathered over existing chunks of the same type: anySameLevel when any shares a
            // word; selOverlapsOtherSameLevel when one shares some words but neither contains the
            // other; selDoesNotOverlapOtherSameLevel cleared when, for contiguous types, a sharing
            // chunk reaches past the selection on both sides; selDuplicateIndices for chunks with
            // exactly the selected words.
            bool selOverlapsSameLevel = false;      // Case 4, 5, 6
            bool selOverlapsOtherSameLevel = false; // Case 3, 5
            bool selDoesNotOverlapOtherSameLevel = true;
            List<int> selDuplicateIndices = new List<int>();  // Case 5, 6

            for (int chunkIdx = 0; chunkIdx < sent.chunks.Count; chunkIdx++)
            {
                TChunk2 curChunk = sent.chunks[chunkIdx];
                if (curChunk.type != chunkType)
                    continue;
                List<string> commonWordsInChunk = new List<string>();
                // idxMin is the index of the chunk's first listed word that is found and idxMax
                // that of its last, which is the chunk's span when its ids are stored in sentence
                // order.
                int idxMin = -1, idxMax = -1;
                foreach (string curWordId in curChunk.words)
                {
                    if (wordsInChunk.Contains(curWordId))
                        commonWordsInChunk.Add(curWordId);
                    int idxThis = sent.GetWordIndex(curWordId, false);
                    if (idxThis < 0)
                        continue;
                    idxMax = idxThis;
                    if (idxMin < 0)
                        idxMin = idxThis;
                }
                if (commonWordsInChunk.Count > 0)
                {
                    anySameLevel = true;
                    // Partial overlap example: selection {1,2,3} and chunk {3,4} share one word,
                    // fewer than both sizes, so it is flagged; selection {1,2} inside chunk
                    // {1,2,3} is containment and is not.
                    if (commonWordsInChunk.Count != wordsInChunk.Count &&
                        commonWordsInChunk.Count != curChunk.words.Count)
                        selOverlapsOtherSameLevel = true;
                    if (contiguous)
                        if (idxMin < wordIdxMin && wordIdxMax < idxMax)
                            selDoesNotOverlapOtherSameLevel = false;
                }
                // Equal to both the selection's size and the chunk's size means the chunk holds
                // exactly the selected words.
                if (commonWordsInChunk.Count == wordsInChunk.Count &&
                    commonWordsInChunk.Count == curChunk.words.Count)
                {
                    selOverlapsSameLevel = true;
                    selDuplicateIndices.Add(chunkIdx);
                }
            }

            // No-overlap rule: a chunk enclosing the selection is refused, an exact duplicate may
            // only have its subtype changed, and any other overlap is settled by taking the
            // selected words out of the existing chunks.
            if (chunkOverlap == TChunkOverlap.None && anySameLevel)
            {
                if (!selDoesNotOverlapOtherSameLevel)
                {
                    ExclaimBox(string.Format("Chunks on this level (\"{0}\") are not allowed to overlap.", chunkType),
                        "Add new chunk");
                    UnselectWords(tempSelectedWords);
                    return;
                }
                if (selDuplicateIndices.Count > 0)
                {
                    if (MessageBox.Show(this, string.Format("The selected words already compose a chunk on this level (\"{0}\") and you may not add another one.  Do you want to change the existing chunk?", chunkType),
                                                      "Add new chunk", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) != DialogResult.Yes)
                    {
                        UnselectWords(tempSelectedWords);
                        return;
                    }
                    // The first duplicate takes the new subtype and becomes the only selection; no
                    // chunk is added.
                    TChunk2 chunk = sent.chunks[selDuplicateIndices[0]];
                    System.Diagnostics.Trace.Assert(chunk.type == chunkType);
                    chunk.subType = chunkSubType;
                    sent.UnselectAll();                    
                    chunk.selected = true;
                    SetDirty();                    
                    RefreshNow();
                    return;
                }
                // Under the no-overlap rule, the selected words are removed from every other chunk of
                // this level before the new chunk is added. RemoveUnusedChunks later drops any chunk
                // left empty.
                for (int wordIdx = wordIdxMin; wordIdx <= wordIdxMax; wordIdx++)
                {
                    TWordInSentence2 w = sent.words[wordIdx];
                    if (! w.selected || w.isPunctuation)
                        continue;
                    foreach (TChunk2 c in sent.chunks)
                        if (c.type == chunkType)
                            c.words.Remove(w.id);
                }
            }
            else if (chunkOverlap == TChunkOverlap.Nested)
            {
                // Nested rule: partial overlap is refused; containment either way is allowed, and
                // an exact duplicate needs confirmation.
                if (selOverlapsOtherSameLevel)
                {
                    ExclaimBox(string.Format("Chunks on this level (\"{0}\") may overlap only if one is contained within the other.", chunkType),
                        "Add new chunk");
                    UnselectWords(tempSelectedWords);
                    return;
                }
                if (selOverlapsSameLevel)
                    if (MessageBox.Show(this, string.Format("The selected words already compose a chunk on this level (\"{0}\").  Are you sure you want to add another one?", chunkType),
                                                       "Add new chunk", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) != DialogResult.Yes)
                    {
                        UnselectWords(tempSelectedWords);
                        return;
                    }
            }
            else if (chunkOverlap == TChunkOverlap.Any)
            {
                // Any-overlap rule: only an exact duplicate asks for confirmation.
                if (selOverlapsSameLevel)  /* this means that all the words in the current chunk are also in some other chunk */
                    if (MessageBox.Show(this, string.Format("The selected words already compose a chunk on this level (\"{0}\").  Are you sure you want to add another one?", chunkType),
                                                       "Add new chunk", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) != DialogResult.Yes)
                    {
                        UnselectWords(tempSelectedWords);
                        return;
                    }
            }

            //
            // If we got this far, then add the chunk!
            //
            TChunk2 newChunk = new TChunk2(sent.GenNewChunkId(), chunkType, chunkSubType);
            newChunk.selected = true;
            // The new chunk takes every selected non-punctuation word in sentence order, including
            // gap words and the words of selected chunks added above.
            foreach (TWordInSentence2 w in sent.words)
            {
                if (! w.selected || w.isPunctuation)
                    continue;
                newChunk.words.Add(w.id);
            }
            if (selDuplicateIndices.Count > 0)
            {
                //
                // This code justs ensures that the subchunk/superchunk relation are properly updated when a new chunk of the same type is added along with any of the existing ones.
                //
                sent.SortChunksTopologically(selDuplicateIndices, 0, selDuplicateIndices.Count - 1);
                // After SortChunksTopologically runs over the duplicate indices, the last selected
                // duplicate in that list becomes the new chunk's subChunk, and any chunk that had
                // it as subChunk now points to the new chunk, so X→D becomes X→new→D.
                TChunk2 lastDuplicateChunk = null;
                foreach (int chunkIdx in selDuplicateIndices)
                {
                    TChunk2 curChunk = sent.chunks[chunkIdx];
                    if (curChunk.selected)
                    {
                        newChunk.subChunk = curChunk.id;
                        lastDuplicateChunk = curChunk;
                    }
                }
                if (lastDuplicateChunk != null)
                {
                    //
                    // Update subChunk/superChunk relations
                    //
                    foreach (TChunk2 c in sent.chunks)
                        if (c.subChunk == lastDuplicateChunk.id)
                            c.subChunk = newChunk.id;
                }
            }
            sent.chunks.Add(newChunk);
            sent.RemoveUnusedChunks();

            // The new chunk ends up as the only selection, which also drops the temporary word
            // selection.
            sent.UnselectAll();
            newChunk.selected = true;

            SetDirty();
            RefreshNow();
        }


        //***************************************************************************
        //***************************************************************************
        //
        // Deleting selected chunks and links
        //
        //***************************************************************************
        //***************************************************************************

        void Delete()
        {
            // Refuses with a message when any word is selected; otherwise removes selected
            // laid-out links, then selected laid-out chunks, and marks the form dirty even when
            // nothing matched.
            foreach (TWordInSentence2 i in sent.words)
                if (i.selected)
                {
                    MessageBox.Show(this, "Words may not be deleted.", "Delete", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

            for (int iLink = 0; iLink < sent.links.Count; iLink++)
            {
                if (sent.links[iLink].isLaidOut && sent.links[iLink].selected)
                {
                    sent.links.RemoveAt(iLink);
                    // Stepping the index back after RemoveAt keeps the next item, which moved into
                    // this slot, from being skipped; the chunk loop below does the same.
                    iLink--;
                }
            }
            for (int iChunk = 0; iChunk < sent.chunks.Count; iChunk++)
            {
                if (sent.chunks[iChunk].isLaidOut && sent.chunks[iChunk].selected)
                {
                    string cid = sent.chunks[iChunk].id;
                    // When FindSuperChunk returns a chunk for the deleted one, that chunk's
                    // subChunk is replaced by the deleted chunk's subChunk, so a chain A, B, C
                    // with B deleted becomes A, C.
                    TChunk2 superChunk = sent.FindSuperChunk(cid);
                    if (superChunk != null)
                        superChunk.subChunk = sent.chunks[iChunk].subChunk;
                    sent.chunks.RemoveAt(iChunk);
                    iChunk--;
                }
            }

            SetDirty();
            RefreshNow();
        }


        /// <summary>
        /// Returns the Tag of the split button for the most recently used link level that is shown
        /// above or below, or null when no shown level is in the list.
        /// </summary>
        TLinkTag GetMostRecentLinkTag()
        {
            foreach (string type in recentlyUsedTypes)
            {
                if (type != upperLinkType && type != lowerLinkType)
                    continue;
                TLinkTag ret = (TLinkTag)((type == upperLinkType ? tbbAddUpperLinkMenu : tbbAddLowerLinkMenu).Tag);
                return ret;
            }
            return null;
        }

        //********************************************************************
        //
        // Layout
        //
        //********************************************************************
        void RefreshNow()
        {
            // Recomputes the layout for the current window size and zoom, decides which scroll
            // bars are needed, sizes the picture box and bars, and repaints. With the designer's
            // 1073 by 592 client, 22-pixel status bar, 8-pixel left border and picture box top of
            // 32, the view starts at 1057 by 530 pixels; neither side goes below 20.
            int cxBorder = pbMain.Left;
            // The vertical bar's width is used as the thickness of either bar when room is taken
            // for it.
            int cyFixedHigh = sbMain.Width;
            int cxPbMain0 = Math.Max(20, ClientSize.Width - 2 * cxBorder);
            int cyPbMain0 = Math.Max(20, ClientSize.Height - statusMain.Height - cxBorder - pbMain.Top);

            //
            // Set scroll bar sizes and ranges and determine picturebox giving complete coverage
            //
            int cxTmp = (int)(cxPbMain0 * zoomCoef);
            // The layout area in layout units is the view size times zoomCoef: at level 2, 1057 by
            // 530 pixels give 1278 by 641.
            int cyTmp = (int)(cyPbMain0 * zoomCoef);
            int xMaxLayout, yMaxLayout;
            bool showRightHandScrollBar = false, showBottomScrollBar = false;

            //
            // We might be changing the dimensions of the scroll bars many times.  
            // We memorize the ones that may be changed (just to avoid flickering 
            // because of unnecessary resizes).
            //

            if (sent == null)
            {
                xMaxLayout = 0;
                yMaxLayout = 0;
                showRightHandScrollBar = false;
                showBottomScrollBar = false;
            }
            else
            {
                // A new layouter is built only when the area changes or forceNewLayouter is set;
                // otherwise Set passes the current display options to the existing one.
                if (layouter == null || layouter.width != cxTmp || layouter.height != cyTmp || forceNewLayouter)
                    layouter = new TSentenceLayouter2(cxTmp, cyTmp, GetWordFont(), pbMain.CreateGraphics(), null,
                        upperLinkType, lowerLinkType, displayedChunkTypes, GetShowLemmas(), GetShowAna(), GetShowUpos(), eyeAbove, eyeBelow, null, null);
                forceNewLayouter = false;
                layouter.Set(upperLinkType, lowerLinkType, displayedChunkTypes, GetShowLemmas(), GetShowAna(), GetShowUpos(), eyeAbove, eyeBelow, null, null);

                layouter.Layout(sent);

                xMaxLayout = layouter.xMaxUsed;
                yMaxLayout = layouter.yMaxUsed;

                //
                // Horizontal scrolling needed?
                //
                if (xMaxLayout > cxTmp)
                {
                    // A horizontal bar takes its thickness off the view's height, and a vertical
                    // bar takes it off the width.
                    showBottomScrollBar = true;
                    cyPbMain0 = Math.Max(20, cyPbMain0 - cyFixedHigh);
                }
                //
                // Vertical scrolling needed?
                //
                if (yMaxLayout > cyTmp)
                {
                    showRightHandScrollBar = true;
                    cxPbMain0 = Math.Max(20, cxPbMain0 - cyFixedHigh);
                }

                //
                // Horizontal scrolling needed?
                //
                if (xMaxLayout > cxPbMain0 * zoomCoef && !showBottomScrollBar)
                {
                    // Second pass: a bar added above shrinks the view, which may now make the
                    // other direction overflow too; this test uses the reduced size times
                    // zoomCoef.
                    showBottomScrollBar = true;
                    cyPbMain0 = Math.Max(20, cyPbMain0 - cyFixedHigh);
                }
                //
                // Vertical scrolling needed?
                //
                if (yMaxLayout > cyPbMain0 * zoomCoef && !showRightHandScrollBar)
                {
                    showRightHandScrollBar = true;
                    cxPbMain0 = Math.Max(20, cxPbMain0 - cyFixedHigh);
                }

                //
                // If extra scroll bars were added, the picture box size grew beyond the
                // "threshold".  Relayout is then necessary.
                //
                if (showRightHandScrollBar || showBottomScrollBar)
                {
                    // With any bar shown, the layout is redone for the reduced area and its new
                    // extent feeds the scroll ranges.
                    cxTmp = (int)(cxPbMain0 * zoomCoef);
                    cyTmp = (int)(cyPbMain0 * zoomCoef);
                    layouter = new TSentenceLayouter2(cxTmp, cyTmp, GetWordFont(), layouter.g, null,
                        upperLinkType, lowerLinkType, displayedChunkTypes, GetShowLemmas(), GetShowAna(), GetShowUpos(), eyeAbove, eyeBelow, null, null);
                    layouter.Layout(sent);
                    xMaxLayout = layouter.xMaxUsed;
                    yMaxLayout = layouter.yMaxUsed;
                }
            }

            //
            // Set scroll bar parameters
            //
            VScrollBar sbR = sbMain;
            if (sbR.Visible != showRightHandScrollBar)
                sbR.Visible = showRightHandScrollBar;
            if (sbBottom.Visible != showBottomScrollBar)
                sbBottom.Visible = showBottomScrollBar;

            int cxPbMain = cxPbMain0;
            int cyPbMain = cyPbMain0;

            //
            // Set the size and position for sbMain
            // 
            if (pbMain.Width != cxPbMain)
                pbMain.Width = cxPbMain;
            if (pbMain.Height != cyPbMain)
                pbMain.Height = cyPbMain;

            if (showRightHandScrollBar)
            {
                if (sbR.Left != pbMain.Left + cxPbMain)
                    sbR.Left = pbMain.Left + cxPbMain;
                if (sbR.Height != cyPbMain)
                    sbR.Height = cyPbMain;

                // Arrow step is one bar thickness and page step the view height less one
                // thickness, both in layout units: at zoom 1 with a 530-pixel view and a 16-pixel
                // bar they are 16 and 514.
                int smallChange = (int)(sbR.Width * zoomCoef);
                int largeChange = (int)((cyPbMain - sbR.Width) * zoomCoef);
                if (sbR.SmallChange != smallChange)
                    sbR.SmallChange = smallChange;
                if (sbR.LargeChange != largeChange)
                    sbR.LargeChange = largeChange;
                // The position is pulled back so the view does not pass the end of the layout:
                // with yMaxLayout 800 and a page of 514, a value of 400 becomes 286.
                int newSbRValue = Math.Min(sbR.Value, Math.Max(0, yMaxLayout - sbR.LargeChange));
                if (newSbRValue != sbR.Value)
                    sbR.Value = newSbRValue;
                if (sbR.Maximum != yMaxLayout)
                    sbR.Maximum = yMaxLayout;
            }
            else
            {
                // Without a bar the offset returns to 0, so drawing starts at the top.
                sbR.Value = 0;
                sbR.Maximum = 0;
            }

            //
            // Set the size and position for sbBottom
            // 
            if (showBottomScrollBar)
            {
                // The bottom bar gets the same treatment along the width: arrow step one bar
                // height, page step the view width less one bar height, and the value pulled back
                // within the layout.
                if (sbBottom.Top != pbMain.Top + cyPbMain)
                    sbBottom.Top = pbMain.Top + cyPbMain;
                if (sbBottom.Width != cxPbMain)
                    sbBottom.Width = cxPbMain;
                int smallChange = (int)(sbBottom.Height * zoomCoef);
                int largeChange = (int)((cxPbMain - sbBottom.Height) * zoomCoef);
                if (sbBottom.SmallChange != smallChange)
                    sbBottom.SmallChange = smallChange;
                if (sbBottom.LargeChange != largeChange)
                    sbBottom.LargeChange = largeChange;
                int newSbBottomValue = Math.Min(sbBottom.Value, Math.Max(0, xMaxLayout - sbBottom.LargeChange));
                if (newSbBottomValue != sbBottom.Value)
                    sbBottom.Value = newSbBottomValue;
                if (sbBottom.Maximum != xMaxLayout)
                    sbBottom.Maximum = xMaxLayout;
            }
            else
            {
                sbBottom.Value = 0;
                sbBottom.Maximum = 0;
            }

            //
            // Reposition floating form for chunk type and link type prefix
            //
            if (hintWnd != null && hintWnd.Visible)
                hintWnd.Reposition();

            //
            // Force redraw
            // 
            pbMain.Invalidate();
            // Drawing straight away, besides invalidating, lets a drag show the change without
            // waiting for a paint message. Before the constructor has made the layouter (a resize
            // while the form scales itself) there is nothing to draw yet.
            if (layouter != null)
                using (Graphics g = pbMain.CreateGraphics())
                    RenderPbMain(g);
        }

        /// <summary>
        /// True only when at least one word is selected and every selected word is bold.
        /// </summary>
        bool AreAllSelectedWordsBold()
        {
            int count = 0;
            foreach (TWordInSentence2 w in sent.words)
            {
                if (!w.selected)
                    continue;
                count++;
                if (!w.bold)
                    return false;
            }
            return (count > 0);
        }

        void BoldWords()
        {
            // Toggles the selection as a group: if all selected words are bold they all lose bold,
            // otherwise all become bold, so a mixed selection turns fully bold.
            bool areAnySelectedWordsBold = AreAllSelectedWordsBold();
            foreach (TWordInSentence2 w in sent.words)
                if (w.selected)
                    w.bold = (!areAnySelectedWordsBold);
            RefreshNow();
            ResetTbbBoldWords();
        }

        void ResetTbbBoldWords()
        {
            // Keeps the bold button's check in step with the selection; called after selection or
            // bold changes.
            tbbBoldWords.Checked = AreAllSelectedWordsBold();
        }

        //********************************************************************
        //
        // Button handling
        //
        //********************************************************************
        void tbbAddChunkWithType_Click(object sender, EventArgs e)
        {
            // Runs AddChunk with the type and subtype from the sender's TChunkTag, whether a
            // toolbar button or a menu item sent the click; other senders and missing tags do
            // nothing.
            if (sender == null)
                return;
            TChunkTag tag = null;
            if (sender is ToolStripButton)
            {
                ToolStripButton tbb = (ToolStripButton)sender;
                tag = (TChunkTag)tbb.Tag;
            }
            else if (sender is ToolStripMenuItem)
            {
                ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;
                tag = (TChunkTag)tsmi.Tag;
            }
            if (tag != null)
                AddChunk(tag.type, tag.subType);
        }


        void tbbMain_Click(object sender, EventArgs e)
        {
            // Shared handler for the designer toolbar buttons, told apart by reference; the cast
            // relies on every item wired to it being a ToolStripButton, which holds for the
            // designer wiring.
            ToolStripButton tbb = (ToolStripButton)sender;

            if (tbb == tbbSave)
            {
                Save(fileName);
            }
            else if (tbb == tbbSaveAs)
            {
                SaveAs();
            }
            else if (tbb == tbbAddChunk)
            {
            }
            else if (tbb == tbbDelete)
            {
                Delete();
            }
            else if (tbb == tbbRelabel)
            {
            }
            else if (tbb == tbbBoldWords)
            {
                BoldWords();
            }
            else if (tbb == tbbShowAna || tbb == tbbShowLemma || tbb == tbbShowUpos)
            {
                // Display toggles need only a repaint, because RenderPbMain passes the current
                // flags to the layouter.
                pbMain.Invalidate();
                pbMain.Refresh();
            }
            else if (tbb == tbbPageSetup)
            {
                // Page and printer settings live in Globalno, shared across editors, and change
                // only when the dialog returns OK.
                dlgPageSetup.PageSettings = Globalno.pageSettings;
                dlgPageSetup.PrinterSettings = Globalno.printerSettings;
                if (dlgPageSetup.ShowDialog(this) == DialogResult.OK)
                {
                    Globalno.printerSettings = dlgPageSetup.PrinterSettings;
                    Globalno.pageSettings = dlgPageSetup.PageSettings;
                }
            }
            else if (tbb == tbbPrint)
            {
                dlgPrint.PrinterSettings = Globalno.printerSettings;
                if (dlgPrint.ShowDialog(this) == DialogResult.OK)
                {
                    Globalno.printerSettings = dlgPrint.PrinterSettings;
                    printDoc.PrinterSettings = Globalno.printerSettings;
                    printDoc.DefaultPageSettings = Globalno.pageSettings;
                    printDoc.Print();
                }
            }
            else
            {
                // Remaining buttons act as mode buttons: the clicked one stays checked and any
                // link being added or word drag in progress is dropped.
                if (!tbb.Checked)
                {
                    tbb.Checked = true;
                }
                SetStatus();
                RefreshNow();
                addLinkPhase = 0;
                addLinkFrom = -1;
                addLinkTo = -1;
                isWordDrag = false;
            }
        }

        void pbMain_MouseClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Resizing the picture box repaints it at once rather than waiting for a paint message.
        /// </summary>
        void pbMain_Resize(object sender, EventArgs e)
        {
            pbMain.Invalidate();
            pbMain.Refresh();
        }

        //******************************************************************************
        //
        // Transformations
        //
        //******************************************************************************
        int GetYScrollOfs()
        {
            // The bar value limited to between 0 and the layout height less one page: with a
            // layout 800 high and a page of 514, any value above 286 gives 286.
            return Math.Max(0, Math.Min(sbMain.Value, layouter.yMaxUsed - sbMain.LargeChange));
        }

        int GetXScrollOfs()
        {
            return Math.Max(0, Math.Min(sbBottom.Value, layouter.xMaxUsed - sbBottom.LargeChange));
        }

        void InitTransform(Graphics g)
        {
        }


        //********************************************************************
        //
        // Graphic output
        //
        //********************************************************************
        void RenderPbMain(Graphics g_)
        {
            // Draws the sentence into an offscreen bitmap the size of the picture box and copies
            // it to the target. The bitmap's transform shifts by the scroll offsets, then scales
            // by 1/zoomCoef, so layout point (x, y) lands at ((x - xOfs) / zoomCoef, (y - yOfs) /
            // zoomCoef); the mouse handlers invert this as x * zoomCoef + xOfs.
            int widthArea = pbMain.ClientSize.Width;
            int heightArea = pbMain.ClientSize.Height;

            //
            // Offscreen bitmap - the necessary scrolling is realized on it
            //
            int widthBitmap = widthArea;
            int heightBitmap = heightArea;
            
            // A bitmap of another size is dropped and a new one made in its place.
            if (bmOffscreen != null)
                if (bmOffscreen.Width != widthBitmap || bmOffscreen.Height != heightBitmap)
                    bmOffscreen = null;
            if (bmOffscreen == null)
                bmOffscreen = new Bitmap(widthBitmap, heightBitmap);

            Graphics gBitmap = Graphics.FromImage(bmOffscreen);

            using (SolidBrush brush = new SolidBrush(pbMain.BackColor))
                gBitmap.FillRectangle(brush, 0, 0, widthBitmap, heightBitmap);
            gBitmap.Transform = new Matrix();
            gBitmap.TranslateTransform(-GetXScrollOfs(), -GetYScrollOfs());
            gBitmap.ScaleTransform(1f / (float)zoomCoef, 1f / (float)zoomCoef, MatrixOrder.Append);

            // The layout area is the zoomed size of the view, as in RefreshNow.
            int cxLayout = (int)(widthBitmap * zoomCoef), cyLayout = (int)(heightBitmap * zoomCoef);
            Graphics gOld = layouter.g;
            if (layouter.width != cxLayout || layouter.height != cyLayout || forceNewLayouter)
                layouter = new TSentenceLayouter2(cxLayout, cyLayout, GetWordFont(), gBitmap, null,
                    upperLinkType, lowerLinkType, displayedChunkTypes, GetShowLemmas(), GetShowAna(), GetShowUpos(), eyeAbove, eyeBelow, null, null);
            // The layouter's Graphics is changed to the bitmap, so that measuring and drawing use
            // the same surface. The Graphics it had before is disposed; this one stays until replaced.
            layouter.g = gBitmap;
            gOld.Dispose();

            forceNewLayouter = false;
            // Layout is redone on every paint, so selection and option changes appear without
            // other steps.
            layouter.Set(upperLinkType, lowerLinkType, displayedChunkTypes, GetShowLemmas(), GetShowAna(), GetShowUpos(), eyeAbove, eyeBelow, null, null);
            layouter.Layout(sent);
            TSentDrawExtra sde = new TSentDrawExtra();
            // Extra drawing: while a link is being added, its two word indices are drawn; while a
            // link end is dragged, the link is drawn with that end replaced by the word under the
            // mouse.
            if (addLinkFrom >= 0 || addLinkTo >= 0)
            {
                sde.addLinkFrom = addLinkFrom;
                sde.addLinkTo = addLinkTo;
            }
            else if (isLinkDrag)
            {
                TLink2 movedLink = sent.links[linkDragHt.linkIdx];
                sde.addLinkFrom = movedLink.iWordFrom;
                sde.addLinkTo = movedLink.iWordTo;
                if (linkDragHt.linkStart)
                    sde.addLinkFrom = linkDragNew;
                else
                    sde.addLinkTo = linkDragNew;
            }
            // Drawing goes into the bitmap under the scroll and zoom transform set above.
            layouter.Draw(gBitmap, sde);


            //
            // Copy images to where they need to go
            //
            if (widthBitmap == widthArea && heightBitmap == heightArea)
                g_.DrawImageUnscaled(bmOffscreen, 0, 0);
            else
            {
                g_.DrawImage(bmOffscreen, 0, 0, widthArea, heightArea);
            }


        }

        void pbMain_Paint(object sender, PaintEventArgs e)
        {
            RenderPbMain(e.Graphics);
        }


        //********************************************************************
        //
        // Editing of the sentence
        //
        //********************************************************************

        void AddLink(string linkType, string linkSubType)
        {
            // Adds a link of the given type and subtype between the words at addLinkFrom and
            // addLinkTo, using their ids without the EyeOfGod suffix. The finally block resets the
            // link-adding state, redraws and updates the status on every exit, whether the link
            // was added, dropped or declined.
            try
            {
                TLink2 newLink = new TLink2(
                  linkType, linkSubType,
                  sent.words[addLinkFrom].GetIdWithoutEyeOfGodSuffix(),
                  sent.words[addLinkTo].GetIdWithoutEyeOfGodSuffix());
                // A link whose two ends map to the same id is dropped without a message.
                if (newLink.wFrom == newLink.wTo)
                {
                    return;
                }

                bool anyPopup = false;
                // Same level and direction asks once; only when there is no such link is the
                // reverse direction checked, so at most one question is shown, and No cancels the
                // add.
                foreach (TLink2 existingLink in sent.links)
                {
                    if (existingLink.wFrom == newLink.wFrom && existingLink.wTo == newLink.wTo && existingLink.type == newLink.type)
                    {
                        if (MessageBox.Show(this, string.Format("A link on the level \"{0}\" from \"{1}\" to \"{2}\" already exists (of type \"{3}\").  Are you sure you want to add another one?",
                          newLink.type, newLink.wFrom, newLink.wTo, existingLink.subType), "Add new link", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                            return;
                        anyPopup = true;
                        break;
                    }
                }
                if (!anyPopup)
                {
                    foreach (TLink2 existingLink in sent.links)
                    {
                        if (existingLink.wFrom == newLink.wTo && existingLink.wTo == newLink.wFrom && existingLink.type == newLink.type)
                        {
                            if (MessageBox.Show(this, string.Format("A link on the level \"{0}\" from \"{1}\" to \"{2}\" already exists, but in the opposite direction (of type \"{3}\").  Are you sure you want to add another link?",
                              newLink.type, newLink.wFrom, newLink.wTo, existingLink.subType), "Add new link", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                                return;
                            anyPopup = true;
                            break;
                        }
                    }
                }

                // The new link becomes the only selection, so a typed shortcut or menu choice
                // retypes it next.
                sent.links.Add(newLink);
                sent.UnselectAll();
                newLink.selected = true;
                SetDirty();
            }
            finally
            {
                //
                // This is how the current line is stopped from being dragged
                //
                addLinkPhase = 0;
                addLinkFrom = -1;
                addLinkTo = -1;

                if (isWordDrag)
                {
                    isWordDrag = false;
                }

                RefreshNow();
                SetStatus();
            }
        }
        
        //********************************************************************
        //
        // Mouse actions
        //
        //********************************************************************
        void pbMain_MouseDown(object sender, MouseEventArgs e)
        {
            // Hit tests need a Graphics on the picture box, so the layouter's current one is
            // disposed and replaced before each test; pbMain_MouseMove and pbMain_MouseUp do the
            // same.
            layouter.g.Dispose();
            layouter.g = pbMain.CreateGraphics();
            InitTransform(layouter.g);
            // Mouse position converted to layout units: with zoomCoef 1.21 and horizontal offset
            // 100, x = 50 maps to 160.5.
            TSentHitTest ht = layouter.HitTest(e.X * zoomCoef + GetXScrollOfs(), e.Y * zoomCoef + GetYScrollOfs(), isLinkDrag, zoomCoef);
            bool ctrlPressed = ((Control.ModifierKeys & Keys.Control) == Keys.Control);
            System.Diagnostics.Debug.WriteLine(string.Format("MouseDown, Clicks = {0}, ht= {1}", e.Clicks, (int)ht.type));

            try
            {
                // Selection rules: a plain click clears all selection first; Ctrl+click on empty
                // space does nothing; Ctrl+click on a link keeps other links but clears words and
                // chunks, and on anything else clears links, so links are never selected together
                // with words or chunks.
                if (ctrlPressed && ht.type == TSentHitTestType.Nothing)
                    return;

                if (!ctrlPressed)
                    sent.UnselectAll();
                else
                {
                    if (ht.type != TSentHitTestType.Link)
                        sent.UnselectAllLinks();
                    else if (ht.type == TSentHitTestType.Link)
                    {
                        sent.UnselectAllChunks();
                        sent.UnselectAllWords();
                    }                    
                }

                // Clicking a link or chunk toggles its selection and makes its type the most
                // recently used; word clicks only toggle selection.
                if (ht.type == TSentHitTestType.Link)
                {
                    TLink2 curLink = sent.GetLink(ht.linkIdx);                    
                    Utils.Toggle(ref curLink.selected);
                    SetMostRecentlyUsed(curLink.type);
                }
                if (ht.type == TSentHitTestType.Word)
                {
                    Utils.Toggle(ref sent.GetWord(ht.wordId, false).selected);
                }
                if (ht.type == TSentHitTestType.Chunk)
                {
                    TChunk2 curChunk = sent.GetChunk(ht.chunkId);
                    Utils.Toggle(ref curChunk.selected);
                    SetMostRecentlyUsed(curChunk.type);
                }

                pbMain.Invalidate();
                pbMain.Refresh();
                ResetTbbBoldWords();

                System.Diagnostics.Debug.WriteLine("Clicks: " + e.Clicks);

                // A double click on a link retypes it to the checked subtype of its level's menu;
                // with no subtype checked, that menu opens instead.
                if (e.Clicks > 1 && ht.type == TSentHitTestType.Link)
                {
                    //
                    // Change the link type to the corresponding one specified by the upper or lower button
                    //
                    if (ht.linkIdx < 0 || ht.linkIdx >= sent.links.Count)
                        return;
                    TLink2 linkToChange = sent.links[ht.linkIdx];
                    if (linkToChange == null)
                        return;
                    ToolStripSplitButton mb = (linkToChange.isLowerLink ? tbbAddLowerLinkMenu : tbbAddUpperLinkMenu);

                    bool found = false;
                    foreach (ToolStripItem item in mb.DropDownItems)
                    {
                        if (item.Tag == null || !(item is ToolStripMenuItem))
                            continue;
                        ToolStripMenuItem lbb = (ToolStripMenuItem)item;
                        if (! lbb.Checked)
                            continue;
                        TLinkTag newTag = (TLinkTag)(item.Tag);
                        linkToChange.type = newTag.type;
                        linkToChange.subType = newTag.subType;
                        SetMostRecentlyUsed(linkToChange.type);
                        SetDirty();
                        RefreshNow();
                        found = true;
                        break;
                    }
                    if (!found)
                        mb.ShowDropDown();
                    return;
                }

                // A double click on an ordinary word opens the word editor; EyeOfGod words and
                // space words are not editable.
                if (e.Clicks > 1 && ht.type == TSentHitTestType.Word && !isWordDrag)
                {
                    //
                    // Edit the word
                    //
                    TWordInSentence2 word = sent.GetWord(ht.wordId, false);
                    if (word == null || word.isEyeOfGodAny || word.isSpace)
                        return;                    
                    if (! WordEditForm.Show(this, word))
                        return;
                    SetDirty();
                    RefreshNow();
                    return;
                }
                // A single press on a word arms a possible link drag and captures the mouse, so
                // the release arrives here even outside the picture box.
                if (e.Clicks == 1 && ht.type == TSentHitTestType.Word && !isWordDrag)
                {
                    //
                    // Drag the mouse to make a new link in Select mode
                    //                          
                    isWordDrag = true;
                    // The start position includes the scroll offset, as does the comparison in
                    // pbMain_MouseMove.
                    wordDragFrom = sent.GetWordIndex(ht.wordId, false);
                    wordDragX = e.X + GetXScrollOfs();
                    wordDragY = e.Y + GetYScrollOfs();
                    pbMain.Capture = true;
                }
                else if (e.Clicks == 1 && ht.type == TSentHitTestType.Link && !isLinkDrag &&
                          (ht.linkStart || ht.linkEnd))
                {
                    // A press on the start or end of a link starts moving that end; linkDragNew
                    // begins at the word the end is on now.
                    isLinkDrag = true;
                    linkDragHt = ht;
                    TLink2 curLink = sent.links[ht.linkIdx];
                    linkDragNew = (ht.linkStart ? curLink.iWordFrom : curLink.iWordTo);
                    pbMain.Capture = true;

                    RefreshNow();
                }
            }
            finally
            {
                //
                // Update the status line
                //
                SetStatus(ht);
            }
        }

        void SetStatus()
        {
            // Status update when no mouse event is at hand: reads the cursor position, converts it
            // to picture box coordinates and hit tests it as the mouse handlers do.
            TSentHitTest ht = new TSentHitTest();    /* initially empty */
            if (sent != null && layouter != null)
            {
                Point mouseCursor = new Point();
                Win32.GetCursorPos(ref mouseCursor);
                Win32.ScreenToClient(pbMain.Handle, ref mouseCursor);
                layouter.g.Dispose();
                layouter.g = pbMain.CreateGraphics();
                ht = layouter.HitTest(mouseCursor.X * zoomCoef + GetXScrollOfs(), mouseCursor.Y * zoomCoef + GetYScrollOfs(), isLinkDrag, zoomCoef);
            }
            SetStatus(ht);
        }

        void SetStatus(TSentHitTest ht)
        {
            // Fills the status bar: tslHint gets a hint for the current drag or for the object
            // under the mouse, and tslWordInfo a one-line description of that word, chunk or link.
            string stMiddle = "";
            string stLeft = "";
            string stRight = "";

            if (isLinkDrag)
            {
                if (ht.type == TSentHitTestType.Word)
                    stMiddle = "Release the mouse button to connect the link to this word.";
                else
                    stMiddle = "Drag the mouse to the word that you want to connect the link to.";
            }
            else if (isWordDrag)
            {
                stMiddle = "Add new link: release the mouse button over the word where the link ends.  Release elsewhere or press Escape to cancel.";
            }
            else if (ht.type == TSentHitTestType.Link)
            {
                bool isLowerLink = false;
                if (ht.linkIdx >= 0 && ht.linkIdx < sent.links.Count)
                    isLowerLink = sent.links[ht.linkIdx].isLowerLink;
                // The hint names the type the link would get, taken from the text of the split
                // button for its level.
                stMiddle = "Double click = change the link type to " + (isLowerLink ? tbbAddLowerLinkMenu.Text : tbbAddUpperLinkMenu.Text) + ".  Drag to change endpoints.";
            }
            else if (ht.type == TSentHitTestType.Word)
                stMiddle = "Double click = edit word.  Left click to select, drag to add links.  Ctrl + left click = select multiple objects.  Delete = delete selected objects.  Ctrl + mouse wheel = zoom.";
            else
                stMiddle = "Left click to select, drag to add links.  Ctrl + left click = select multiple objects.  Delete = delete selected objects.  Ctrl + mouse wheel = zoom.";

            if (ht.type == TSentHitTestType.Nothing)
            {
                stLeft = "";
                stRight = "";
            }
            else if (ht.type == TSentHitTestType.Word)
            {
                TWordInSentence2 word = sent.GetWord(ht.wordId, false);
                if (word.isPunctuation)
                    stLeft = "(punctuation)";
                else
                    stLeft = string.Format("Ana: \"{0}\" " + '—' + " Lemma: \"{1}\"", word.ana, word.lemma);
                if (word.isPunctuation)
                    stRight = string.Format("Ločilo \"{0}\"\r\nID: {1}", word.surface, word.id);
                else
                {
                    stRight = string.Format("Word \"{0}\"\r\nID: {1}", word.surface, word.id);
                    if (word.lemma != null && word.lemma.Length > 0)
                        stRight += string.Format("\r\nLemma: \"{0}\"", word.lemma);
                    if (word.ana != null && word.ana.Length > 0)
                        stRight += string.Format("\r\nAna: \"{0}\"", word.ana);
                }
                if (word.bold)
                    stRight += "\r\nIs in nucleus";
                if (word.selected)
                    stRight += "\r\nIs selected";
                List<string> chunks = sent.GetChunksOfWord(word);
                if (chunks.Count > 0)
                {
                    if (chunks.Count == 1)
                        stRight += string.Format("\r\nIs in chunk \"{0}\"", chunks[0]);
                    else
                        stRight += string.Format("\r\nIs in chunks \"{0}\"", string.Join("\", \"", chunks.ToArray()));
                }
            }
            else if (ht.type == TSentHitTestType.Chunk)
            {
                // For a chunk the line gives its id, its type when Globalno.showChunkTypes is set,
                // the word count and the surfaces: chunk c3 of type NP with three words reads "c3
                // : NP (3 words): the big dog".
                int nWords = 0;
                TChunk2 chunk = sent.GetChunk(ht.chunkId);
                foreach (string curWordId in chunk.words)
                {
                    TWordInSentence2 curWord = sent.GetWordById(curWordId, false);
                    if (nWords > 0) stLeft += " ";
                    stLeft += curWord.surface;
                    nWords++;
                }
                string stLeftCopy = stLeft;
                stLeft = string.Format("{0} ({1} word{2}): {3}", ht.chunkId + (Globalno.showChunkTypes ? " : " + chunk.type : ""), nWords, (nWords == 1) ? "" : "s", stLeft);
                stRight = string.Format("Chunk {3}\"{0}\" ({1} word{2})", ht.chunkId, nWords, (nWords == 1) ? "" : "s", Globalno.showChunkTypes ? chunk.type + " " : "");
                if (nWords > 0)
                    stRight += "\r\n" + stLeftCopy;
                if (chunk.selected)
                    stRight += "\r\nIs selected";
            }
            else if (ht.type == TSentHitTestType.Link)
            {
                TLink2 link = sent.GetLink(ht.linkIdx);
                stLeft = string.Format("Link \"{0}:{1}\" from \"{2}\" to \"{3}\"", link.type, link.subType,
                    sent.GetWordSurface(link.wFrom, !link.isLowerLink), sent.GetWordSurface(link.wTo, !link.isLowerLink));
                stRight = string.Format("Link \"{0}:{1}\"\r\n", link.type, link.subType);
                stRight += string.Format("From: \"{0}\" ({1})\r\n", sent.GetWordSurface(link.wFrom, !link.isLowerLink), link.wFrom);
                stRight += string.Format("To: \"{0}\" ({1})", sent.GetWordSurface(link.wTo, !link.isLowerLink), link.wTo);
                if (link.selected)
                    stRight += "\r\nIs selected";
            }

            tslHint.Text = stMiddle;
            tslWordInfo.Text = stLeft;
        }

        void pbMain_MouseMove(object sender, MouseEventArgs e)
        {
            // Every move hit tests and updates the status; then it extends the link being added,
            // turns a word press into a link drag, or follows a dragged link end.
            layouter.g.Dispose();
            layouter.g = pbMain.CreateGraphics();
            InitTransform(layouter.g);
            TSentHitTest ht = layouter.HitTest(e.X * zoomCoef + GetXScrollOfs(), e.Y * zoomCoef + GetYScrollOfs(), isLinkDrag, zoomCoef);
            SetStatus(ht);

            if (addLinkPhase == 1)
            {
                //
                // Dragging live line
                //
                if (addLinkPhase != 1)
                    return;
                int idxNew = -1;
                if (ht.type == TSentHitTestType.Word)
                    idxNew = sent.GetWordIndex(ht.wordId, false);

                // Redraws only when the word under the mouse changes; off any word the target is
                // -1.
                if (idxNew == addLinkTo)
                    return;
                else
                {
                    addLinkTo = idxNew;
                    RefreshNow();
                }
            }
            else if (isWordDrag)
            {
                //
                // Dragging a link
                //
                if (Math.Abs(e.X + GetXScrollOfs() - wordDragX) + Math.Abs(e.Y + GetYScrollOfs() - wordDragY) > 5)
                {
                    // Once the summed horizontal and vertical movement passes 5 pixels, the press
                    // becomes a link drag from the pressed word with no target yet; the hidden
                    // Select and Add link buttons switch state with it.
                    tbbSelectXxx.Checked = false;
                    tbbAddLinkXxx.Checked = true;

                    addLinkPhase = 1;
                    addLinkFrom = wordDragFrom;
                    addLinkTo = -1;
                    RefreshNow();
                    SetStatus();
                }
            }
            else if (isLinkDrag)
            {
                int idxNew = -1;
                if (ht.type == TSentHitTestType.Word)
                    idxNew = sent.GetWordIndex(ht.wordId, false);

                if (idxNew == linkDragNew)
                    return;
                else
                {
                    linkDragNew = idxNew;
                    RefreshNow();
                }
            }
        }

        void EditForm_KeyDown(object sender, KeyEventArgs e)
        {

            // KeyPreview is set on the form, so Delete and Escape arrive here even when a toolbar
            // control has focus. Escape cancels a link being added or a link end being moved and
            // releases the mouse capture.
            if (e.KeyCode == Keys.Delete)
            {
                Delete();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                if (addLinkPhase == 1)
                {
                    addLinkPhase = 0;
                    addLinkFrom = -1;
                    addLinkTo = -1;
                    isWordDrag = false;
                    pbMain.Capture = false;
                    SetStatus();
                    RefreshNow();
                }
                else if (isLinkDrag)
                {
                    isLinkDrag = false;
                    linkDragNew = -1;
                    pbMain.Capture = false;
                    SetStatus();
                    RefreshNow();
                }
            }
        }

        private void statusMain_Resize(object sender, EventArgs e)
        {
            // Splits the status bar width: the width less the bar height and 5 pixels, a third of
            // that to the word info and the rest, less the prefix label, to the hint. At width
            // 1073 and height 22 that is 1046, 348 and 658.
            int wavail = statusMain.Width - statusMain.Height - 5;
            tslWordInfo.Width = wavail / 3;
            tslHint.Width = wavail - tslWordInfo.Width - tslLinkTypePrefix.Width;
        }

        private void EditForm_Shown(object sender, EventArgs e)
        {
            // Sizes the status labels once the form is first shown.
            statusMain_Resize(sender, e);
        }

        private void tbbAddLinkMenu_ButtonClick(object sender, EventArgs e)
        {
            // Clicking the button part makes its level the most recently used, which makes the
            // next word drag add a link on that level, then opens the subtype list.
            ToolStripSplitButton btn = (ToolStripSplitButton)sender;
            bool upper;
            if (btn == tbbAddUpperLinkMenu)
                upper = true;
            else if (btn == tbbAddLowerLinkMenu)
                upper = false;
            else
                return;
            SetMostRecentlyUsed(upper ? upperLinkType : lowerLinkType);
            btn.ShowDropDown();
        }

        void pbMain_MouseWheel(object sender, MouseEventArgs e)
        {
            // Scroll amount in lines: with 3 lines per notch and a notch of 120, one notch up
            // gives dz = 3; a negative system setting makes dz the raw delta.
            double dz = (SystemInformation.MouseWheelScrollLines < 0 ? 1.0 : (double)SystemInformation.MouseWheelScrollLines / SystemInformation.MouseWheelScrollDelta) * e.Delta;

            bool ctrlPressed = ((Control.ModifierKeys & Keys.Control) == Keys.Control);
            if (ctrlPressed)
            {
                // Ctrl+wheel zooms: one notch up lowers zoomLevel by one, shrinking zoomCoef and
                // enlarging the drawing; the level stays within -10 and 10, so zoomCoef stays
                // between about 0.39 and 2.59.
                int newZoomLevel = zoomLevel - e.Delta / SystemInformation.MouseWheelScrollDelta;
                if (newZoomLevel < minZoomLevel)
                    newZoomLevel = minZoomLevel;
                if (newZoomLevel > maxZoomLevel)
                    newZoomLevel = maxZoomLevel;
                if (newZoomLevel != zoomLevel)
                {
                    zoomLevel = newZoomLevel;
                    RefreshNow();
                }
            }
            else
            {
                bool scrSingle;
                // With both bars shown, Globalno.singleRow picks the horizontal one; with one bar
                // that bar scrolls, and with none the wheel does nothing.
                if (sbMain.Visible && sbBottom.Visible)
                    scrSingle = Globalno.singleRow;
                else if (sbMain.Visible)
                    scrSingle = false;
                else if (sbBottom.Visible)
                    scrSingle = true;
                else
                    return;

                int newScrollValue, scrollDelta;
                if (scrSingle)
                {
                    // Moves by dz times the small change, clamped to the bar's range: dz 3 and a
                    // step of 16 move 48 units up or left per notch.
                    scrollDelta = (int)Math.Round(dz * sbMain.SmallChange);
                    newScrollValue = Math.Max(sbBottom.Minimum, Math.Min(sbBottom.Maximum, sbBottom.Value - scrollDelta));
                    if (newScrollValue != sbBottom.Value)
                        sbBottom.Value = newScrollValue;
                }
                else
                {
                    scrollDelta = (int)Math.Round(dz * sbMain.SmallChange);
                    newScrollValue = Math.Max(sbMain.Minimum, Math.Min(sbMain.Maximum, sbMain.Value - scrollDelta));
                    if (newScrollValue != sbMain.Value)
                        sbMain.Value = newScrollValue;
                }
            }
        }

        void pbMain_MouseUp(object sender, MouseEventArgs e)
        {
            //
            // Perform the appropriate action
            //
            layouter.g.Dispose();
            // Completes whichever drag is running: a word drag adds a link when released on a word
            // after the drag threshold, and a link end drag moves that end.
            layouter.g = pbMain.CreateGraphics();
            InitTransform(layouter.g);
            TSentHitTest ht = layouter.HitTest(e.X * zoomCoef + GetXScrollOfs(), e.Y * zoomCoef + GetYScrollOfs(), isLinkDrag, zoomCoef);
            if (isWordDrag)
            {
                try
                {
                    if (ht.type == TSentHitTestType.Word && addLinkPhase == 1)
                    {
                        addLinkTo = sent.GetWordIndex(ht.wordId, false);
                        if (addLinkFrom < 0 || addLinkTo < 0)
                            return;
                        TWordInSentence2 wordFrom = sent.words[addLinkFrom];
                        TWordInSentence2 wordTo = sent.words[addLinkTo];
                        if (wordFrom == null || wordTo == null)
                            return;
                        // A link between two EyeOfGod words is not added; a link touching an
                        // EyeOfGod word of one side goes to that side's level, the upper one
                        // winning when both sides are touched.
                        if (wordFrom.isEyeOfGodAny && wordTo.isEyeOfGodAny)
                            return;
                        bool upperFromEog = wordFrom.isEyeOfGodUpper || wordTo.isEyeOfGodUpper;
                        bool lowerFromEog = wordFrom.isEyeOfGodLower || wordTo.isEyeOfGodLower;

                        // Finds the checked subtype in each shown link menu; when several items
                        // are checked, the last one wins.
                        TLinkTag upperTag = null, lowerTag = null;
                        bool isUpperTypeSet = (upperLinkType != "");
                        // The lower level only counts when set and different from the upper one,
                        // matching when its button is shown.
                        bool isLowerTypeSet = (lowerLinkType != "" && lowerLinkType != upperLinkType);
                        for (int i = 1; i <= 2; i++)
                        {
                            ToolStripSplitButton mb = (i == 1 ? tbbAddUpperLinkMenu : tbbAddLowerLinkMenu);
                            if ((i == 1 && !isUpperTypeSet) || (i == 2 && !isLowerTypeSet) || !mb.Visible)
                                continue;
                            foreach (ToolStripItem item in mb.DropDownItems)
                            {
                                if (item == null || item.Tag == null || !(item is ToolStripMenuItem))
                                    continue;
                                if (!((ToolStripMenuItem)item).Checked)
                                    continue;
                                if (i == 1)
                                    upperTag = (TLinkTag)(item.Tag);
                                else
                                    lowerTag = (TLinkTag)(item.Tag);
                            }
                        }
                        bool isUpper = false;
                        if (upperFromEog)
                            isUpper = true;
                        else if (lowerFromEog)
                            isUpper = false;
                        else
                        {
                            // Without EyeOfGod words, the level is whichever of the two comes
                            // first in recentlyUsedTypes; if neither is there, the upper level
                            // when it is set.
                            bool setUpper = false;
                            foreach (string type in recentlyUsedTypes)
                            {
                                if (type == upperLinkType)
                                {
                                    isUpper = true;
                                    setUpper = true;
                                    break;
                                }
                                if (type == lowerLinkType)
                                {
                                    isUpper = false;
                                    setUpper = true;
                                    break;
                                }
                            }
                            if (!setUpper)
                                isUpper = isUpperTypeSet;   /* use the uppe tag whenever possible */
                        }
                        TLinkTag lt = isUpper ? upperTag : lowerTag;

                        //
                        // *** Very important: adding link
                        //
                        if (lt != null)
                            AddLink(lt.type, lt.subType);
                        else if (isLowerTypeSet && ! isUpper)
                        {
                            // No subtype checked on the chosen level: the link gets the level's
                            // first subtype from the settings, and the menu then opens so another
                            // can be picked for the selected new link.
                            TLinkType2 ltInfo = TSaveSettings2.settings.GetLinkType(lowerLinkType);
                            if (ltInfo != null && ltInfo.subTypes != null && ltInfo.subTypes.Count > 0)
                                AddLink(ltInfo.typeName, ltInfo.subTypes[0].name);
                            tbbAddLowerLinkMenu.ShowDropDown();
                        }
                        else if (isUpperTypeSet && isUpper)
                        {
                            TLinkType2 ltInfo = TSaveSettings2.settings.GetLinkType(upperLinkType);
                            if (ltInfo != null && ltInfo.subTypes != null && ltInfo.subTypes.Count > 0)
                                AddLink(ltInfo.typeName, ltInfo.subTypes[0].name);
                            tbbAddUpperLinkMenu.ShowDropDown();
                        }

                    }
                }
                finally
                {
                    //
                    // This is how the current line is stopped from being dragged
                    //
                    addLinkFrom = -1;
                    addLinkTo = -1;
                    addLinkPhase = 0;
                    isWordDrag = false;
                    pbMain.Capture = false;
                    RefreshNow();
                }
            }
            else if (isLinkDrag)
            {
                if (ht.type == TSentHitTestType.Word)
                    linkDragNew = sent.GetWordIndex(ht.wordId, false);

                // linkDragNew holds the word index last seen under the mouse; -1 leaves the link
                // unchanged. The new end uses the word id without its EyeOfGod suffix, and the
                // form is marked dirty only when the id changed.
                if (linkDragNew != -1)
                {
                    TLink2 link = (TLink2)sent.links[linkDragHt.linkIdx];
                    string oldw = (linkDragHt.linkStart ? link.wFrom : link.wTo);
                    string neww = sent.words[linkDragNew].GetIdWithoutEyeOfGodSuffix();
                    if (linkDragHt.linkStart)
                        link.wFrom = neww;
                    else
                        link.wTo = neww;

                    if (oldw != neww)
                        SetDirty();
                }

                isLinkDrag = false;
                linkDragNew = -1;
                pbMain.Capture = false;

                SetStatus();
                RefreshNow();
            }
        }

        public bool TryToSaveIfNecessary()
        {
            // Returns false to keep the form open: on Cancel, or on Yes when Save fails or is
            // declined; No discards the edits. The prompt shows the sentence text without EyeOfGod
            // words, joined by single spaces.
            if (dirty)
            {
                string s = "";
                foreach (TWordInSentence2 w in sent.words)
                    if (!w.isEyeOfGodAny)
                        s += (s == "" ? "" : " ") + w.surface;
                DialogResult res = MessageBox.Show(this,
                    "Do you want to save the changes you made to this sentence?\n\n" + s, "Editing sentence " + sent.id,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (res == DialogResult.Cancel)
                    return false;               /* don't allow the window to close */
                if (res == DialogResult.Yes)
                {
                    bool success = Save(fileName);      /* don't allow the window to close if the save failed */
                    if (!success)
                        return false;
                }
            }
            return true;
        }

        void EditForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !TryToSaveIfNecessary();
        }

        /// <summary>
        /// All searches every menu of its kind, One only the named type, None skips that kind.
        /// </summary>
        enum CheckWhat { All, One, None };

        /// <summary>
        /// Counts the shortcuts that equal or start with the typed prefix, ignoring case, in the
        /// menus of the link levels and the displayed chunk levels. CheckWhat One narrows the search
        /// to a single named type.
        /// </summary>
        void FindMenuItemByShortcut(string shortcut_,
            CheckWhat checkLinks, string linkTypeToCheck,
            CheckWhat checkChunks, string chunkTypeToCheck,
            List<ToolStripMenuItem> miOut,
            out int nFoundIncompletePrefix, out int nFoundComplete,
            bool includeIncomplete)
        {
            // Prefix and shortcuts are both lowered with the invariant culture before comparing.
            // With shortcuts "s" and "sb", input "s" gives one complete and one incomplete match,
            // input "sb" one complete, and input "x" none.
            shortcut_ = shortcut_.ToLowerInvariant();
            TSaveSettings2 s = TSaveSettings2.settings;
            if (miOut != null)
                miOut.Clear();
            nFoundComplete = 0;
            nFoundIncompletePrefix = 0;

            for (int iTypeDisplayed = -2; iTypeDisplayed < displayedChunkTypes.Count; iTypeDisplayed++)
            {
                ToolStripSplitButton ddMenu = null;
                // Links are skipped when checkLinks is None, the lower menu when it shows the same
                // level as the upper, and chunk menus when checkChunks is None.
                if (iTypeDisplayed < 0 && checkLinks == CheckWhat.None)
                    continue;
                if (iTypeDisplayed == -1 && upperLinkType == lowerLinkType)
                    continue;
                if (iTypeDisplayed >= 0 && checkChunks == CheckWhat.None)
                    continue;

                string curType = (iTypeDisplayed == -2 ? upperLinkType : iTypeDisplayed == -1 ? lowerLinkType : displayedChunkTypes[iTypeDisplayed]);
                if (iTypeDisplayed == -2)
                {
                    if (checkLinks == CheckWhat.One && linkTypeToCheck != upperLinkType)
                        continue;
                    ddMenu = tbbAddUpperLinkMenu;
                }
                else if (iTypeDisplayed == -1)
                {
                    if (checkLinks == CheckWhat.One && linkTypeToCheck != lowerLinkType)
                        continue;
                    ddMenu = tbbAddLowerLinkMenu;
                }
                else
                {
                    curType = displayedChunkTypes[iTypeDisplayed];
                    if (checkChunks == CheckWhat.One && chunkTypeToCheck != curType)
                        continue;
                    if (curType != null && tbbByChunkType.ContainsKey(curType))
                        ddMenu = tbbByChunkType[curType];
                }
                if (ddMenu == null)
                    continue;

                foreach (ToolStripItem temp in ddMenu.DropDownItems)
	            {
                    if (temp == null || temp.Tag == null || !(temp is ToolStripMenuItem))
                        continue;
                    ToolStripMenuItem mi = (ToolStripMenuItem)temp;

                    // Items whose subtype the settings do not return, or whose tag is neither
                    // kind, add nothing to the counts.
                    TLinkSubType2 theLinkSubType = null;
                    TChunkSubType2 theChunkSubType = null;
                    if (s != null)
                    {
                        if (mi.Tag is TLinkTag)
                        {
                            TLinkTag linkTag = (TLinkTag)(mi.Tag);
                            theLinkSubType = s.GetLinkSubType(linkTag.type, linkTag.subType);
                        }
                        if (mi.Tag is TChunkTag)
                        {
                            TChunkTag chunkTag = (TChunkTag)(mi.Tag);
                            theChunkSubType = s.GetChunkSubType(chunkTag.type, chunkTag.subType);
                        }
                    }

                    string sk;          /* shortcut string, compared case-insensitively */
                    if (theLinkSubType != null)
                    {
                        sk = theLinkSubType.shortcutKey.ToLowerInvariant();
                        if (sk == shortcut_)
                        {
                            nFoundComplete++;
                            if (miOut != null)
                                miOut.Add(mi);
                        }
                        else if (sk.StartsWith(shortcut_))
                        {
                            nFoundIncompletePrefix++;
                            if (includeIncomplete && miOut != null)
                                miOut.Add(mi);
                        }
                    }
                    else if (theChunkSubType != null)
                    {
                        sk = theChunkSubType.shortcutKey.ToLowerInvariant();
                        if (sk == shortcut_)
                        {
                            nFoundComplete++;
                            if (miOut != null)
                                miOut.Add(mi);
                        }
                        else if (sk.StartsWith(shortcut_))
                        {
                            nFoundIncompletePrefix++;
                            if (includeIncomplete && miOut != null)
                                miOut.Add(mi);
                        }                        
                    }
                }
            }
        }

        void SetDropDownBackColor(ToolStripItem item, bool isLatest)
        {
            if (item == null)
                return;
            // The highlight is the per-channel average of ControlLightLight and yellow; other
            // items get the plain control color.
            Color normalColor = Color.FromKnownColor(KnownColor.ControlLightLight);
            Color latestColor = Color.FromKnownColor(KnownColor.Yellow);
            Color mixColor = Color.FromArgb((normalColor.R + latestColor.R) / 2, (normalColor.G + latestColor.G) / 2, (normalColor.B + latestColor.B) / 2);
            item.BackColor = isLatest ? mixColor : SystemColors.Control;
            item.ForeColor = isLatest ? SystemColors.ControlText : SystemColors.ControlText;
        }

        void SetDropDownBackColors()
        {
            // Highlights only the buttons whose type is first in recentlyUsedTypes; both link
            // buttons match when both show that level.
            string newestColor = "";
            if (recentlyUsedTypes != null && recentlyUsedTypes.Count > 0 && recentlyUsedTypes[0] != null)
                newestColor = recentlyUsedTypes[0];
            SetDropDownBackColor(tbbAddUpperLinkMenu, (newestColor == upperLinkType));
            SetDropDownBackColor(tbbAddLowerLinkMenu, (newestColor == lowerLinkType));
            if (tbbByChunkType != null)
                foreach (string type in tbbByChunkType.Keys)
                {
                    SetDropDownBackColor(tbbByChunkType[type], (type == newestColor));
                }
        }


        void ApplyTypeAndSubtype(string type, string subType)
        {
            // Applies a type and subtype chosen by menu, hint list or shortcut: if the type is a
            // shown link level, every selected link takes it, and if it is a displayed chunk type,
            // every selected chunk does. The menus check the chosen subtype, the type moves to the
            // front of recentlyUsedTypes, and the form is marked dirty and redrawn only when
            // something changed. The typed prefix is cleared in every case.
            bool anyChanges = false;
            if (type == upperLinkType || type == lowerLinkType)
            {
                foreach (TLink2 curLink in sent.links)
                {
                    if (!curLink.selected)
                        continue;
                    curLink.type = type;
                    curLink.subType = subType;
                    anyChanges = true;
                }

                // When the type is shown both above and below, the upper button is the one
                // updated.
                ToolStripSplitButton tbb = (type == upperLinkType ? tbbAddUpperLinkMenu : tbbAddLowerLinkMenu);
                foreach (ToolStripItem item in tbb.DropDownItems)
                {
                    if (item.Tag == null || !(item is ToolStripMenuItem))
                        continue;
                    TLinkTag tag = (TLinkTag)(item.Tag);
                    bool check = (tag.type == type && tag.subType == subType);
                    ((ToolStripMenuItem)item).Checked = check;
                }
                tbb.Text = type;
            }
            if (displayedChunkTypes.Contains(type))
            {
                foreach (TChunk2 curChunk in sent.chunks)
                {
                    if (!curChunk.selected)
                        continue;
                    curChunk.type = type;
                    curChunk.subType = subType;
                    anyChanges = true;
                }
                TChunkType2 ct = TSaveSettings2.settings.GetChunkType(type);
                if (tbbByChunkType.ContainsKey(type))
                {
                    ToolStripSplitButton tbb = tbbByChunkType[type];
                    foreach (ToolStripItem item in tbb.DropDownItems)
                    {
                        if (item.Tag == null || !(item is ToolStripMenuItem))
                            continue;
                        TChunkTag tag = (TChunkTag)(item.Tag);
                        bool check = (tag.type == type && tag.subType == subType);
                        ((ToolStripMenuItem)item).Checked = check;
                    }
                    tbb.Text = ct.typeName;
                }
            }
            if (recentlyUsedTypes.Contains(type))
                recentlyUsedTypes.Remove(type);
            recentlyUsedTypes.Insert(0, type);
            SetDropDownBackColors();

            if (anyChanges)
            {
                RefreshNow();
                SetStatus();
                SetDirty();
            }

            SetLinkTypePrefix("");
        }

        void EditForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Gathers whether links of either level or any chunks are selected, to choose between
            // link and chunk shortcuts when both match.
            bool anyUpperSelected = false, anyLowerSelected = false, anyChunkSelected = false;
            foreach (TLink2 link in sent.links)
            {
                if (!link.selected)
                    continue;
                if (link.isLowerLink)
                    anyLowerSelected = true;
                else
                    anyUpperSelected = true;
            }
            foreach (TChunk2 chunk in sent.chunks)
            {
                if (!chunk.selected)
                    continue;
                anyChunkSelected = true;
                break;      /* without it, performance in conll files is awful */
            }
            bool anySelected = anyUpperSelected || anyLowerSelected;

            string lastType = "", lastUpperLower = "", lastChunk = "";
            // From the recent types, picks the newest overall, the newest shown link level and the
            // newest displayed chunk type.
            foreach (string t in recentlyUsedTypes)
            {
                if (lastType == "")
                    lastType = t;
                if (t == upperLinkType || t == lowerLinkType)
                    if (lastUpperLower == "")
                        lastUpperLower = t;
                if (displayedChunkTypes.Contains(t))
                    if (lastChunk == "")
                        lastChunk = t;
            }

            CheckWhat checkLinks = CheckWhat.All;
            CheckWhat checkChunks = CheckWhat.All;
            string chunkTypeToCheck = "";
            string linkTypeToCheck = "";

            List<ToolStripMenuItem> miOut = new List<ToolStripMenuItem>();
            int nFoundIncompletePrefix, nFoundComplete;
            // Looks up the prefix plus this key, collecting complete matches only.
            FindMenuItemByShortcut(linkTypePrefix + e.KeyChar, checkLinks, linkTypeToCheck, checkChunks, chunkTypeToCheck, miOut, out nFoundIncompletePrefix, out nFoundComplete, /* includeIncomplete = */false);

            // No match at all resets the prefix; when only longer shortcuts match, the key is kept
            // and the next key is awaited.
            if (nFoundComplete == 0 && nFoundIncompletePrefix == 0)
                SetLinkTypePrefix("");
            else if (nFoundComplete == 0 && nFoundIncompletePrefix > 0)
                SetLinkTypePrefix(linkTypePrefix + e.KeyChar);
            else
            {
                bool containsUpperOrLower = false;
                bool containsChunks = false;
                bool containsLast = false;
                bool containsLastUpperLower = false;
                bool containsLastChunk = false;
                foreach (ToolStripMenuItem mi in miOut)
                {
                    string type = (mi.Tag is TLinkTag ? ((TLinkTag)(mi.Tag)).type : mi.Tag is TChunkTag ? ((TChunkTag)(mi.Tag)).type : "");
                    if (type == upperLinkType || type == lowerLinkType)
                        containsUpperOrLower = true;
                    if (displayedChunkTypes.Contains(type))
                        containsChunks = true;
                    if (type == lastType)
                        containsLast = true;
                    if (type == lastUpperLower)
                        containsLastUpperLower = true;
                    if (type == lastChunk)
                        containsLastChunk = true;
                }

                // Both links and chunks match: with only chunks selected the search drops links,
                // and with only links selected it drops chunks.
                if (containsUpperOrLower && containsChunks)
                {
                    bool alt = false;
                    if (anyChunkSelected && !anySelected)
                    {
                        containsUpperOrLower = false;
                        checkLinks = CheckWhat.None;
                        alt = true;
                    }
                    if (anySelected && !anyChunkSelected)
                    {
                        containsChunks = false;
                        checkChunks = CheckWhat.None;
                        alt = true;
                    }
                    if (alt)
                    {
                        FindMenuItemByShortcut(linkTypePrefix + e.KeyChar, checkLinks, linkTypeToCheck, checkChunks, chunkTypeToCheck, miOut, out nFoundIncompletePrefix, out nFoundComplete, /* includeIncomplete = */false);
                        // Debug builds check that narrowing by selection still leaves a complete
                        // match.
                        System.Diagnostics.Debug.Assert(nFoundComplete > 0);
                    }
                }

                System.Diagnostics.Debug.Assert(containsUpperOrLower || containsChunks);
                System.Diagnostics.Debug.Assert(nFoundComplete > 0);
                // Still both kinds: the search narrows to the newest type when it is among the
                // matches.
                if (containsUpperOrLower && containsChunks)
                {
                    if (containsLast)
                    {
                        if (lastType == upperLinkType || lastType == lowerLinkType)
                        {
                            checkLinks = CheckWhat.One;
                            linkTypeToCheck = lastType;
                            checkChunks = CheckWhat.None;
                            chunkTypeToCheck = "";
                        }
                        if (displayedChunkTypes.Contains(lastType))
                        {
                            checkLinks = CheckWhat.None;
                            linkTypeToCheck = "";
                            checkChunks = CheckWhat.One;
                            chunkTypeToCheck = lastType;
                        }
                        FindMenuItemByShortcut(linkTypePrefix + e.KeyChar, checkLinks, linkTypeToCheck, checkChunks, chunkTypeToCheck, miOut, out nFoundIncompletePrefix, out nFoundComplete, /* includeIncomplete = */false);
                    }
                }
                else if (containsUpperOrLower && !containsChunks && miOut.Count > 1)
                {
                    // Only link matches and more than one: narrow to the newest shown link level
                    // if it is among them.
                    if (containsLastUpperLower)
                    {
                        checkLinks = CheckWhat.One;
                        linkTypeToCheck = lastUpperLower;
                        checkChunks = CheckWhat.None;
                        chunkTypeToCheck = "";
                        FindMenuItemByShortcut(linkTypePrefix + e.KeyChar, checkLinks, linkTypeToCheck, checkChunks, chunkTypeToCheck, miOut, out nFoundIncompletePrefix, out nFoundComplete, /* includeIncomplete = */false);
                    }
                }
                else if (containsChunks && !containsUpperOrLower && miOut.Count > 1)
                {
                    // Same narrowing for chunk matches, using the newest displayed chunk type.
                    if (containsLastChunk)
                    {
                        checkLinks = CheckWhat.None;
                        linkTypeToCheck = "";
                        checkChunks = CheckWhat.One;
                        chunkTypeToCheck = lastChunk;
                        FindMenuItemByShortcut(linkTypePrefix + e.KeyChar, checkLinks, linkTypeToCheck, checkChunks, chunkTypeToCheck, miOut, out nFoundIncompletePrefix, out nFoundComplete, /* includeIncomplete = */false);
                    }
                }
                
                
                // Exactly one match applies its type and subtype; more than one keeps the key in
                // the prefix so a further key can separate them.
                if (miOut.Count == 1)
                {
                    ToolStripMenuItem mi = miOut[0];
                    if (mi.Tag is TLinkTag)
                    {
                        TLinkTag linkTag = (TLinkTag)(mi.Tag);
                        ApplyTypeAndSubtype(linkTag.type, linkTag.subType);

                    }
                    if (mi.Tag is TChunkTag)
                    {
                        TChunkTag chunkTag = (TChunkTag)(mi.Tag);
                        ApplyTypeAndSubtype(chunkTag.type, chunkTag.subType);
                    }

                    //
                    // At this point, we can reset linkTypePrefix
                    //
                    SetLinkTypePrefix("");
                }
                else
                    SetLinkTypePrefix(linkTypePrefix + e.KeyChar);
            }
        }

        void EditForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Removes this editor from Globalno.editForms by finding the entry whose value is this
            // form.
            string editedSentId = null;
            foreach (string sId in Globalno.editForms.Keys)
                if (Globalno.editForms[sId] == this)
                {
                    editedSentId = sId;
                    break;
                }
            if (editedSentId != null)
            {
                Globalno.editForms.Remove(editedSentId);
                System.Diagnostics.Debug.Assert(editedSentId == sent.id);
            }
        }

        void sbMain_ValueChanged(object sender, EventArgs e)
        {
            // Vertical scrolling runs the full RefreshNow, which also reclamps the bar; horizontal
            // scrolling only repaints.
            RefreshNow();
        }

        void dragTimer_Tick(object sender, EventArgs e)
        {
            //
            // Do autoscroll
            //
            if (!this.Visible)
                return;
            // Every 50 ms during a word or link drag, scrolls when the cursor is outside the
            // picture box, by the distance beyond the edge capped at 50: a cursor 20 pixels above
            // scrolls up 20 per tick, and one 100 pixels to the right scrolls right 50.
            if (!isWordDrag && !isLinkDrag)
                return;

            Point mouseCursor = new Point();
                Win32.GetCursorPos(ref mouseCursor);
                Win32.ScreenToClient(pbMain.Handle, ref mouseCursor);
            
            //
            // Vertical scroll
            //
            int wheelTicks = 0;     /* positive number means delta will decrease */
            int delta = 0;

            int pbMainHeight = pbMain.ClientSize.Height;
            if (mouseCursor.Y < 0)
            {
                delta = -1;
                wheelTicks = -mouseCursor.Y;

            }
            else if (mouseCursor.Y >= pbMainHeight)
            {
                delta = 1;
                wheelTicks = mouseCursor.Y - pbMainHeight - 1;
            }
            if (delta != 0)
            {
                wheelTicks = Math.Min(wheelTicks, 50);
                // Clamped to 0 and Maximum less LargeChange plus 1, the highest value a Windows
                // Forms scroll bar reaches through user input.
                int newScrollValue = Math.Max(0, Math.Min(sbMain.Value + delta * wheelTicks,
                    sbMain.Maximum - sbMain.LargeChange + 1));
                if (newScrollValue != sbMain.Value)
                    sbMain.Value = newScrollValue;
            }

            //
            // Horizontal scroll
            //
            wheelTicks = 0;     /* positive number means delta will decrease */
            delta = 0;

            int pbMainWidth = pbMain.ClientSize.Width;
            if (mouseCursor.X < 0)
            {
                delta = -1;
                wheelTicks = -mouseCursor.X;
            }
            else if (mouseCursor.X >= pbMainWidth)
            {
                delta = 1;
                wheelTicks = mouseCursor.X - pbMainWidth - 1;
            }
            if (delta != 0)
            {
                wheelTicks = Math.Min(wheelTicks, 50);
                int newScrollValue = Math.Max(0, Math.Min(sbBottom.Value + delta * wheelTicks,
                    sbBottom.Maximum - sbBottom.LargeChange + 1));
                if (newScrollValue != sbBottom.Value)
                    sbBottom.Value = newScrollValue;
            }
        }

        //******************************************************************************
        //
        // Printing
        //
        //******************************************************************************


        void ClrPrintMembers()
        {
            // Resets the print state so the next PrintPage call lays out a fresh clone; printFont
            // and printCyOtherPages are overwritten then.
            printLayouter = null;
            printSent = null;
            printPageCount = -1;
            printCurPage = -1;
        }

        void printDoc_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // The first page of a job clones the sentence and lays it out over the margin width
            // and height, with the word font rebuilt in points for the printer.
            if (printLayouter == null)
            {
                printSent = sent.Clone(false);
                Rectangle margBounds = e.MarginBounds;
                Font f = GetWordFont();
                // Family, size, style and character set are taken from the screen font.
                printFont = new Font(f.FontFamily, f.SizeInPoints, f.Style, GraphicsUnit.Point, f.GdiCharSet, f.GdiVerticalFont);
                printLayouter = new TSentenceLayouter2(margBounds.Width, margBounds.Height, printFont, e.Graphics, null,
                    upperLinkType, lowerLinkType, displayedChunkTypes, GetShowLemmas(), GetShowAna(), GetShowUpos(), eyeAbove, eyeBelow, null, null);
                printLayouter.Layout(printSent);

                int cyPage1 = e.MarginBounds.Height;
                // Later pages advance by nine tenths of the margin height, so neighbouring pages
                // repeat a tenth. With margin height 1000 and layout height 2500, the advance is
                // 900 and the count is 1 + ceil(1500 / 900) = 3, showing 0 to 1000, 900 to 1900
                // and 1800 to 2800.
                int cyPageN = 9 * e.MarginBounds.Height / 10;
                printCyOtherPages = cyPageN;

                if (printLayouter.yMaxUsed <= cyPage1)
                    printPageCount = 1;
                else
                    printPageCount = 1 + (printLayouter.yMaxUsed - cyPage1 + cyPageN - 1) / cyPageN;
                printCurPage = 0;
            }
            Graphics g = e.Graphics;
            printLayouter.g = g;

            // Clipped to the margins and shifted so page k shows the layout from k times the
            // advance.
            g.SetClip(e.MarginBounds);

            g.Transform = new Matrix();
            g.TranslateTransform(e.MarginBounds.Left, e.MarginBounds.Top);
            g.TranslateTransform(0, - printCyOtherPages * printCurPage);

            printLayouter.Draw(g, new TSentDrawExtra());

            printCurPage++;
            // The job ends when the page index reaches the count.
            e.HasMorePages = (printCurPage < printPageCount);
        }

        void printDoc_BeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            // Print state is cleared at both ends of a job, so each job starts its own layout.
            ClrPrintMembers();
        }

        void printDoc_EndPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            ClrPrintMembers();
        }





        private void EditForm_Load(object sender, EventArgs e)
        {
            RefreshNow();
        }

        void sbBottom_ValueChanged(object sender, EventArgs e)
        {
            pbMain.Invalidate();
            pbMain.Refresh();
        }

        private void EditForm_Resize(object sender, EventArgs e)
        {
            RefreshNow();
        }

        //******************************************************************************
        //
        // Link type prefix
        //
        //******************************************************************************
        class THintWindow : Control
        {
            /// <summary>
            /// Child control of the editor holding a two-column list of shortcut and type:subtype;
            /// a mouse click on a row applies that row's type and subtype.
            /// </summary>
            EditForm editForm;
            public ListView lv;

            public THintWindow(EditForm editForm_)
                : base(editForm_, "Hint Window")
            {
                editForm = editForm_;
                ColumnHeader ch1 = new ColumnHeader();
                ch1.Text = "";
                ch1.Width = 40;
                ColumnHeader ch2 = new ColumnHeader();
                ch2.Text = "";
                ch2.Width = 110;
                lv = new ListView();
                lv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom
                    | AnchorStyles.Left | AnchorStyles.Right;
                lv.Columns.AddRange(new ColumnHeader[] { ch1, ch2 });
                lv.HeaderStyle = ColumnHeaderStyle.Nonclickable;
                lv.Location = new Point(0, 0);
                lv.Name = "lv";
                lv.Size = new Size(150, 300);
                lv.UseCompatibleStateImageBehavior = false;
                lv.View = View.Details;
                lv.Visible = true;
                lv.HeaderStyle = ColumnHeaderStyle.None;
                lv.TabStop = false;
                lv.HotTracking = true;
                lv.FullRowSelect = true;
                lv.MouseClick += lv_MouseDoubleClick;

                Controls.Add(lv);

                TabStop = false;
                // The control takes the list's size, 150 by 300, until InitializeList fits the
                // height to the items.
                Size = lv.Size;
                InitializeList();
            }

            void lv_MouseDoubleClick(object sender, MouseEventArgs e)
            {
                // Rows without a tag are ignored; the tag is the same TLinkTag or TChunkTag as on
                // the menu item.
                ListViewItem lvi = lv.GetItemAt(e.X, e.Y);
                if (lvi == null || lvi.Tag == null)
                    return;
                if (lvi.Tag is TLinkTag)
                {
                    TLinkTag lt = (TLinkTag)lvi.Tag;
                    editForm.ApplyTypeAndSubtype(lt.type, lt.subType);
                }
                else if (lvi.Tag is TChunkTag)
                {
                    TChunkTag ct = (TChunkTag)lvi.Tag;
                    editForm.ApplyTypeAndSubtype(ct.type, ct.subType);
                }
            }

            public void Reposition()
            {
                // Sits in the lower right corner of the picture box, in the form's client
                // coordinates.
                System.Drawing.Point ptLocation = new Point(editForm.pbMain.Right - Width, editForm.pbMain.Bottom - Height);
                Location = ptLocation;
            }

            public void InitializeList()
            {
                // Lists every shortcut the typed prefix matches, complete or not, narrowed by the
                // selection as in EditForm_KeyPress: only chunks selected drops links, only links
                // selected drops chunks.
                lv.Items.Clear();

                bool anyUpperSelected = false, anyLowerSelected = false, anyChunkSelected = false;
                TSentence2 sent_ = editForm.sent;
                foreach (TChunk2 chunk in sent_.chunks)
                    if (chunk.selected && chunk.isLaidOut)
                    {
                        anyChunkSelected = true;
                    }
                foreach (TLink2 link in sent_.links)
                    if (link.isLaidOut && link.selected)
                    {
                        if (link.isLowerLink)
                            anyLowerSelected = true;
                        else
                            anyUpperSelected = true;
                    }
                bool anySelected = anyUpperSelected || anyLowerSelected;
                string linkTypePrefix = editForm.linkTypePrefix;

                List<ToolStripMenuItem> miOut = new List<ToolStripMenuItem>();
                int nFoundIncompletePrefix, nFoundComplete;
                CheckWhat checkLinks = CheckWhat.All, checkChunks = CheckWhat.All;
                string linkTypeToCheck = "", chunkTypeToCheck = "";
                editForm.FindMenuItemByShortcut(linkTypePrefix, checkLinks, linkTypeToCheck, checkChunks, chunkTypeToCheck, miOut, out nFoundIncompletePrefix, out nFoundComplete, /* includeIncomplete = */ true);
                bool containsUpperOrLower = false;
                bool containsChunks = false;
                bool modified = false;
                foreach (ToolStripMenuItem mi in miOut)
                {
                    if (mi == null || mi.Tag == null)
                        continue;
                    if (mi.Tag is TLinkTag)
                    {                        
                        string type = ((TLinkTag)(mi.Tag)).type;
                        if (type == editForm.upperLinkType)
                            containsUpperOrLower = true;
                        else if (type == editForm.lowerLinkType)
                            containsUpperOrLower = true;
                    }
                    else if (mi.Tag is TChunkTag)
                        containsChunks = true;
                }

                if (containsUpperOrLower && containsChunks)
                {
                    modified = false;
                    if (anyChunkSelected && !anySelected)
                    {
                        checkLinks = CheckWhat.None;
                        modified = true;
                        containsUpperOrLower = false;
                    }
                    if (anySelected && !anyChunkSelected)
                    {
                        checkChunks = CheckWhat.None;
                        modified = true;
                        containsChunks = false;
                    }
                    if (modified)
                        editForm.FindMenuItemByShortcut(linkTypePrefix, checkLinks, linkTypeToCheck, checkChunks, chunkTypeToCheck, miOut, out nFoundIncompletePrefix, out nFoundComplete, /* includeIncomplete = */ true);
                }

                TSaveSettings2 s = TSaveSettings2.settings;
                foreach (ToolStripMenuItem mi in miOut)
                {
                    if (mi == null || mi.Tag == null)
                        continue;
                    ListViewItem lvi = null;
                    if (mi.Tag is TLinkTag)
                    {
                        TLinkTag tag = (TLinkTag)mi.Tag;
                        TLinkType2 theLinkType = (s == null ? null : s.GetLinkType(tag.type));
                        TLinkSubType2 theLinkSubType = (theLinkType == null ? null : theLinkType.GetSubType(tag.subType));
                        if (theLinkType == null || theLinkSubType == null)
                            continue;

                        string anaPrefix = theLinkType.anaPrefix;
                        // A level without an ana prefix shows its type name, so a row reads like
                        // A:x.
                        if (anaPrefix == "")
                            anaPrefix = theLinkType.typeName;

                        lvi = new ListViewItem(theLinkSubType.shortcutKey);
                        lvi.SubItems.Add(anaPrefix + ":" + theLinkSubType.name);
                        lvi.Tag = tag;
                    }
                    else if (mi.Tag is TChunkTag)
                    {
                        TChunkTag tag = (TChunkTag)mi.Tag;
                        TChunkType2 theChunkType = (s == null ? null : s.GetChunkType(tag.type));
                        TChunkSubType2 theChunkSubType = (theChunkType == null ? null : theChunkType.GetSubType(tag.subType));
                        if (theChunkType == null || theChunkSubType == null)
                            continue;

                        string anaPrefix = theChunkType.anaPrefix;
                        if (anaPrefix == "")
                            anaPrefix = theChunkType.typeName;

                        lvi = new ListViewItem(theChunkSubType.shortcutKey);
                        lvi.SubItems.Add(anaPrefix + ":" + theChunkSubType.name);
                        lvi.Tag = tag;
                    }
                    if (lvi == null)
                        continue;
                    lv.Items.Add(lvi);
                }

                // Height fits the rows: 4 plus the first row's top plus one row height per item,
                // so three rows of 17 pixels starting at 0 give 55.
                int heightNew = 4;
                if (lv.Items.Count > 0)
                {
                    Rectangle rect = lv.GetItemRect(0, ItemBoundsPortion.Entire);
                    heightNew += rect.Top + lv.Items.Count * rect.Height;
                }
                lv.Height = heightNew;
                Height = heightNew;

                Reposition();
            }
        }

        private void SetLinkTypePrefix(string newPrefix)
        {
            // Stores the prefix, restarts the 3-second timeout and shows it upper-cased in the
            // status bar. An empty prefix hides the hint window; otherwise the window is shown,
            // refilled, and focus returns to the picture box.
            linkTypePrefix = newPrefix;
            linkTypeLastKey = DateTime.UtcNow;
            tslLinkTypePrefix.Text = linkTypePrefix.ToUpper();

            if (newPrefix == "")
            {
                if (hintWnd.Visible)
                    hintWnd.Visible = false;
            }
            else
            {
                if (!hintWnd.Visible)
                    hintWnd.Visible = true;
                hintWnd.BringToFront();
                hintWnd.InitializeList();
                hintWnd.lv.Visible = true;
                hintWnd.Refresh();
                hintWnd.InitializeList();
                pbMain.Focus();
            }
        }

        /// <summary>
        /// Clears the prefix once 3000 ms pass without a key, checked on each timer tick.
        /// </summary>
        void linkTypePrefixTimer_Tick(object sender, EventArgs e)
        {
            //
            // Check the time elapsed since the last keypress
            //
            if (linkTypePrefix != "" && DateTime.UtcNow.Subtract(linkTypeLastKey).TotalMilliseconds > 3000)
                SetLinkTypePrefix("");
        }


        //
        // This function is called from the settings dialog box
        // to notify the sentence editors about changes in settings
        // which affect the sentence editors.
        //
        public void OnSettingsChanged()
        {
            // A settings change rebuilds the edit buttons and display menus, drops the typed
            // prefix, and forces the next layout onto a new layouter even at the same size.
            RebuildLinkAndChunkGui();
            RebuildLinkChunkMenus();
            SetLinkTypePrefix("");
            forceNewLayouter = true;
            pbMain.Invalidate();
            pbMain.Refresh();
        }

        void RepositionHintForm()
        {
            if (hintWnd.Visible)
                hintWnd.Reposition();
        }

        void EditForm_Move(object sender, EventArgs e)
        {
            RepositionHintForm();
        }

        void EditForm_Deactivate(object sender, EventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("Deactivate begins");
            System.Diagnostics.Debug.WriteLine("Deactivate ends");
        }

        void EditForm_Activated(object sender, EventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("Activated begins");
            System.Diagnostics.Debug.WriteLine("Activated ends");
        }

        void tbbEyeOfGod_Click(object sender, EventArgs e)
        {
            // Applies a tbbEyeOfGod menu choice from its two-character tag, then rebuilds the menu
            // so the check marks follow, and redraws.
            if (sender == null)
                return;
            ToolStripMenuItem mi = (ToolStripMenuItem)sender;
            if (mi.Tag == null)
                return;
            string s = (string)mi.Tag;

            if (s == null || s.Length != 2)
                return;
            bool above = (s[0] == 'a');
            TEyeDisplay type = Globalno.StrToEyeDisplay(s.Substring(1));

            if (above)
                eyeAbove = type;
            else
                eyeBelow = type;

            RebuildEyeOfGodMenu();
            RefreshNow();
        }

        private void tbbExportImage_Click(object sender, EventArgs e)
        {
            // Exports the sentence as an image: a 10 by 10 layout measures the needed size,
            // ExportImageForm turns that into a resolution and output size, and a second layout at
            // the output size is drawn scaled by dpi over dpiOrig with smoothing, then saved with
            // that resolution.
            if (dlgExportImage.ShowDialog(this) != DialogResult.OK)
                return;

            string bitmapFn = dlgExportImage.FileName;

            int cx = 10, cy = 10;
            Bitmap bm = new Bitmap(cx, cy, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            Graphics g = Graphics.FromImage(bm);

            g.FillRectangle(new SolidBrush(Color.White), 0, 0, cx, cy);
            g.Transform = new Matrix();

            // The 10 by 10 area is only a starting size; xMaxUsed and yMaxUsed give the extent the
            // sentence needs.
            TSentenceLayouter2 l = new TSentenceLayouter2(cx, cy, GetWordFont(), g, null,
                upperLinkType, lowerLinkType, displayedChunkTypes, GetShowLemmas(), GetShowAna(), GetShowUpos(), eyeAbove, eyeBelow, null, null);
            l.Layout(sent);
            cx = l.xMaxUsed;
            cy = l.yMaxUsed;

            bm.Dispose();

            ExportImageForm eif = new ExportImageForm(cx, cy);
            if (eif.ShowDialog(this) != DialogResult.OK)
                return;

            int dpi = eif.dpi;
            cx = eif.cxOut;
            cy = eif.cyOut;

            // The final bitmap is 24-bit RGB without alpha and is filled white before drawing.
            bm = new Bitmap(cx, cy, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            g = Graphics.FromImage(bm);

            g.FillRectangle(new SolidBrush(Color.White), 0, 0, cx, cy);
            g.Transform = new Matrix();

            // Scale example: dpi 300 over dpiOrig 96 gives 3.125, so a 400-unit wide drawing fills
            // 1250 pixels.
            float scale = (float)eif.dpi / (float)eif.dpiOrig;

            g.ScaleTransform(scale, scale);

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            l = new TSentenceLayouter2(cx, cy, GetWordFont(), g, null,
                upperLinkType, lowerLinkType, displayedChunkTypes, GetShowLemmas(), GetShowAna(), GetShowUpos(), eyeAbove, eyeBelow, null, null);
            l.Layout(sent);
            l.Draw(g, new TSentDrawExtra());

            bm.SetResolution(dpi, dpi);
            bm.Save(bitmapFn);

            bm.Dispose();
        }
    }
}
