/*
 * Hosts a backstage menu button whose icon is drawn from a font glyph and whose caller-supplied
 * content goes into an inner content host instead of replacing the control's own layout. Changing
 * the glyph name, the font family or the brush runs Update, which copies all three into one reused
 * FontImage and puts the resulting image source on DefaultImage. Header, Command and
 * CommandParameter have no callbacks and only hold values. WPF runs change callbacks only when a
 * value differs from the old one, so DefaultImage gets no source until at least one image property
 * is set to a new value.
 */
namespace Brireren.Controls;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Catel.MVVM;
using Orc.Controls;
using Orc.Theming;

/// <summary>
/// Interaction logic for BackstageButton.xaml
/// </summary>
public partial class BackstageButton : System.Windows.Controls.UserControl
{
    public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(nameof(Header), typeof(string),
        typeof(BackstageButton), new PropertyMetadata(null));

    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
        nameof(Command), typeof(ICommand), typeof(BackstageButton), new PropertyMetadata(null));

    public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
        nameof(CommandParameter), typeof(object), typeof(BackstageButton), new PropertyMetadata(null));

    /// <summary>
    /// Changing this property, ImageFontFamilyProperty or ImageBrushProperty rebuilds the icon.
    /// </summary>
    public static readonly DependencyProperty ImageFontItemProperty = DependencyProperty.Register(
        nameof(ImageFontItem), typeof(string), typeof(BackstageButton), new PropertyMetadata("", 
        (sender, e) => { ((BackstageButton)sender).Update();}));

    public static readonly DependencyProperty ImageFontFamilyProperty = DependencyProperty.Register(
        nameof(ImageFontFamily), typeof(string), typeof(BackstageButton), new PropertyMetadata("EltaRa",
        (sender, e) => { ((BackstageButton)sender).Update(); }));

    public static readonly DependencyProperty ImageBrushProperty = DependencyProperty.Register(
        nameof(ImageBrush), typeof(Brush), typeof(BackstageButton), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 87, 87, 87)),
        (sender, e) => { ((BackstageButton)sender).Update(); }));

    /// <summary>
    /// Update reuses this object and overwrites all three settings every time before it asks for a
    /// new source.
    /// </summary>
    private readonly FontImage _defaultFontImage;
    /// <summary>
    /// Set just before the restoring write to ContentProperty, so the re-entrant call that write
    /// raises is swallowed instead of starting another swap.
    /// </summary>
    private bool _ignoreNextContentChange;

    public BackstageButton()
    {
        _defaultFontImage = new FontImage();

        InitializeComponent();
    }

    public string Header
    {
        get { return (string)GetValue(HeaderProperty); }
        set { SetValue(HeaderProperty, value); }
    }

    public ICommand Command
    {
        get { return (ICommand)GetValue(CommandProperty); }
        set { SetValue(CommandProperty, value); }
    }

    public object CommandParameter
    {
        get { return GetValue(CommandParameterProperty); }
        set { SetValue(CommandParameterProperty, value); }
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

    public Brush ImageBrush
    {
        get { return (Brush)GetValue(ImageBrushProperty); }
        set { SetValue(ImageBrushProperty, value); }
    }

    /// <summary>
    /// The first assignment, where oldContent is null, is the layout from InitializeComponent and
    /// goes to the base. Any later assignment swaps: the old layout is put back as Content and the
    /// new content goes to the inner ContentControl element. Putting the old layout back re-enters
    /// this method, and the flag consumes that call.
    /// </summary>
    protected override void OnContentChanged(object oldContent, object newContent)
    {
        if (_ignoreNextContentChange)
        {
            _ignoreNextContentChange = false;
            return;
        }

        if (oldContent != null)
        {
            _ignoreNextContentChange = true;

            SetCurrentValue(ContentProperty, oldContent);
            ContentControl.SetCurrentValue(ContentControl.ContentProperty, newContent);

            return;
        }

        base.OnContentChanged(oldContent, newContent);
    }

    private void Update()
    {
        _defaultFontImage.FontFamily = ImageFontFamily;
        _defaultFontImage.ItemName = ImageFontItem;
        _defaultFontImage.Brush = ImageBrush;

        DefaultImage.SetCurrentValue(Image.SourceProperty, _defaultFontImage.GetImageSource());
    }
}
