using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Threading;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.IO;
using Braralio.Graphs;
using Braralio.Visualisation;

namespace Braralio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        // Graph data structures
        /// <summary>The graph that is being visualised.</summary>
        Graph graph;
        /// <summary>Dictionary mapping nodes to their visualisation control.</summary>
        Dictionary<Node, NodeControl> nodeDict;
        /// <summary>Dictionary mapping edges to their visualisation control.</summary>
        Dictionary<Edge, EdgeControl> edgeDict;

        // Algorithm runner fields
        object algorithmThreadMutex = new object();
        bool isDoingAlgorithm;
        bool graphDirty;
        bool stopDoingAlgorithm;
        Thread algorithmThread;
        delegate void DijkstraEventDelegate(DijkstraEvent e);
        delegate void VoidDelegate();
        VoidDelegate animationCleanup;
        /// <summary>
        ///  Delay between animation steps of the algorithm, in milliseconds.
        ///  If it is infinite, the step button will be enabled and we will wait for it before
        ///  any animation of a Dijkstra event.
        /// </summary>
        double delay = double.PositiveInfinity;  // just some initial value
        bool waitingForHumanQueue;

        // Begin/end node data
        bool flagMoving;
        bool flagMovingBegin;
        bool flagMovingInit;
        Node beginNode;
        Node endNode;


        public MainWindow()
        {
            this.nodeDict = new Dictionary<Node, NodeControl>();
            this.edgeDict = new Dictionary<Edge, EdgeControl>();
            this.graph = Graph.EmptyGraph;

            // dummy to make sure Initialized is actually set
            Initialized += (sender, e) => { };

            InitializeComponent();
        }


        /// <summary>
        /// Put node names in bijective base 26: A, B, ..., Z, AA, AB, ..., AZ, BA, ...
        /// </summary>
        string numToLetters(int p)
        {
            // Bijective base 26: 0 gives A, 25 gives Z, 26 gives AA, and 27 gives AB. A negative
            // input gives an empty string.
            string n = "";
            for (; p >= 0; p = p/26-1)
                n = (char)('A' + p%26) + n;
            return n;
        }


        private void Map_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Compute the transform to recompute node and edge coordinates.
            TransformGroup t = new TransformGroup();

            // Move (0,0) of the drawing to the center of the graph, before scaling it.
            t.Children.Add(new TranslateTransform(-graph.Bounds.Left, -graph.Bounds.Top));

            // Scale to fit the canvas exactly, use the smaller of the two scale factors.
            var scale = (Map.ActualWidth / Map.ActualHeight < graph.Bounds.Width / graph.Bounds.Height)
                      ?  Map.ActualWidth / graph.Bounds.Width
                      :  Map.ActualHeight / graph.Bounds.Height;
            t.Children.Add(new ScaleTransform(scale, scale));

            // Move the graph to the center of the canvas.
            Point p = t.Transform(new Point((graph.Bounds.Left + graph.Bounds.Right) / 2,
                                            (graph.Bounds.Top + graph.Bounds.Bottom) / 2));
            t.Children.Add(new TranslateTransform(Map.ActualWidth/2 - p.X, Map.ActualHeight/2 - p.Y));
            t.Freeze();

            // Transform the nodes and set their canvas positions
            foreach (var n in nodeDict) {
                Point p1 = new Point(n.Key.X, n.Key.Y);
                Point p2 = t.Transform(p1);
                Canvas.SetLeft(n.Value, p2.X);
                Canvas.SetTop(n.Value, p2.Y);
            }

            // Resize the edges to the updated nodes
            foreach (var ece in edgeDict) {
                Point p1 = new Point(ece.Key.Node1.X, ece.Key.Node1.Y);
                Point p2 = new Point(ece.Key.Node2.X, ece.Key.Node2.Y);
                ece.Value.Start = t.Transform(p1);
                ece.Value.End = t.Transform(p2);
            }
        }


        /// <summary>
        /// A click while a run is active, or after one has finished, only resets; a new run needs a
        /// clean graph. graphDirty stays true after the worker ends, so the finished state stays
        /// visible until the next click.
        /// </summary>
        private void StartStopButton_Click(object sender, RoutedEventArgs e)
        {
            lock (algorithmThreadMutex)
            {
                if (isDoingAlgorithm || graphDirty)
                {
                    ResetGraph();
                }
                // Without a graph there is no begin node, and nothing to run.
                else if (beginNode != null)
                {
                    isDoingAlgorithm = true;
                    graphDirty = true;
                    stopDoingAlgorithm = false;

                    StartStopButtonIcon.Source = getIconSource("control_stop_blue.png");
                    StartStopButton.ToolTip = "Stop & Reset";
                    // In step mode the step button is enabled right away. Otherwise it stays
                    // disabled until the slider is set back to 0.
                    if (delay == double.PositiveInfinity)
                        NextButton.IsEnabled = true;
                    QueueSelect.IsEnabled = false;
                    // The queue is read on the UI thread before the worker starts, because the
                    // worker must not touch controls.
                    PriorityQueue queue = (PriorityQueue)QueueSelect.SelectionBoxItem;

                    algorithmThread = new Thread(new ThreadStart( () =>
                    {
                        try
                        {
                            // Runs on a worker thread so the UI stays responsive while it sleeps
                            // or waits for the step button between events.
                            foreach (DijkstraEvent dijkstraEvent in graph.Dijkstras(beginNode, endNode, queue))
                            {
                                // The stop flag is checked both before and after the UI call,
                                // because a reset can happen while the event is being animated.
                                if (stopDoingAlgorithm) break;
                                // Invoke, not BeginInvoke: the worker blocks until the UI has
                                // shown this event, so the delay or step wait that follows starts
                                // only after it is drawn.
                                Map.Dispatcher.Invoke(new DijkstraEventDelegate(processDijkstraEvent), dijkstraEvent);
                                if (stopDoingAlgorithm) break;
                                waitForNextStep();
                            }
                        }
                        finally
                        {
                            // BeginInvoke rather than Invoke, because the UI thread may be blocked
                            // in stopAlgorithm waiting on the mutex. A synchronous call here would
                            // then never return.
                            Map.Dispatcher.BeginInvoke((VoidDelegate)( () =>
                            {
                                NextButton.IsEnabled = false;
                            }));

                            // This wakes a UI thread that is waiting in stopAlgorithm.
                            // isDoingAlgorithm must be false before the pulse so that waiter sees
                            // the run as ended.
                            lock (algorithmThreadMutex)
                            {
                                isDoingAlgorithm = false;
                                Monitor.PulseAll(algorithmThreadMutex);
                            }
                        }
                    }));
                    algorithmThread.Start();
                }
            }
        }


        private void waitForNextStep()
        {
            // An infinite delay means step-by-step mode: the worker waits for a pulse from the
            // step button or the speed slider, but not after the human queue asked for a node, as
            // it then waits for the click. With a delay of 0 it does not pause at all.
            if (delay == double.PositiveInfinity)
            {
                if (!waitingForHumanQueue)
                    lock (NextButton)
                        Monitor.Wait(NextButton);
            }
            else if (delay != 0)
                Thread.Sleep((int)delay);
        }


        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            // A Pulse with no waiting thread is lost, so clicks made while the worker is busy
            // animating do not queue up extra steps.
            lock (NextButton)
                Monitor.Pulse(NextButton);
        }


        private void processDijkstraEvent(DijkstraEvent e)
        {
            // This is cleared on every event and set again only for LookingForLowest, so node
            // clicks feed the human queue only while it is asking for a node.
            waitingForHumanQueue = false;

            // Fades out the highlight of the previous event before this event starts its own
            // highlight.
            if (animationCleanup != null)
                animationCleanup();
            animationCleanup = null;

            Status.Text = "";

            switch (e.Type())
            {
                case Graphs.DijkstraEventType.Initialisation:
                    var init = (DijkstraInitialisation)e;
                    Status.Text = "Zet beginpunt op 0";
                    animationCleanup = animateHighlightNode(nodeDict[init.Start]);
                    nodeDict[init.Start].Estimate = "0";
                    break;

                case Graphs.DijkstraEventType.LookingForLowest:
                    if (QueueSelect.SelectionBoxItem is HumanQueue)
                    {
                        Status.Text = "Klik op de knoop met laagste schatting";
                        // The worker will block inside the human queue until a node is clicked.
                        // It skips the step wait before that (see waitForNextStep).
                        waitingForHumanQueue = true;
                        Console.WriteLine("yyooo!");
                    }
                    else
                        Status.Text = "Op zoek naar de laagste schatting";
                    break;

                case Graphs.DijkstraEventType.MakeFinal:
                    var makeFinal = (DijkstraMakeFinal)e;
                    Status.Text = "Deze blauw maken";
                    animationCleanup = animateHighlightNode(nodeDict[makeFinal.Final]);
                    EdgeControl parent = null;
                    if (makeFinal.Final.Parent != null)
                        parent = edgeDict[makeFinal.Final.Parent];
                    animateNodeFinal(nodeDict[makeFinal.Final], parent);
                    if (makeFinal.IsTarget)
                    {
                        // Adds up the parent edges from the target back to the begin node, whose
                        // Parent is null. For example, weights 3 and 4 give a distance of 7.
                        double d = 0;
                        Node q = makeFinal.Final;
                        while (true)
                        {
                            var edge = q.Parent;
                            if (edge == null) break;
                            d += edge.Weight;
                            q = edge.OtherOne(q);
                        }
                        Status.Text = "Doel bereikt, afstand: " + d;
                        animateFinalPath(makeFinal.Final);
                    }
                    break;

                case Graphs.DijkstraEventType.RelaxEdge:
                    var relax = (DijkstraRelaxEdge)e;
                    Status.Text = "Weg bekijken";
                    animationCleanup = animateHighlightEdge(edgeDict[relax.Edge]);
                    if (relax.HasChanged)
                    {
                        nodeDict[relax.End].Estimate = "" + relax.End.Distance;

                        // mark the edge not as a parent anymore
                        if (relax.OldParent != null)
                        {
                            var arrow = edgeDict[relax.OldParent].Arrow;
                            arrow.ArrowAngle1 = arrow.ArrowAngle2 = 0;
                        }

                        // mark the edge as a parent of the end node
                        var arrowNew = edgeDict[relax.Edge].Arrow;
                        if (relax.Edge.Node1 == relax.End)
                            arrowNew.ArrowAngle1 = 60;
                        else
                            arrowNew.ArrowAngle2 = 60;
                    }
                    break;

                case Graphs.DijkstraEventType.Unreachable:
                    Status.Text = "Doel is onbereikbaar.";
                    break;
            }
        }


        /// <summary>
        /// Briefly highlight a node with an outer glow that fades in and out in three seconds.
        /// </summary>
        /// <returns>A delegate to the function that properly stops these animations.</returns>
        private VoidDelegate animateHighlightNode(NodeControl node)
        {
            // Timing: fade in over 400 ms, then fade between 1 and 0.7 (1000 ms per reversed
            // cycle) three times, so the glow runs for 400 + 3*1000 = 3400 ms.
            var fadeIn = new DoubleAnimation(1, TimeSpan.FromMilliseconds(400));
            var fadeOut = new DoubleAnimation(1, 0.7, TimeSpan.FromMilliseconds(500));
            fadeOut.BeginTime = fadeIn.Duration.TimeSpan;
            fadeOut.AutoReverse = true;
            fadeOut.RepeatBehavior = new RepeatBehavior(3);
            var sb = new Storyboard();
            sb.Children.Add(fadeIn);
            sb.Children.Add(fadeOut);

            // set the target properties
            Storyboard.SetTarget(fadeIn, node.circleBackGlow);
            Storyboard.SetTargetProperty(fadeIn, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.SetTarget(fadeOut, node.circleBackGlow);
            Storyboard.SetTargetProperty(fadeOut, new PropertyPath(UIElement.OpacityProperty));

            sb.Begin(this);

            // The returned cleanup animates opacity to 0 over 200 ms, starting from whatever value
            // the glow has reached, instead of cutting it off abruptly.
            return () =>
            {
                var disappear = new DoubleAnimation(0, TimeSpan.FromMilliseconds(200));
                Storyboard sb2 = new Storyboard();
                sb2.Children.Add(disappear);
                Storyboard.SetTarget(disappear, node.circleBackGlow);
                Storyboard.SetTargetProperty(disappear, new PropertyPath(UIElement.OpacityProperty));
                sb2.Begin(this);
            };
        }


        /// <summary>
        /// Briefly highlight an edge with a shadow that fades in and out in three seconds.
        /// </summary>
        /// <returns>A delegate to the function that properly stops these animations.</returns>
        private VoidDelegate animateHighlightEdge(EdgeControl edge)
        {
            var fadeIn = new DoubleAnimation(1, TimeSpan.FromMilliseconds(400));
            var fadeOut = new DoubleAnimation(1, 0.7, TimeSpan.FromMilliseconds(500));
            fadeOut.BeginTime = fadeIn.Duration.TimeSpan;
            fadeOut.AutoReverse = true;
            fadeOut.RepeatBehavior = new RepeatBehavior(3);
            var sb = new Storyboard();
            sb.Children.Add(fadeIn);
            sb.Children.Add(fadeOut);

            // set the target properties
            Storyboard.SetTarget(fadeIn, edge.Arrow);
            // Animates the Opacity of the DropShadowEffect set as the arrow's Effect, not the
            // arrow's own Opacity.
            var propertyChain = new DependencyProperty[] {UIElement.EffectProperty, DropShadowEffect.OpacityProperty};
            Storyboard.SetTargetProperty(fadeIn, new PropertyPath("(0).(1)", propertyChain));
            Storyboard.SetTarget(fadeOut, edge.Arrow);
            Storyboard.SetTargetProperty(fadeOut, new PropertyPath("(0).(1)", propertyChain));

            sb.Begin(this);

            return () =>
            {
                var disappear = new DoubleAnimation(0, TimeSpan.FromMilliseconds(200));
                Storyboard sb2 = new Storyboard();
                sb2.Children.Add(disappear);
                Storyboard.SetTarget(disappear, edge.Arrow);
                Storyboard.SetTargetProperty(disappear, new PropertyPath("(0).(1)", propertyChain));
                sb2.Begin(this);
            };
        }


        /// <summary>
        /// Color the node blue at the end of the animations triggered by the highlight-node and relax-edge events.
        /// </summary>
        /// <param name="node">The node to turn blue.</param>
        /// <param name="edge">The edge that just found a shorter path to this node. Grows thicker and darker.</param>
        private void animateNodeFinal(NodeControl node, EdgeControl edge)
        {
            var fadeNodeToBlue = new ColorAnimation(
                Colors.CornflowerBlue, TimeSpan.FromMilliseconds(300)
            );
            // Starts at 600 ms so it follows the first part of the highlight. The node is blue at
            // 900 ms, and the edge changes from 800 to 1100 ms.
            fadeNodeToBlue.BeginTime = TimeSpan.FromMilliseconds(600);

            Storyboard sb = new Storyboard();
            sb.Children.Add(fadeNodeToBlue);
            Storyboard.SetTarget(fadeNodeToBlue, node.circleFront);
            var propertyChain = new DependencyProperty[] { Shape.FillProperty, SolidColorBrush.ColorProperty };
            Storyboard.SetTargetProperty(fadeNodeToBlue, new PropertyPath("(0).(1)", propertyChain));

            if (edge != null)
            {
                var fadeEdgeToOpaque = new DoubleAnimation(
                    1, TimeSpan.FromMilliseconds(300)
                );
                fadeEdgeToOpaque.BeginTime = TimeSpan.FromMilliseconds(800);

                sb.Children.Add(fadeEdgeToOpaque);
                Storyboard.SetTarget(fadeEdgeToOpaque, edge.Arrow);
                Storyboard.SetTargetProperty(fadeEdgeToOpaque, new PropertyPath(UIElement.OpacityProperty));

                var thicken = new DoubleAnimation(6, TimeSpan.FromMilliseconds(300));
                thicken.BeginTime = TimeSpan.FromMilliseconds(800);

                sb.Children.Add(thicken);
                Storyboard.SetTarget(thicken, edge.Arrow);
                Storyboard.SetTargetProperty(thicken, new PropertyPath(Shape.StrokeThicknessProperty));
            }

            sb.Begin(this);
        }


        private void animateFinalPath(Node node)
        {
            Storyboard sb = new Storyboard();

            // Each edge starts 1000 ms after the previous one and darkens over 500 ms, going from
            // the target back to the begin node. The k-th edge from the target starts at k*1000
            // ms.
            int accumulator = 0;  // accumulate so the edges animate in an orderly fashion
            while (true)
            {
                Edge edge = node.Parent;
                if (edge == null) break;  // this node was the begin node

                // change arrow color from its parent-color to black
                var darken = new ColorAnimation(Colors.Chocolate, Colors.Black, TimeSpan.FromMilliseconds(500));
                darken.BeginTime = TimeSpan.FromMilliseconds(accumulator);
                accumulator += 1000;
                Storyboard.SetTarget(darken, edgeDict[edge].Arrow);
                var propertyChain = new DependencyProperty[] { Shape.StrokeProperty, SolidColorBrush.ColorProperty};
                Storyboard.SetTargetProperty(darken, new PropertyPath("(0).(1)", propertyChain));
                sb.Children.Add(darken);

                node = edge.OtherOne(node);
            }

            sb.Begin(this);
        }


        private void SpeedSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // add a delay between the steps of the Dijkstra method

            // limits between which the actual delay should lie, in milliseconds
            const double fastest = 100;
            const double slowest = 4100;

            // snap to whole numbers near the beginning and end of the slider
            if (e.NewValue < 2) SpeedSlider.Value = Math.Round(e.NewValue / 2) * 2;
            if (e.NewValue > 9) SpeedSlider.Value = Math.Round(e.NewValue);

            // 0 means step by step. It returns early, so a waiting worker is not pulsed and keeps
            // waiting for the step button.
            if (SpeedSlider.Value == 0)
            {
                if (isDoingAlgorithm) NextButton.IsEnabled = true;
                SpeedSlider.ToolTip = "Stap voor stap";
                delay = double.PositiveInfinity;
                return;
            }

            else if (SpeedSlider.Value == 10)
            {
                SpeedSlider.ToolTip = "Zo snel mogelijk";
                delay = 0;
            }

            else
            {
                SpeedSlider.ToolTip = "Automatisch";
                // Linear from 4100 ms at slider value 2 down to 100 ms at 9. For example, 5.5
                // gives 4100 - 3.5/7*4000 = 2100 ms.
                delay = slowest - (SpeedSlider.Value - 2) / 7 * (slowest - fastest);
            }

            // disable the button, and *possibly* wake up the Thread waiting on it!
            if (isDoingAlgorithm)
            {
                NextButton.IsEnabled = false;  // no controlling the delay with the button - to mess things up
                lock (NextButton)
                    Monitor.Pulse(NextButton);
            }
        }


        private void FileSelect_Loaded(object sender, RoutedEventArgs e)
        {
            // search for graph files in the current directory
            DirectoryInfo root = new DirectoryInfo(Environment.CurrentDirectory);
            foreach (FileInfo file in root.GetFiles("*.graph.txt"))
                FileSelect.Items.Add(new GraphFile(file));

            // Selecting an item raises SelectionChanged, which parses and shows that graph. Without
            // graph files the window stays empty.
            if (FileSelect.Items.Count > 0)
                FileSelect.SelectedValue = FileSelect.Items[0];
        }


        private void FileSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetGraph(((GraphFile)(e.AddedItems[0])).parseGraph());
        }


        private void SetGraph(Graph newGraph)
        {
            graph = newGraph;
            ResetGraph();
        }


        private void ResetGraph()
        {
            // The running worker must be stopped before the controls and dictionaries it uses from
            // Dispatcher calls are cleared.
            stopAlgorithm();
            Map.Children.Clear();
            nodeDict.Clear();
            edgeDict.Clear();
            beginNode = null;
            endNode = null;

            // Draw edges first, so they are behind the nodes.
            foreach (Edge e in graph.Edges)
            {
                Point p1 = new Point(e.Node1.X, e.Node1.Y);
                Point p2 = new Point(e.Node2.X, e.Node2.Y);
                EdgeControl c = new EdgeControl(p1, p2, e.Weight);
                Canvas.SetLeft(c, 0);  // Will be resized at Map.SizeChanged
                Canvas.SetTop(c, 0);   // ^
                Panel.SetZIndex(c, 10);  // below nodes, above background
                Map.Children.Add(c);
                edgeDict.Add(e, c);
            }

            int i = 0;
            foreach (Node n in graph)
            {
                // A gap in the node numbering gets no control, but still takes up its letter.
                if (n == null) { i++; continue; }
                NodeControl c = new NodeControl(n.Name, numToLetters(i++), n);
                c.MouseLeftButtonUp += Node_Clicked;
                c.MouseEnter += Node_MouseEnter;
                c.MouseLeave += Node_MouseLeave;
                c.icon.MouseLeftButtonUp += Flag_Clicked;
                // Some rescaling will be applied soon when Map.SizeChanged is called
                Canvas.SetLeft(c, n.X);
                Canvas.SetTop(c, n.Y);
                Panel.SetZIndex(c, 20);  // above edges
                Map.Children.Add(c);
                nodeDict.Add(n, c);
            }

            // Depends on the node controls already being in nodeDict, because changeBeginNode and
            // changeEndNode look them up there.
            changeBeginNode(graph[graph.DefaultBegin]);
            changeEndNode(graph[graph.DefaultEnd]);

            // space out the nodes to fit the graph in the canvas
            Map_SizeChanged(null, null);

            resetControls();
        }


        private void changeBeginNode(Node node)
        {
            // make the current node normal
            if (beginNode != null)
                nodeDict[beginNode].SetNoStartOrEnd();

            // make the new node become the start flag
            beginNode = node;
            nodeDict[beginNode].SetBegin();
        }


        private void changeEndNode(Node node)
        {
            // make the current node normal
            if (endNode != null)
                nodeDict[endNode].SetNoStartOrEnd();

            // make the new node become the end flag
            endNode = node;
            nodeDict[endNode].SetEnd();
        }


        private void resetControls()
        {
            Status.Text = "";
            graphDirty = false;
            
            StartStopButtonIcon.Source = getIconSource("control_play_blue.png");
            StartStopButton.ToolTip = "Start algoritme";

            NextButton.IsEnabled = false;

            QueueSelect.IsEnabled = true;
        }


        private void stopAlgorithm()
        {
            // So the algorithmThread will know to stop next loop
            // The algorithmThread along the way sends signals to make animations neatly stop
            lock (algorithmThreadMutex)
            {
                if (isDoingAlgorithm)
                {
                    // Monitor.Wait releases the mutex so the worker's finally block can take it,
                    // clear isDoingAlgorithm and pulse this thread awake.
                    stopDoingAlgorithm = true;
                    algorithmThread.Abort();
                    Monitor.Wait(algorithmThreadMutex);
                }
            }
        }


        private void Window_Closed(object sender, EventArgs e)
        {
            // All Threads have to close *before* this function. Otherwise: BOEM!
            Environment.Exit(0);  // hopefully lovely explanatory comments aren't the very last thing that are run
        }


        private void NextButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            string ext = NextButton.IsEnabled ? "_blue" : "";
            // The handler can run during InitializeComponent, before NextButtonIcon has been
            // created.
            if (NextButtonIcon != null)  // ha! It's null the first and only *other* time this function is called!
                NextButtonIcon.Source = getIconSource("control_end" + ext + ".png");
        }



        private BitmapImage getIconSource(string filename)
        {
            return new BitmapImage(new Uri("pack://application:,,,/Braralio;component/Icons/" + filename));
        }


        private void QueueSelect_Loaded(object sender, RoutedEventArgs e)
        {
            // figure out which QueueSelect items are available
            PriorityQueue[] options = { new LinearScanQueue(), new TreeQueue(), new HumanQueue() };

            foreach (PriorityQueue c in options)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = c;
                QueueSelect.Items.Add(item);
            }

            // Items are ComboBoxItems wrapping the queue, so SelectionBoxItem returns the queue
            // object itself, which is what the casts elsewhere rely on.
            QueueSelect.SelectedIndex = 0;   // linear scan
        }


        private void Node_Clicked(object sender, MouseButtonEventArgs e)
        {
            Node node = (sender as NodeControl).Node;

            if (waitingForHumanQueue)
            {
                // inform the queue what you just clicked!
                if (node.IsFinal)
                    Status.Text = "Die is al blauw! :-(";
                else if (node.Distance == double.PositiveInfinity)
                    Status.Text = "Daar kun je nog niet komen! :-(";
                else
                    ((HumanQueue)QueueSelect.SelectionBoxItem).Click(node);
            }

            // The same mouse-up that started the flag move also bubbles up to this handler after
            // Flag_Clicked. flagMovingInit makes that first click be ignored here, and is then
            // cleared.
            if (flagMoving && !flagMovingInit)
            {
                // what if you just move your own flag back and forth?
                Node other = flagMovingBegin ? endNode : beginNode;
                // The flag cannot be dropped on the node that holds the other flag. Clicking there
                // keeps the flag moving.
                if (node != other)
                {
                    // and...... you're done!
                    if (flagMovingBegin)
                        changeBeginNode(node);
                    else
                        changeEndNode(node);

                    stopFlagMoving();
                }
            }
            flagMovingInit = false;
        }


        private void Node_MouseEnter(object sender, MouseEventArgs e)
        {
            if (flagMoving)
            {
                NodeControl nodeControl = sender as NodeControl;
                Node node = nodeControl.Node;
                Node other = flagMovingBegin ? endNode : beginNode;

                if (node != other)
                    nodeControl.Cursor = Cursors.Hand;
            }
        }


        private void Node_MouseLeave(object sender, MouseEventArgs e)
        {
            NodeControl nodeControl = sender as NodeControl;
            nodeControl.Cursor = null;
        }


        private void Flag_Clicked(object sender, MouseButtonEventArgs e)
        {
            if (!flagMoving)
            {
                // As soon as someone clicks the flag, it starts following the mouse
                if (!isDoingAlgorithm && !graphDirty)
                {
                    flagMoving = true;
                    flagMovingInit = true;

                    // Temporarily beat the "Node_Clicked" event to the start
                    Image img = sender as Image;
                    Grid grid = img.Parent as Grid;
                    NodeControl nodeControl = grid.Parent as NodeControl;
                    Node node = nodeControl.Node;

                    nodeControl.flashFlag();

                    // A flag click on a node that is not the begin node is treated as moving the
                    // end flag.
                    flagMovingBegin = (node == beginNode);
                }
            }
        }


        private void stopFlagMoving()
        {
            flagMoving = false;
            // Both flags stop flashing because the moving one may now be on a different node than
            // the one that started flashing.
            nodeDict[beginNode].stopFlashFlag();
            nodeDict[endNode].stopFlashFlag();
        }


        private void AboutButton_Click(object sender, RoutedEventArgs e)
        {
            // a modal dialog, so no need to repair the pause state of any algorithm, etc.
            new AboutBox().ShowDialog();
        }

    }
}
