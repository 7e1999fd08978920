using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Braralio.Visualisation
{
    /// <summary>
    /// A line with up to two arrowheads.
    /// </summary>
    /// <remarks>
    /// <para>
    /// To derive the arrowhead's coordinates, we don't use simple 'sin' and 'cos', but make a vector 'v', then rotate it using a <see cref="Matrix"/>.
    /// </para>
    /// </remarks>
    public class Arrow : Shape
    {
        /// <summary>X coordinate of start of line.</summary>
        /// <seealso cref="Y1"/>
        public double X1
        {
            get { return (double)GetValue(X1Property); }
            set { SetValue(X1Property, value); }
        }

        /// <summary>
        /// AffectsMeasure makes any change re-run layout, which reads DefiningGeometry again and
        /// redraws the arrow.
        /// </summary>
        public static readonly DependencyProperty X1Property =
           DependencyProperty.Register("X1", typeof(double),
            typeof(Arrow),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>Y coordinate of start of line.</summary>
        /// <seealso cref="X1"/>
        public double Y1
        {
            get { return (double)GetValue(Y1Property); }
            set { SetValue(Y1Property, value); }
        }

        public static readonly DependencyProperty Y1Property =
           DependencyProperty.Register("Y1", typeof(double),
            typeof(Arrow),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>X coordinate of end of line.</summary>
        /// <seealso cref="Y2"/>
        public double X2
        {
            get { return (double)GetValue(X2Property); }
            set { SetValue(X2Property, value); }
        }

        public static readonly DependencyProperty X2Property =
           DependencyProperty.Register("X2", typeof(double),
            typeof(Arrow),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));


        /// <summary>Y coordinate of end of line.</summary>
        /// <seealso cref="X2"/>
        public double Y2
        {
            get { return (double)GetValue(Y2Property); }
            set { SetValue(Y2Property, value); }
        }

        public static readonly DependencyProperty Y2Property =
           DependencyProperty.Register("Y2", typeof(double),
            typeof(Arrow),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));


        /// <summary>Opening angle, in degrees, of the arrowhead at the X1/Y1 end; 0 for no arrowhead.</summary>
        /// <seealso cref="ArrowAngle2"/>
        public double ArrowAngle1
        {
            get { return (double)GetValue(ArrowAngle1Property); }
            set { SetValue(ArrowAngle1Property, value); }
        }

        public static readonly DependencyProperty ArrowAngle1Property =
           DependencyProperty.Register("ArrowAngle1", typeof(double),
            typeof(Arrow),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));


        /// <summary>Opening angle, in degrees, of the arrowhead at the X2/Y2 end; 0 for no arrowhead.</summary>
        /// <seealso cref="ArrowAngle1"/>
        public double ArrowAngle2
        {
            get { return (double)GetValue(ArrowAngle2Property); }
            set { SetValue(ArrowAngle2Property, value); }
        }

        public static readonly DependencyProperty ArrowAngle2Property =
           DependencyProperty.Register("ArrowAngle2", typeof(double),
            typeof(Arrow),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));


        /// <summary>Length of the two sides of the arrowhead</summary>
        public double ArrowLength
        {
            get { return (double)GetValue(ArrowLengthProperty); }
            set { SetValue(ArrowLengthProperty, value); }
        }

        public static readonly DependencyProperty ArrowLengthProperty =
           DependencyProperty.Register("ArrowLength", typeof(double),
            typeof(Arrow),
            new FrameworkPropertyMetadata(20.0, FrameworkPropertyMetadataOptions.AffectsMeasure));


        /// <summary>
        /// Offsets the whole arrowhead polygon (pulling it back).
        /// <para>For example, compare '<c>ArrowLength="20"   ArrowOffset="20"</c>' to '<c>ArrowLength="50"   ArrowOffset="35"</c>'.</para>
        /// </summary>
        public double ArrowOffset
        {
            get { return (double)GetValue(ArrowOffsetProperty); }
            set { SetValue(ArrowOffsetProperty, value); }
        }

        public static readonly DependencyProperty ArrowOffsetProperty =
           DependencyProperty.Register("ArrowOffset", typeof(double),
            typeof(Arrow),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));


        /// <summary>Central line.</summary>
        /// <seealso cref="pathfigHead1"/><seealso cref="pathfigHead2"/>
        protected PathFigure pathfigLine;

        /// <summary>Segment of <see cref="pathfigLine"/>, holding exactly one point.</summary>
        protected PolyLineSegment polysegLine;


        /// <summary>Arrowhead at the start of the line.</summary>
        PathFigure pathfigHead1;

        /// <summary>Points of <see cref="pathfigHead1"/>.</summary>
        PolyLineSegment polysegHead1;


        /// <summary><see cref="PathGeometry"/> which all <see cref="PathFigure"/>s are put into.</summary>
        protected PathGeometry pathgeo;


        /// <summary>Arrowhead at the end of the line.</summary>
        PathFigure pathfigHead2;

        /// <summary>Points of <see cref="pathfigHead2"/>.</summary>
        PolyLineSegment polysegHead2;
        

        /// <summary>
        /// Construct a new <see cref="Arrow"/>.
        /// </summary>
        public Arrow()
        {
            pathgeo = new PathGeometry();

            #region Definebuffers

            pathfigLine = new PathFigure();
            polysegLine = new PolyLineSegment();
            pathfigLine.Segments.Add(polysegLine);

            pathfigHead1 = new PathFigure();
            polysegHead1 = new PolyLineSegment();
            pathfigHead1.Segments.Add(polysegHead1);

            pathfigHead2 = new PathFigure();
            polysegHead2 = new PolyLineSegment();
            pathfigHead2.Segments.Add(polysegHead2);

            #endregion    
        }


        /// <summary>
        /// Defines the path of the <see cref="Shape"/>.
        /// <para>Note that this is a read-only property.</para>
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                // The same figure objects are reused on every read, so the geometry is cleared and
                // filled again each time.
                pathgeo.Clear();

                #region Straight line

                pathfigLine.StartPoint = new Point(X1, Y1);
                polysegLine.Points.Clear();
                polysegLine.Points.Add(new Point(X2, Y2));

                pathgeo.Figures.Add(pathfigLine);

                #endregion

                if (ArrowAngle1 != 0)
                {
                    Point pt1 = pathfigLine.StartPoint;
                    Point pt2 = polysegLine.Points[0];
                    // The points are passed in swapped order, so this head points at the X1/Y1
                    // end.
                    pathgeo.Figures.Add(CalculateArrow(pathfigHead1, pt2, pt1, ArrowAngle1));
                }
                if (ArrowAngle2 != 0)
                {
                    Point pt1 = pathfigLine.StartPoint;
                    Point pt2 = polysegLine.Points[0];
                    pathgeo.Figures.Add(CalculateArrow(pathfigHead2, pt1, pt2, ArrowAngle2));
                }
                return pathgeo;
            }
        }

        /// <summary>
        /// Yields the head to be put on the end of a line.
        /// </summary>
        /// <param name="pathfig">Empty template arrowhead.</param>
        /// <param name="pt1">First point.</param>
        /// <param name="pt2">Second point.</param>
        /// <param name="angle">Angle.</param>
        /// <returns>Arrowhead with two lines.</returns>
        private PathFigure CalculateArrow(PathFigure pathfig, Point pt1, Point pt2, double angle)
        {
            Matrix matx = new Matrix();

            Vector vect = pt1 - pt2;
            vect.Normalize();
            // Dividing by the cosine of half the angle makes each side's projection onto the line
            // equal ArrowLength. For example, with an angle of 90 and a length of 20, each side is
            // about 28.3 long and the head is 20 deep.
            vect *= ArrowLength / System.Math.Cos(angle / 2 / 180 * System.Math.PI);

            Vector vect1 = pt2 - pt1;
            // The tip is pulled back ArrowOffset from pt2 toward pt1. For example, on a line 100
            // long with an offset of 20, the tip sits 80 along the line.
            vect1 *= 1 - (ArrowOffset / vect1.Length);
            Point pt3 = vect1 + pt1;

            PolyLineSegment pl = pathfig.Segments[0] as PolyLineSegment;
            pl.Points.Clear();

            // Rotating by half the angle and then by minus the full angle gives two sides placed
            // symmetrically about the line.
            matx.Rotate(angle / 2);

            pathfig.StartPoint = pt3 + (vect * matx);
            pl.Points.Add(pt3);

            matx.Rotate(-angle);

            pl.Points.Add(pt3 + (vect * matx));
            // Closing the figure joins the two side ends, so the head is a triangle.
            pathfig.IsClosed = true;

            return pathfig;
        }
    }
}
