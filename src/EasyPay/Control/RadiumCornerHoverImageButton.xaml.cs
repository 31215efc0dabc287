/*
 * Code-behind for a Button subclass that adds three dependency properties for its XAML template to
 * bind: two ImageSource values and a CornerRadius. The class itself has no event handling, so any
 * hover swap or rounding must come from the template. The static constructor registers the
 * properties and points the default style lookup at this type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EasyPay.Control
{
    /// <summary>
    /// RadiumCornerHoverImageButton.xaml 的交互逻辑
    /// </summary>
    public partial class RadiumCornerHoverImageButton : Button
    {
        public RadiumCornerHoverImageButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once before the type is first used and assigns the readonly property fields
        /// declared at the end of the class, which have no initializers of their own. Overriding
        /// DefaultStyleKey makes WPF look up a style keyed by this type rather than the plain
        /// Button style.
        /// </summary>
        static RadiumCornerHoverImageButton()
        {
            UnhoverImageProperty =DependencyProperty.Register("UnhoverImage", typeof(ImageSource), typeof(RadiumCornerHoverImageButton), new PropertyMetadata(null));
            HoverImageProperty = DependencyProperty.Register("HoverImage", typeof(ImageSource), typeof(RadiumCornerHoverImageButton), new PropertyMetadata(null));
            // AffectsRender makes a corner change trigger a re-render. The default CornerRadius(0)
            // gives square corners until a value is set.
            RadiumCornerProperty = DependencyProperty.Register("RadiumCorner", typeof(CornerRadius), typeof(RadiumCornerHoverImageButton), new FrameworkPropertyMetadata(new CornerRadius(0), FrameworkPropertyMetadataOptions.AffectsRender));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadiumCornerHoverImageButton), new FrameworkPropertyMetadata(typeof(RadiumCornerHoverImageButton)));
        }
       
        public ImageSource UnhoverImage
        {
            get { return (ImageSource)GetValue(UnhoverImageProperty); }
            set { SetValue(UnhoverImageProperty, value); }
        }

        public ImageSource HoverImage
        {
            get { return (ImageSource)GetValue(HoverImageProperty); }
            set { SetValue(HoverImageProperty, value); }
        }

        public CornerRadius RadiumCorner
        {
            get { return (CornerRadius)GetValue(RadiumCornerProperty); }
            set { SetValue(RadiumCornerProperty, value); }
        }

        public static readonly DependencyProperty UnhoverImageProperty;
        public static readonly DependencyProperty HoverImageProperty;
        public static readonly DependencyProperty RadiumCornerProperty;

    }
}
