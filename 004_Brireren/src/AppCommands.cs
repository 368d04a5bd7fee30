/*
 * Defines the application's command catalogue as nested static groups, each pairing a constant
 * command name of the form "Group.Action" with a matching static InputGesture field named after it
 * plus "InputGesture". The names are plain strings, so any code that registers or looks up a
 * command must use exactly the same text. The gestures are WPF key and modifier combinations,
 * built once when each group is first touched. A null gesture means the command has no keyboard
 * shortcut.
 */
namespace Brireren
{
    using Catel.Windows.Input;
    using System.Windows.Input;
    using InputGesture = Catel.Windows.Input.InputGesture;

    /// <summary>
    /// A command is referenced as AppCommands.Group.Name and its shortcut as
    /// AppCommands.Group.NameInputGesture; every group keeps the two members side by side with the
    /// same prefix.
    /// </summary>
    public static class AppCommands
    {
        public static class Application
        {
            public const string Exit = "Application.Exit";
            public const string CheckForUpdates = "Application.CheckForUpdates";
            public const string Restart = "Application.Restart";
            public const string About = "Application.About";
            public const string FileAssociation = "Application.FileAssociation";
            public const string GenerateCommandLine = "Application.GenerateCommandLine";

            /// <summary>
            /// Alt+F4 for Exit; a gesture built from a key alone, as About below with F1, carries
            /// no modifiers.
            /// </summary>
            public static readonly InputGesture ExitInputGesture = new(Key.F4, ModifierKeys.Alt);
            /// <summary>
            /// Null here and in the other null fields means these commands get no key binding at
            /// all.
            /// </summary>
            public static readonly InputGesture CheckForUpdatesInputGesture = null;
            public static readonly InputGesture RestartInputGesture = null;
            public static readonly InputGesture AboutInputGesture = new(Key.F1);
            public static readonly InputGesture FileAssociationInputGesture = null;
            public static readonly InputGesture GenerateCommandLineInputGesture = null;
        }

        public static class Logging
        {
            public const string ShowLogViewer = "Logging.ShowLogViewer";

            public static readonly InputGesture ShowLogViewerInputGesture = new(Key.L, ModifierKeys.Control);
        }

        public static class Memento
        {
            public const string Undo = "Memento.Undo";
            public const string Redo = "Memento.Redo";

            public static readonly InputGesture UndoInputGesture = new(Key.Z, ModifierKeys.Control);
            public static readonly InputGesture RedoInputGesture = new(Key.Y, ModifierKeys.Control);
        }

        public static class Edit
        { 
            public const string FindReplace = "Edit.FindReplace";

            public static readonly InputGesture FindReplaceInputGesture = new(Key.F, ModifierKeys.Control);

        }

        /// <summary>
        /// Modifier flags are combined with bitwise OR, so SaveAll is Control+Shift+S and CloseAll
        /// needs Alt, Control and Shift held together with F4.
        /// </summary>
        public static class Project
        {
            public const string New = "Project.New";
            public const string Open = "Project.Open";
            public const string Refresh = "Project.Refresh";
            public const string Save = "Project.Save";
            public const string SaveAs = "Project.SaveAs";
            public const string SaveAll = "Project.SaveAll";
            public const string Undo = "Project.Undo";
            public const string Redo = "Project.Redo";
            public const string Close = "Project.Close";
            public const string CloseAll = "Project.CloseAll";
            public const string NextTab = "Project.NextTab";
            public const string PreviousTab = "Project.PreviousTab";
            public const string GoToGridLine = "Project.GoToGridLine";
            public const string CopyFullPath = "Project.CopyFullPath";

            public static readonly InputGesture NewInputGesture = new(Key.N, ModifierKeys.Control);
            public static readonly InputGesture OpenInputGesture = new(Key.O, ModifierKeys.Control);
            public static readonly InputGesture RefreshInputGesture = new(Key.R, ModifierKeys.Control);
            public static readonly InputGesture SaveInputGesture = new(Key.S, ModifierKeys.Control);
            public static readonly InputGesture SaveAsInputGesture = null;
            public static readonly InputGesture SaveAllInputGesture = new(Key.S, ModifierKeys.Control | ModifierKeys.Shift);
            public static readonly InputGesture UndoInputGesture = new(Key.Z, ModifierKeys.Control);
            public static readonly InputGesture RedoInputGesture = new(Key.Y, ModifierKeys.Control);
            public static readonly InputGesture CloseInputGesture = new(Key.F4, ModifierKeys.Control);
            public static readonly InputGesture CloseAllInputGesture = new(Key.F4, ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift);
            /// <summary>
            /// NextTab and PreviousTab differ only by Shift, so the same Tab key serves both
            /// directions.
            /// </summary>
            public static readonly InputGesture NextTabInputGesture = new(Key.Tab, ModifierKeys.Control);
            public static readonly InputGesture PreviousTabInputGesture = new(Key.Tab, ModifierKeys.Control | ModifierKeys.Shift);
            public static readonly InputGesture GoToGridLineInputGesture = new(Key.G, ModifierKeys.Control);
            public static readonly InputGesture CopyFullPathInputGesture = new(Key.C, ModifierKeys.Control | ModifierKeys.Shift);
        }

        public static class Settings
        {
            public const string General = "Settings.General";

            /// <summary>
            /// Control+Alt+S differs from Save (Control+S) and SaveAll (Control+Shift+S) only by
            /// its modifiers.
            /// </summary>
            public static readonly InputGesture GeneralInputGesture = new(Key.S, ModifierKeys.Control | ModifierKeys.Alt);
        }

        /// <summary>
        /// The FeatureToggles and StatusBar groups each hold a single command that has no shortcut.
        /// </summary>
        public static class FeatureToggles
        {
            public const string Manage = "FeatureToggles.Manage";

            public static readonly InputGesture ManageInputGesture = null;
        }

        public static class StatusBar
        {
            public const string CopyVersion = "StatusBar.CopyVersion";

            public static readonly InputGesture CopyVersionInputGesture = null;
        }
    }
}
