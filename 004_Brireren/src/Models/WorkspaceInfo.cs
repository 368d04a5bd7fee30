/*
 * Describes a workspace by its title and file path, takes a scope from the folder that holds the
 * file, and tracks selection as a notifying property.
 */
using System;
using System.Diagnostics;
using System.IO;
using Catel;
using Catel.Data;

namespace Brireren.Models
{
    /// <summary>
    /// Representation of a workspace
    /// </summary>
    public class WorkspaceInfo : ModelBase
    {
        public WorkspaceInfo(string title, string fileName)
        {
            Argument.IsNotNullOrWhitespace(() => title);
            Argument.IsNotNullOrWhitespace(() => fileName);

            Title = title;
            FileName = fileName;
            // Scope is the name of the file's immediate parent folder, so a fileName of
            // work/alpha/ws.xml gives the scope alpha.
            Scope = new FileInfo(fileName).Directory!.Name;
        }

        public string Scope { get; }

        public bool IsSelected
        {
            get { return GetValue<bool>(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public string Title { get; }

        public string FileName { get; }

        /// <summary>
        /// Puts the scope in front of the title when there is one, so the title Main in folder
        /// alpha gives alpha/Main; a blank scope leaves just the title.
        /// </summary>
        public string FullTitle
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Scope))
                {
                    return $"{Scope}/{Title}";
                }

                return Title;
            }
        }

        public static readonly PropertyData IsSelectedProperty = RegisterProperty("IsSelected", typeof(bool));

        [DebuggerNonUserCode]
        protected override void OnPropertyChanged(AdvancedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.PropertyName.Equals("Scope"))
            {
                RaisePropertyChanged(nameof(FullTitle));
            }

            if (e.PropertyName.Equals("Title"))
            {
                RaisePropertyChanged(nameof(FullTitle));
            }
        }
    }
}
