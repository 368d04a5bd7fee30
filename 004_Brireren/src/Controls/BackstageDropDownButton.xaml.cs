/*
 * Provides a backstage drop-down button whose header icon is drawn from a font glyph and coloured
 * from the current theme. UpdateImage runs when ImageFontItem or ImageFontFamily changes, on each
 * load, and on every theme change while loaded. It fills one reused FontImage and writes its image
 * source into the Image inside the header of the inner DropDownButton. The brush always comes from
 * the theme's "Gray1" colour, so no property controls the icon colour. The other properties have
 * no change callback here and only hold values.
 */
namespace Brireren.Controls;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Orc.Theming;
using Orc.Controls;
using Catel.Windows;

/// <summary>
/// Interaction logic for BackstageDropDownButton.xaml
/// </summary>
public sealed partial class BackstageDropDownButton : System.Windows.Controls.UserControl
{
    public static readonly DependencyProperty ShowDefaultButtonProperty = DependencyProperty.Register(nameof(ShowDefaultButton), typeof(bool),
        typeof(BackstageDropDownButton), new PropertyMetadata(false));

    public static readonly DependencyProperty ArrowLocationProperty = DependencyProperty.Register(nameof(ArrowLocation), typeof(DropdownArrowLocation),
        typeof(BackstageDropDownButton), new PropertyMetadata(default(DropdownArrowLocation)));

    public static readonly DependencyProperty ImageFontItemProperty = DependencyProperty.Register(
        nameof(ImageFontItem), typeof(string), typeof(BackstageDropDownButton), new PropertyMetadata("", 
        (sender, e) => { ((BackstageDropDownButton)sender).UpdateImage();}));

    public static readonly DependencyProperty ImageFontFamilyProperty = DependencyProperty.Register(
        nameof(ImageFontFamily), typeof(string), typeof(BackstageDropDownButton), new PropertyMetadata("EltaRa",
        (sender, e) => { ((BackstageDropDownButton)sender).UpdateImage(); }));

    public static readonly DependencyProperty DropDownProperty = DependencyProperty.Register(
        nameof(DropDown), typeof(ContextMenu), typeof(BackstageDropDownButton), new PropertyMetadata(null));

    public static readonly DependencyProperty DescriptionContentProperty = DependencyProperty.Register(
        nameof(DescriptionContent), typeof(object), typeof(BackstageDropDownButton), new PropertyMetadata(null));

    public static readonly DependencyProperty ArrowMarginProperty = DependencyProperty.Register(
        nameof(ArrowMargin), typeof(Thickness), typeof(BackstageDropDownButton), new PropertyMetadata(default(Thickness)));

    /// <summary>
    /// Shared by every update; each call overwrites family, item and brush before it asks for a new
    /// source.
    /// </summary>
    private readonly FontImage _fontImage;

    public BackstageDropDownButton()
    {
        _fontImage = new();

        InitializeComponent();
    }

    public bool ShowDefaultButton
    {
        get { return (bool)GetValue(ShowDefaultButtonProperty); }
        set { SetValue(ShowDefaultButtonProperty, value); }
    }

    public DropdownArrowLocation ArrowLocation
    {
        get { return (DropdownArrowLocation)GetValue(ArrowLocationProperty); }
        set { SetValue(ArrowLocationProperty, value); }
    }

    public string ImageFontItem
    {
        get { return (string)GetValue(ImageFontItemProperty); }
        set { SetValue(ImageFontItemProperty, value); }
    }

    public string ImageFontFamily
    {
        get { return (string)GetValue(ImageFontFamilyProperty); }
        set { SetValue(ImageFontFamilyProperty, value); }
    }

    public ContextMenu DropDown
    {
        get { return (ContextMenu)GetValue(DropDownProperty); }
        set { SetValue(DropDownProperty, value); }
    }

    public object DescriptionContent
    {
        get { return GetValue(DescriptionContentProperty); }
        set { SetValue(DescriptionContentProperty, value); }
    }

    public Thickness ArrowMargin
    {
        get { return (Thickness)GetValue(ArrowMarginProperty); }
        set { SetValue(ArrowMarginProperty, value); }
    }

    protected override void OnInitialized(EventArgs e)
    {
        base.OnInitialized(e);

        // Subscribed on each load and released on unload, so every theme switch while loaded
        // looks up the Gray1 brush again and redraws the icon; a load also redraws it.
        Loaded += (s, args) =>
        {
            ThemeManager.Current.ThemeChanged -= OnThemeChanged;
            ThemeManager.Current.ThemeChanged += OnThemeChanged;
            UpdateImage();
        };
        Unloaded += (s, args) => ThemeManager.Current.ThemeChanged -= OnThemeChanged;
    }

    private void OnThemeChanged(object sender, EventArgs e)
    {
        UpdateImage(); 
    }

    /// <summary>
    /// The image is only written once the visual tree holds a DropDownButton whose Header is a
    /// DependencyObject with an Image descendant. Both are searched for on every call rather than
    /// cached, so the update reaches whichever header is present at that moment.
    /// </summary>
    private void UpdateImage()
    {
        _fontImage.FontFamily = ImageFontFamily;
        _fontImage.ItemName = ImageFontItem;
        // Read fresh on each call, so the brush matches the theme that is active when the update
        // runs.
        _fontImage.Brush = ThemeManager.Current.GetThemeColorBrush("Gray1");

        var header = (DependencyObject)this.FindVisualDescendantByType<DropDownButton>()?.Header;
        var image = header?.FindVisualDescendantByType<Image>();
        image?.SetCurrentValue(Image.SourceProperty, _fontImage.GetImageSource());
    }
}
