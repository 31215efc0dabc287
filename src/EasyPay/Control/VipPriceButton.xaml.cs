/*
 * Price-option control whose template must contain a RadioButton named PART_RB and a Label named
 * PART_LB. Its IsChecked dependency property is kept in step with that RadioButton in both
 * directions. The change callback pushes IsChecked to the RadioButton. Handlers on the RadioButton
 * write its state back, and a mouse press on the label checks both. Each write is guarded by a
 * comparison, so the round trip ends instead of looping.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EasyPay.Control
{
    /// <summary>
    /// VipPriceButton.xaml 的交互逻辑
    /// </summary>
    public partial class VipPriceButton : System.Windows.Controls.Control
    {
        public VipPriceButton()
        {
            InitializeComponent();
        }
        public static readonly DependencyProperty IsShowTagProperty =
            DependencyProperty.Register(
                "IsShowTag",
                 typeof(bool), typeof(VipPriceButton), new PropertyMetadata(false)
                );
        public bool IsShowTag
        {
            get
            {
                return (bool)GetValue(IsShowTagProperty);
            }
            set
            {
                SetValue(IsShowTagProperty, value);
            }
        }
        /// <summary>
        /// Price is held as a string with an empty default, and no number parsing or formatting
        /// happens in this class.
        /// </summary>
        public static readonly DependencyProperty PriceProperty =
    DependencyProperty.Register(
        "Price",
         typeof(string), typeof(VipPriceButton), new PropertyMetadata(string.Empty)
        );
        public string Price
        {
            get
            {
                return (string)GetValue(PriceProperty);
            }
            set
            {
                SetValue(PriceProperty, value);
            }
        }

        public static readonly DependencyProperty ItemNameProperty =
            DependencyProperty.Register(
                "ItemName",
                typeof(string), typeof(VipPriceButton), new PropertyMetadata(string.Empty)
                );
        public string ItemName
        {
            get
            {
                return (string)GetValue(ItemNameProperty);
            }
            set
            {
                SetValue(ItemNameProperty, value);
            }
        }

        public static readonly DependencyProperty RecommandProperty =
           DependencyProperty.Register(
               "Recommand",
               typeof(string), typeof(VipPriceButton), new PropertyMetadata(string.Empty)
               );
        public string Recommand
        {
            get
            {
                return (string)GetValue(RecommandProperty);
            }
            set
            {
                SetValue(RecommandProperty, value);
            }
        }
        /// <summary>
        /// The callback fires only when the value actually changes, false to true or true to false,
        /// not on repeated sets of the same value.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
       DependencyProperty.Register(
           "IsChecked",
           typeof(bool), typeof(VipPriceButton), new PropertyMetadata(false,OnPropertyChangedCallback)
           );
        public bool IsChecked
        {
            get
            {
                return (bool)GetValue(IsCheckedProperty);
            }
            set
            {
                SetValue(IsCheckedProperty, value);
            }
        }
        /// <summary>
        /// Copies the new IsChecked to the template's RadioButton. partRB is null before the
        /// template is applied, so early changes are skipped here and picked up later by
        /// OnApplyTemplate.
        /// </summary>
        public static void OnPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VipPriceButton vipPriceButton = d as VipPriceButton;
            if (vipPriceButton != null && vipPriceButton.partRB != null)
                vipPriceButton.partRB.IsChecked = vipPriceButton.IsChecked;
        }
        /// <summary>
        /// Both parts stay null until OnApplyTemplate finds them.
        /// </summary>
        RadioButton partRB;
        Label partLB;
        /// <summary>
        /// Looks up the named parts and subscribes to them. If PART_RB or PART_LB is missing,
        /// FindName returns null and the event subscriptions below throw a NullReferenceException.
        /// A part of the wrong type makes the cast throw.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            partRB = (RadioButton)this.Template.FindName("PART_RB", this);
            partLB = (Label)this.Template.FindName("PART_LB", this);
            partRB.Checked += PartRB_Checked;
            partRB.Unchecked += PartRB_Unchecked;
            partLB.MouseDown += PartLB_MouseDown;
            // Pushes any IsChecked value set before the template existed, since the callback
            // skipped it.
            partRB.IsChecked = IsChecked;
        }

        /// <summary>
        /// Trace for an unchecked control: setting partRB to true raises Checked, so PartRB_Checked
        /// sets IsChecked to true. The callback then writes true back to partRB, which is already
        /// true and raises nothing. The next line sets IsChecked to true again, which is no change,
        /// so no callback runs.
        /// </summary>
        private void PartLB_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsChecked)
            {
                partRB.IsChecked = true;
                IsChecked = true;
            }
        }

        /// <summary>
        /// Runs when the template's RadioButton becomes unchecked. The guard skips the write when
        /// the property is already false.
        /// </summary>
        private void PartRB_Unchecked(object sender, RoutedEventArgs e)
        {
            if (IsChecked)
                IsChecked = false;
        }

        /// <summary>
        /// The guard stops the callback from being re-entered when the change started from
        /// IsChecked itself.
        /// </summary>
        private void PartRB_Checked(object sender, RoutedEventArgs e)
        {
            if (!IsChecked)
                IsChecked = true;
        }
    }
}
