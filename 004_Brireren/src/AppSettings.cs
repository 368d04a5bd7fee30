/*
 * Setting key names and their default values, grouped by area; each key string is paired with a
 * DefaultValue constant where one exists.
 */
namespace Brireren
{
    public static class AppSettings
    {
        public const string Separator = "|";
        public const string NullValue = "{{null}}";

        public static class Application
        {
            /// <summary>
            /// EULA keys; the acceptance date key has no default constant.
            /// </summary>
            public static class Eula
            {
                public const string AcceptedEula = "Eula.AcceptedEula";
                public const bool AcceptedEulaDefaultValue = false;

                public const string AcceptanceDate = "Eula.AcceptanceDate";
            }

            public static class General
            {
                /// <summary>
                /// This key uses the App prefix rather than General, and defaults to an empty
                /// string.
                /// </summary>
                public const string AppDisplayVersion = "App.DisplayVersion";
                public const string AppDisplayVersionDefaultValue = "";

                public const string ShowReleaseNotesAfterUpdate = "General.ShowReleaseNotesAfterUpdate";
                public const bool ShowReleaseNotesAfterUpdateDefaultValue = false;

                /// <summary>
                /// Address of the release notes server; the default is the release notes service's own.
                /// </summary>
                public const string ReleaseNotesServer = "General.ReleaseNotesServer";

                public const string RememberLastProjectLocation = "General.RememberLastProjectLocation";
                public const bool RememberLastProjectLocationDefaultValue = true;

                public const string EnableAnalytics = "General.EnableAnalytics";
                public const bool EnableAnalyticsDefaultValue = false;

                /// <summary>
                /// Holds one of the three strings below; the default is the prompting variant.
                /// </summary>
                public const string AutomaticProjectRefreshOption = "General.AutomaticProjectRefreshOption";

                public const string AutomaticProjectRefreshDisabled = "Disabled";
                public const string AutomaticProjectRefreshWithPrompting = "EnabledWithPrompting";
                public const string AutomaticProjectRefreshWithoutPrompting = "EnabledWithoutPrompting";

                public const string AutomaticProjectRefreshOptionDefaultValue = AutomaticProjectRefreshWithPrompting;

                public const string CrashReportingMode = "General.CrashReportingMode";
                /// <summary>
                /// Typed as the crash reporting enum; reporting is off by default.
                /// </summary>
                public const Brireren.CrashReportingMode CrashReportingModeDefaultValue = Brireren.CrashReportingMode.Disabled;

                /// <summary>
                /// Persisted expert flag, off by default.
                /// </summary>
                public const string IsExpertMode = "General.IsExpertMode";
                public const bool IsExpertModeDefaultValue = false;

                public const string TrackWorkspaceChanges = "General.TrackWorkspaceChanges";
                public const bool TrackWorkspaceChangesDefaultValue = true;
            }

            public static class Theming
            {
                /// <summary>
                /// Base color scheme name, Light by default.
                /// </summary>
                public const string BaseColorScheme = "Theming.BaseColorScheme";
                public const string BaseColorSchemeDefaultValue = "Light";
            }
        }

        /// <summary>
        /// Project-level keys; several defaults come from other constants rather than literals.
        /// </summary>
        public static class Project
        {
            public const string LastProjectLocation = "Project.LastProjectLocation";
            public const string LastActiveProjectLocation = "Project.LastActiveProjectLocation";

            public const string LastWorkspace = "Project.LastWorkspace";
            /// <summary>
            /// Defaults to the Workspaces default name, which is "Default".
            /// </summary>
            public const string LastWorkspaceDefaultValue = Brireren.Workspaces.DefaultWorkspaceName;
           
            public const string ToolTipRecordSorting = "Project.ToolTipRecordSorting";
            /// <summary>
            /// Enum defaults are stored as member names, here "None"; the grouping default below
            /// does the same.
            /// </summary>
            public const string ToolTipRecordSortingDefaultValue = nameof(RecordSortingOrder.None);

            public const string ToolTipRecordsFilter = "Project.ToolTipRecordsFilter";
            public const string ToolTipRecordsFilterDefaultValue = "";

            public const string ToolTipRecordGrouping = "Project.ToolTipRecordGrouping";
            public const string ToolTipRecordGroupingDefaultValue = nameof(RecordGrouping.None);

            /// <summary>
            /// Tool-tip attribute settings use this prefix and the part names below; only
            /// visibility has a default, which is true.
            /// </summary>
            public const string ToolTipAttributePrefix = "Project.ToolTipAttribute";

            public const string ToolTipAttributeIsVisible = "IsVisible";
            public const bool ToolTipAttributeIsVisibleDefaultValue = true;

            public const string ToolTipAttributeCategory = "Category";

            public const string ToolTipAttributePosition = "Position";

            public const string RefreshMode = "Project.RefreshMode";
            /// <summary>
            /// Typed enum default IncludeAll (every file counts, except the exception files); the
            /// exception file list under the next key defaults to empty.
            /// </summary>
            public const Brireren.RefreshMode RefreshModeDefaultValue = Brireren.RefreshMode.IncludeAll;

            public const string RefreshModeExceptionFiles = "Project.RefreshMode.ExceptionFiles";
            public const string RefreshModeExceptionFilesDefaultValue = "";

            public const string LastFilterScheme = "Project.LastFilterScheme";
            /// <summary>
            /// Default filter scheme name for the LastFilterScheme key.
            /// </summary>
            public const string FilterSchemeDefaultValue = "Default";
        }
    }
}
