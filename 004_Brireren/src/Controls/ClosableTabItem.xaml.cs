/*
 * Draws a document tab header that shows the tab's title, knows whether it is the selected tab,
 * and can close itself. On load it binds Title to the data context's Title, finds the enclosing
 * TabControl, subscribes to its selection changes and computes IsSelected. On unload it drops both
 * event subscriptions, so Loaded and Unloaded handlers stay paired across repeated loads. A theme
 * change refreshes the binding that feeds AccentBrush, and closing removes the data context from
 * the enclosing TabControl.
 */
namespace Brireren.Controls;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Catel.MVVM;
using Catel.Windows;
using ControlzEx.Theming;

/// <summary>
/// Interaction logic for ClosableTabItem.xaml
/// </summary>
public partial class ClosableTabItem : System.Windows.Controls.UserControl
{
    /// <summary>
    /// Cached on load so the selection can be read and the same TabControl can be unsubscribed on
    /// unload.
    /// </summary>
    private TabControl _tabControl;

    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), 
        typeof(ClosableTabItem), new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty CanCloseProperty = DependencyProperty.Register(nameof(CanClose), typeof(bool),
        typeof(ClosableTabItem), new PropertyMetadata(true));

    public static readonly DependencyProperty AccentBrushProperty = DependencyProperty.Register(
        nameof(AccentBrush), typeof(Brush), typeof(ClosableTabItem), new PropertyMetadata(null));

    public static readonly DependencyProperty TabItemProperty = DependencyProperty.Register(
        nameof(TabItem), typeof(ITabItem), typeof(ClosableTabItem), new PropertyMetadata(null));

    public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
        nameof(IsSelected), typeof(bool), typeof(ClosableTabItem), new PropertyMetadata(false));

    public ClosableTabItem()
    {
        InitializeComponent();

        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    public string Title
    {
        get { return (string)GetValue(TitleProperty); }
        set { SetValue(TitleProperty, value); }
    }

    public bool CanClose
    {
        get { return (bool)GetValue(CanCloseProperty); }
        set { SetValue(CanCloseProperty, value); }
    }

    public Brush AccentBrush
    {
        get { return (Brush)GetValue(AccentBrushProperty); }
        set { SetValue(AccentBrushProperty, value); }
    }

    public ITabItem TabItem
    {
        get { return (ITabItem)GetValue(TabItemProperty); }
        set { SetValue(TabItemProperty, value); }
    }

    public bool IsSelected
    {
        get { return (bool)GetValue(IsSelectedProperty); }
        set { SetValue(IsSelectedProperty, value); }
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // The binding source is the DataContext object present at load time, not a binding to
        // DataContext, so a later DataContext change keeps showing the old object's title until
        // the next Loaded.
        SetBinding(TitleProperty, new Binding
        {
            Source = DataContext,
            Path = new PropertyPath(nameof(ITabItem.Title))
        });

        _tabControl = this.FindVisualAncestorByType<TabControl>();
        if (_tabControl is not null)
        {
            _tabControl.SelectionChanged += OnTabControlSelectionChanged;
        }

        UpdateState();

        ThemeManager.Current.ThemeChanged += OnThemeChanged;
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        if (_tabControl is not null)
        {
            _tabControl.SelectionChanged -= OnTabControlSelectionChanged;
        }

        ThemeManager.Current.ThemeChanged -= OnThemeChanged;
    }

    private void OnThemeChanged(object sender, ThemeChangedEventArgs e)
    {
        // UpdateTarget re-reads the binding source so a theme-dependent brush is resolved again;
        // when AccentBrush has no binding, nothing happens.
        GetBindingExpression(AccentBrushProperty)?.UpdateTarget();
    }

    private void OnTabControlSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        UpdateState();
    }

    private void OnCloseButtonClick(object sender, RoutedEventArgs e)
    {
        if (!CanClose)
        {
            return;
        }

        // Looks up the ancestor again instead of using _tabControl; nothing is removed when no
        // TabControl encloses the control.
        var tabControl = this.FindVisualAncestorByType<TabControl>();
        if (tabControl is not null)
        {
            tabControl.RemoveAndUpdateSelection(DataContext);
        }
    }

    private void UpdateState()
    {
        var isSelected = false;

        var item = _tabControl?.SelectedItem as ITabItem;
        if (item is not null)
        {
            // Compares references, because == on an interface type is reference equality. When
            // nothing is selected, or the selected item is not an ITabItem, the tab stays
            // unselected.
            isSelected = (TabItem == item);
        }

        SetCurrentValue(IsSelectedProperty, isSelected);
    }
}
