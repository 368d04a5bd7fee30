/*
 * Exposes icon-font glyphs as ready-made one-character strings, so bindings and code can use a
 * named field instead of a raw character reference. The static constructor fills every field once,
 * before the class is first used, by passing each hex reference through FontHelper.GetCharacter. A
 * few names are then pointed at glyphs already loaded, so two fields can share one character.
 * Because all of this work happens during type initialization, a reference that fails to parse
 * makes the whole class unusable rather than just one field.
 */
namespace Brireren.Fonts
{
    using Catel;
    using Catel.IO;

    /// <summary>
    /// Static and read-only throughout, so the values cannot be swapped at run time. Changing a
    /// glyph means editing its reference in the static constructor below.
    /// </summary>
    public static class EltaRa
    {
        /// <summary>
        /// Each field holds exactly one character produced from its matching reference in the
        /// static constructor. It only looks like the intended icon when it is displayed in a font
        /// that defines that code.
        /// </summary>
        public static readonly string Add;
        public static readonly string AddCleanSweep;
        public static readonly string Calculate;
        public static readonly string Checklist;
        public static readonly string ClearGrouping;
        public static readonly string ClearSorting;
        public static readonly string Clock;
        public static readonly string Computer;
        public static readonly string Date;
        public static readonly string Dots;
        public static readonly string DragAndDrop;
        public static readonly string Factory;
        public static readonly string Filter;
        public static readonly string FilterClearAllDataGridFilters;
        public static readonly string FilterAdd;
        public static readonly string FilterClear;
        public static readonly string FilterNext;
        public static readonly string FixIt;
        public static readonly string Folder;
        public static readonly string Grid;
        public static readonly string GridHorz;
        public static readonly string GridVert;
        public static readonly string GroupByAdd;
        public static readonly string GroupByEmpty;
        public static readonly string GroupByGear;
        public static readonly string GroupByLabel;
        public static readonly string GroupByRectangles;
        public static readonly string GroupByT;
        public static readonly string Highlighting;
        public static readonly string Keyboard;
        public static readonly string MachineId;
        public static readonly string Menu;
        public static readonly string MinMax;
        public static readonly string Minus;
        public static readonly string Monitor;
        public static readonly string NavigateUp;
        public static readonly string Normalize;
        public static readonly string OpenInExplorer;
        public static readonly string Part;
        public static readonly string Pinned;
        public static readonly string Plug;
        public static readonly string Rantt;
        public static readonly string Refresh;
        public static readonly string Remove;
        public static readonly string RemoveCleanSweep;
        public static readonly string RemoveSmall;
        public static readonly string Save;
        public static readonly string SaveAll;
        public static readonly string SaveAs;
        public static readonly string Scheduling;
        public static readonly string Sequence;
        public static readonly string Settings;
        public static readonly string SettingsSmall;
        public static readonly string ShoppingCart;
        public static readonly string Shortage;
        public static readonly string SmileGood;
        public static readonly string SortByAZ;
        public static readonly string SortByDate;
        public static readonly string SortByPart;
        public static readonly string SortByShoppingCart;
        public static readonly string Squirrel;
        public static readonly string Sync;
        public static readonly string TooEarly;
        public static readonly string TooLate;
        public static readonly string TooLate2;
        public static readonly string Tooltip;
        public static readonly string Unpinned;
        public static readonly string Unscheduling;
        public static readonly string Validate;
        public static readonly string Wg;
        public static readonly string WorkspaceNew;
        public static readonly string WorkspaceSave;
        public static readonly string Zoom;
        public static readonly string ZoomReset;
        /// <summary>
        /// The fields from here to the end have no reference of their own. The constructor copies
        /// another field's value into each one, so, for example, Rows shows the same glyph as
        /// GridHorz.
        /// </summary>
        public static readonly string Graph;
        public static readonly string Rows;
        public static readonly string Columns;
        public static readonly string Select;
        public static readonly string SortByNothing;
        public static readonly string GroupByNothing;
        public static readonly string Remove1;

