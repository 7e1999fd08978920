using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Braralio.Graphs;

namespace Braralio.Visualisation
{
    /// <summary>
    /// Node in visualisation graph.
    /// </summary>
    public partial class NodeControl : UserControl
    {
        /// <summary><see cref="Braralio.Graphs.Node"/> this control represents.</summary>
        public readonly Braralio.Graphs.Node Node;

        /// <summary>Label displayed below node.</summary>
        public string NodeLabel
        {
            get { return (string)labelText.Content; }
            set {
                labelText.Content = value;
                // An empty label hides the label and both boxes behind it, and a later non-empty
                // label shows them again. A null label throws here, while Estimate accepts null.
                if (0 == value.Length)
                    labelBack.Visibility = labelFront.Visibility = labelText.Visibility = Visibility.Hidden;
                else
                    labelBack.Visibility = labelFront.Visibility = labelText.Visibility = Visibility.Visible;
            }
        }

        /// <summary>Letter displayed inside the node.</summary>
        public string NodeLetter
        {
            get { return (string)circleText.Content; }
            set { circleText.Content = value; }
        }

        /// <summary>String estimate, shown below the number.</summary>
        public string Estimate
        {
            get { return (string)estimateText.Content; }
            set {
                estimateText.Content = value;
                // Null or empty text hides the estimate box; any other text shows it.
                if(null == value || 0 == value.Length)
                    estimateBorder.Visibility = Visibility.Hidden;
                else
                    estimateBorder.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Construct a new <see cref="NodeControl"/>.
        /// </summary>
        /// <param name="label">Text below the node.</param>
        /// <param name="letter">Text in the node.</param>
        /// <param name="node"><see cref="Graph"/> node this object represents.</param>
        public NodeControl(string label, string letter, Braralio.Graphs.Node node)
        {
            // Subscribed before InitializeComponent, so the first layout pass already recentres
            // the control.
            SizeChanged += NodeControl_SizeChanged;

            InitializeComponent();

            NodeLabel = label;
            NodeLetter = letter;
            // The control starts with the estimate box hidden.
            Estimate = "";
            Node = node;
        }

        /// <summary>
        /// Show the begin icon.
        /// </summary>
        public void SetBegin()
        {
            SetIcon("pack://application:,,,/Braralio;component/Icons/flag_1.png");
        }

        /// <summary>
        /// Show the end icon (finish flag).
        /// </summary>
        public void SetEnd()
        {
            SetIcon("pack://application:,,,/Braralio;component/Icons/flag_finish.png");
        }

        /// <summary>
        /// Show no icon at all.
        /// </summary>
        public void SetNoStartOrEnd()
        {
            icon.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Set a new icon.
        /// </summary>
        /// <param name="uri">URI to the new icon.</param>
        public void SetIcon(string uri)
        {
            icon.Visibility = Visibility.Visible;
            icon.Source = new BitmapImage(new System.Uri(uri));
        }

        /// <summary>
        /// Every time the <see cref="NodeControl"/> changes size, we update the top-left corner so that its center appears at a fixed point, and not its top-left corner.
        /// </summary>
        private void NodeControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Negative margins of half the size put the control's centre on its canvas position.
            // For example, a 44x84 control gets the margin (-22, -42, 0, 0).
            Margin = new Thickness(-ActualWidth / 2, -ActualHeight / 2, 0, 0);
        }

        /// <summary>
        /// Every time the number text box changes size, we change the size of the boxes around the label. (We need the actual width for this, which we only start out with after the size has been determined.)
        /// </summary>
        private void circleText_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The back box is 5 wider than the text and the front box, so it shows as a dark rim
            // around the white box.
            labelBack.Width = labelText.ActualWidth + 5;
            labelFront.Width = labelText.ActualWidth;
        }

        /// <summary>
        /// Every time the distance estimate box changes size, we move it to the right by its own width.
        /// </summary>
        private void estimateText_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Moves the box right by its own width plus 10 and keeps its current top margin.
            estimateBorder.Margin = new Thickness(estimateBorder.ActualWidth + 10, estimateBorder.Margin.Top, 0, 0);
        }

        /// <summary>
        /// Start the icon flash animation.
        /// </summary>
        internal void flashFlag()
        {
            // Fades the icon from opacity 1 to 0.3 over one second and back, repeating until
            // another storyboard takes over the icon's opacity.
            var anim = new DoubleAnimation(1, 0.3, System.TimeSpan.FromMilliseconds(1000)) {
                AutoReverse = true,
                RepeatBehavior = RepeatBehavior.Forever
            };
            var sb = new Storyboard();
            sb.Children.Add(anim);

            Storyboard.SetTarget(anim, icon);
            Storyboard.SetTargetProperty(anim, new PropertyPath(OpacityProperty));

            sb.Begin(this);
        }

        /// <summary>
        /// Stop the icon flash animation.
        /// </summary>
        internal void stopFlashFlag()
        {
            // Only a target value is given, so the fade starts from whatever opacity the flash
            // left and reaches 1 in 200 ms. Beginning it replaces the flashing animation on the
            // same property.
            var anim = new DoubleAnimation(1, System.TimeSpan.FromMilliseconds(200));
            var sb = new Storyboard();
            sb.Children.Add(anim);

            Storyboard.SetTarget(anim, icon);
            Storyboard.SetTargetProperty(anim, new PropertyPath(OpacityProperty));

            sb.Begin(this);
        }
    }
}
