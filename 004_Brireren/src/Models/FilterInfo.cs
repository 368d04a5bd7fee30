/*
 * Describes one filter scheme for display. It holds a required title, the scheme itself and an
 * optional file name, plus a scope and a selection flag that can change. FullTitle joins the scope
 * and the title. A change to Scope also raises a change notification for FullTitle, so bindings to
 * it stay current.
 */
namespace Brireren.Models
{
    using Catel;
    using Catel.Data;
    using Orc.FilterBuilder;

    public class FilterInfo : ModelBase
    {
        /// <summary>
        /// Scope and IsSelected are registered Catel properties that raise change notifications.
        /// Title, FilterScheme and FileName are fixed once the constructor has run.
        /// </summary>
        public static readonly PropertyData ScopeProperty = RegisterProperty(nameof(Scope), typeof(string));

        public static readonly PropertyData IsSelectedProperty = RegisterProperty(nameof(IsSelected), typeof(bool));

        public FilterInfo(string title, FilterScheme filterScheme, string fileName)
        {
            // title must not be blank and filterScheme must not be null. fileName is stored
            // without a check and may be null.
            Argument.IsNotNullOrWhitespace(() => title);
            Argument.IsNotNull(() => filterScheme);

            Title = title;
            FilterScheme = filterScheme;

            FileName = fileName;
        }

        public string Scope
        {
            get { return GetValue<string>(ScopeProperty); }
            set { SetValue(ScopeProperty, value); }
        }

        public bool IsSelected
        {
            get { return GetValue<bool>(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public string Title { get; }

        public FilterScheme FilterScheme { get; }

        public string FileName { get; }

        public string FullTitle
        {
            get
            {
                // For example, Scope "Sales" and Title "Open" give "Sales/Open". A null, empty or
                // whitespace Scope gives just "Open".
                if (!string.IsNullOrWhiteSpace(Scope))
                {
                    return $"{Scope}/{Title}";
                }

                return Title;
            }
        }

        #region Methods
        protected override void OnPropertyChanged(AdvancedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.PropertyName.Equals(nameof(Scope)))
            {
                RaisePropertyChanged(nameof(FullTitle));
            }

            if (e.PropertyName.Equals(nameof(Title)))
            {
                RaisePropertyChanged(nameof(FullTitle));
            }
        }
        #endregion
    }
}