        /// <summary>
        /// The runtime runs this once, before the first access to any field, so no locking is
        /// needed. Readonly static fields can be assigned only here or in their initializers.
        /// </summary>
        static EltaRa()
        {
            // The argument keeps the full reference form. GetCharacter strips the prefix and the
            // trailing semicolon, so "&#xf137;" becomes "f137" and is parsed as hexadecimal to the
            // character U+F137.
            Add = FontHelper.GetCharacter("&#xf137;");
            AddCleanSweep = FontHelper.GetCharacter("&#xf16d;");
            Calculate = FontHelper.GetCharacter("&#xf138;");
            Checklist = FontHelper.GetCharacter("&#xf141;");
            ClearGrouping = FontHelper.GetCharacter("&#xf162;");
            ClearSorting = FontHelper.GetCharacter("&#xf15c;");
            Clock = FontHelper.GetCharacter("&#xf153;");
            Computer = FontHelper.GetCharacter("&#xf108;");
            Date = FontHelper.GetCharacter("&#xf15d;");
            Dots = FontHelper.GetCharacter("&#xf146;");
            DragAndDrop = FontHelper.GetCharacter("&#xf16a;");
            Factory = FontHelper.GetCharacter("&#xf16f;");
            Filter = FontHelper.GetCharacter("&#xf116;");
            // Names follow the glyph's use rather than the order of the codes;
            // FilterClearAllDataGridFilters and FilterClear, for instance, use different codes.
            FilterClearAllDataGridFilters = FontHelper.GetCharacter("&#xf157;");
            FilterAdd = FontHelper.GetCharacter("&#xf14d;");
            FilterClear = FontHelper.GetCharacter("&#xf154;");
            FilterNext = FontHelper.GetCharacter("&#xf156;");
            FixIt = FontHelper.GetCharacter("&#xf133;");
            Folder = FontHelper.GetCharacter("&#xf10a;");
            Grid = FontHelper.GetCharacter("&#xf10b;");
            GridHorz = FontHelper.GetCharacter("&#xf117;");
            GridVert = FontHelper.GetCharacter("&#xf118;");
            GroupByAdd = FontHelper.GetCharacter("&#xf16c;");
            GroupByEmpty = FontHelper.GetCharacter("&#xf166;");
            GroupByGear = FontHelper.GetCharacter("&#xf163;");
            GroupByLabel = FontHelper.GetCharacter("&#xf167;");
            GroupByRectangles = FontHelper.GetCharacter("&#xf164;");
            GroupByT = FontHelper.GetCharacter("&#xf168;");
            Highlighting = FontHelper.GetCharacter("&#xf11f;");
            // The order of these direct assignments does not matter, since each one reads only its
            // own literal.
            Keyboard = FontHelper.GetCharacter("&#xf102;");
            MachineId = FontHelper.GetCharacter("&#xf152;");
            Menu = FontHelper.GetCharacter("&#xf15a;");
            MinMax = FontHelper.GetCharacter("&#xf119;");
            Minus = FontHelper.GetCharacter("&#xf13a;");
            Monitor = FontHelper.GetCharacter("&#xf10c;");
            NavigateUp = FontHelper.GetCharacter("&#xf123;");
            Normalize = FontHelper.GetCharacter("&#xf10d;");
            OpenInExplorer = FontHelper.GetCharacter("&#xf112;");
            Part = FontHelper.GetCharacter("&#xf15e;");
            Pinned = FontHelper.GetCharacter("&#xf10f;");
            Plug = FontHelper.GetCharacter("&#xf151;");
            Rantt = FontHelper.GetCharacter("&#xf13c;");
            Refresh = FontHelper.GetCharacter("&#xf103;");
            Remove = FontHelper.GetCharacter("&#xf125;");
            RemoveCleanSweep = FontHelper.GetCharacter("&#xf16e;");
            RemoveSmall = FontHelper.GetCharacter("&#xf165;");
            Save = FontHelper.GetCharacter("&#xf120;");
            SaveAll = FontHelper.GetCharacter("&#xf158;");
            SaveAs = FontHelper.GetCharacter("&#xf13e;");
            Scheduling = FontHelper.GetCharacter("&#xf134;");
            Sequence = FontHelper.GetCharacter("&#xf136;");
            Settings = FontHelper.GetCharacter("&#xf115;");
            SettingsSmall = FontHelper.GetCharacter("&#xf16b;");
            ShoppingCart = FontHelper.GetCharacter("&#xf15f;");
            Shortage = FontHelper.GetCharacter("&#xf142;");
            SmileGood = FontHelper.GetCharacter("&#xf13f;");
            SortByAZ = FontHelper.GetCharacter("&#xf169;");
            SortByDate = FontHelper.GetCharacter("&#xf15b;");
            SortByPart = FontHelper.GetCharacter("&#xf160;");
            SortByShoppingCart = FontHelper.GetCharacter("&#xf161;");
            Squirrel = FontHelper.GetCharacter("&#xf140;");
            Sync = FontHelper.GetCharacter("&#xf105;");
            TooEarly = FontHelper.GetCharacter("&#xf143;");
            TooLate = FontHelper.GetCharacter("&#xf144;");
            TooLate2 = FontHelper.GetCharacter("&#xf145;");
            Tooltip = FontHelper.GetCharacter("&#xf14e;");
            Unpinned = FontHelper.GetCharacter("&#xf110;");
            Unscheduling = FontHelper.GetCharacter("&#xf135;");
            Validate = FontHelper.GetCharacter("&#xf13b;");
            Wg = FontHelper.GetCharacter("&#xf150;");
            WorkspaceNew = FontHelper.GetCharacter("&#xf11c;");
            WorkspaceSave = FontHelper.GetCharacter("&#xf11d;");
            Zoom = FontHelper.GetCharacter("&#xf106;");
            // ZoomReset is the last glyph read from a reference. Every field assigned after this
            // point reuses one of the values above.
            ZoomReset = FontHelper.GetCharacter("&#xf107;");

            // These copies must stay after the direct assignments. A static readonly string field
            // starts as null, so moving an alias above its source would leave the alias null.
            Graph = MinMax;
            Rows = GridHorz;
            Columns = GridVert;
            Select = Filter;
            SortByNothing = ClearSorting;
            GroupByNothing = ClearGrouping;
            // Remove1 and RemoveSmall therefore always hold the same string, while Remove keeps
            // its own separate glyph.
            Remove1 = RemoveSmall;
        }
    }
}
