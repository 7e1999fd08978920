using System.Windows;
using System.Windows.Controls;

namespace Braralio.Visualisation
{
    /// <summary>
    /// Interaction logic for EdgeControl.xaml
    /// </summary>
    public partial class EdgeControl : UserControl
    {
        /// <summary>Starting point of the arrow.</summary>
        public Point Start
        {
            get { return new Point(Arrow.X1, Arrow.Y1); }
            // Each endpoint change recentres the label.
            set { Arrow.X1 = value.X; Arrow.Y1 = value.Y;   updateLine(); }
        }

        /// <summary>Ending point of the arrow.</summary>
        public Point End
        {
            get { return new Point(Arrow.X2, Arrow.Y2); }
            set { Arrow.X2 = value.X; Arrow.Y2 = value.Y;   updateLine(); }
        }

        /// <summary>Label displayed in the middle of the line.</summary>
        public string EdgeLabel
        {
            get { return (string)labelText.Content; }
            set { labelText.Content = value; }
        }

        public EdgeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Construct a new <see cref="EdgeControl"/> object.
        /// </summary>
        /// <param name="start"><see cref="Start"/>.</param>
        /// <param name="end"><see cref="End"/>.</param>
        /// <param name="weight">Shown in the <see cref="Label"/>.</param>
        public EdgeControl(Point start, Point end, double weight)
            :   this()
        {
            Start = start;
            End = end;
            // The weight is formatted with the current culture.
            EdgeLabel = "" + weight;
        }

        /// <summary>
        /// Position the <see cref="Label">label</see> in the center of the line.
        /// </summary>
        public void updateLine()
        {
            Point middle = new Point((Start.X + End.X) / 2, (Start.Y + End.Y) / 2);

            // ActualWidth is 0 before the first layout. labelContainer_SizeChanged calls this
            // again once the size is known.
            Canvas.SetLeft(labelContainer, middle.X - labelContainer.ActualWidth / 2);
            Canvas.SetTop(labelContainer, middle.Y - labelContainer.ActualHeight / 2);
        }

        /// <summary>
        /// Every time the label text box changes size, we change the size of the boxes around it. (We need the actual width for this, which we only start out with after the size has been determined.)
        /// </summary>
        private void labelText_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The back box is 5 wider than the text so it shows as a dark rim around the front
            // box.
            labelBack.Width = labelText.ActualWidth + 5;
            labelFront.Width = labelText.ActualWidth;
        }

        /// <summary>
        /// The label must also be recentred if its container changes size, since its position is computed from the container's size.
        /// </summary>
        private void labelContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            updateLine();
        }
    }
}
