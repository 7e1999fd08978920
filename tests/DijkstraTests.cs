/*
 * Exercises the shortest-path search on graphs built in code or parsed from the single graph file
 * beside the test binary. Build makes small graphs from index triples and ShippedFile loads the
 * real file. Run turns the lazily yielded events into strings such as "Utrecht 45" so whole event
 * sequences can be compared. Each search uses one of three queues. LinearScanQueue and TreeQueue
 * are consumed directly, while HumanQueue runs on a worker thread whose events the test thread
 * receives and answers with clicks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Braralio.Graphs;
using Xunit;

namespace Braralio.Tests
{
    /// <summary>
    /// The jobs of the program, driven the way <see cref="MainWindow"/> drives them.
    /// </summary>
    public class DijkstraTests
    {
        /// <summary>Loads the graph file shipped beside the program, as FileSelect_Loaded finds it.</summary>
        internal static GraphFile ShippedFile()
        {
            // Fails unless exactly one file matching *.graph.txt sits in the current directory.
            return Assert.Single(new DirectoryInfo(Environment.CurrentDirectory).GetFiles("*.graph.txt")
                .Select(file => new GraphFile(file)));
        }

        /// <summary>A graph of nodes named by their index, with edges given as (node, node, weight) triples.</summary>
        internal static Graph Build(int count, params double[] edges)
        {
            Graph graph = new Graph();
            for (int i = 0; i < count; i++)
                graph.Add(new Node(i, "" + i, i, 0));
            // Edges come in triples read as doubles, with endpoints cast to int, so Build(3, 0, 1,
            // 1) gives one edge between nodes 0 and 1 with weight 1 and leaves node 2 without
            // edges.
            for (int i = 0; i < edges.Length; i += 3)
                graph.AddEdge((int)edges[i], (int)edges[i + 1], edges[i + 2]);
            return graph;
        }

        /// <summary>Describes each event as it is yielded, so distances are read at that moment.</summary>
        static List<string> Run(IEnumerable<DijkstraEvent> events)
        {
            List<string> result = new List<string>();
            // Each event is described before the next is requested, because later relaxations
            // change the same node's Distance.
            foreach (DijkstraEvent e in events)
            {
                switch (e.Type())
                {
                    case DijkstraEventType.Initialisation:
                        result.Add("begin " + ((DijkstraInitialisation)e).Start.Name);
                        break;
                    case DijkstraEventType.MakeFinal:
                        var final = (DijkstraMakeFinal)e;
                        result.Add((final.IsTarget ? "doel " : "final ") + final.Final.Name);
                        break;
                    case DijkstraEventType.RelaxEdge:
                        var relax = (DijkstraRelaxEdge)e;
                        // An edge that did not lower its end node's distance is shown as the node
                        // name and "-".
                        result.Add(relax.End.Name + " " + (relax.HasChanged ? "" + relax.End.Distance : "-"));
                        break;
                    default:
                        // Other event types are written as their enum name, such as "Unreachable";
                        // the expected lists show that LinearScanQueue and TreeQueue yield no
                        // LookingForLowest events here.
                        result.Add(e.Type().ToString());
                        break;
                }
            }
            return result;
        }

        [Fact]
        public void LoadsTheShippedGraphFile()
        {
            GraphFile file = ShippedFile();
            Assert.Equal("Nederland", file.ToString());

            Graph graph = file.parseGraph();
            Assert.Equal(8, graph.Count);
            Assert.Equal(12, graph.Edges.Count);
            Assert.Equal("Den Haag", graph[1].Name);
            Assert.Equal(0, graph.DefaultBegin);
            Assert.Equal(5, graph.DefaultEnd);
            Assert.Equal(new Rect(8, 15, 18, 16), graph.Bounds);
        }

        [Fact]
        public void LinearScanQueueFindsTheShortestRoute()
        {
            Graph graph = ShippedFile().parseGraph();
            Node begin = graph[graph.DefaultBegin], end = graph[graph.DefaultEnd];

            // Utrecht (45) is made final before Den Haag (60) and lowers Eindhoven from 140 to
            // 135. The search stops once the end node Eindhoven is made final, so Breda stays at
            // 140 and is never made final.
            Assert.Equal(new[] {
                "begin Amsterdam", "final Amsterdam", "Den Haag 60", "Utrecht 45", "Zwolle 110", "Eindhoven 140",
                "final Utrecht", "Rotterdam 105", "Arnhem 110", "Eindhoven 135",
                "final Den Haag", "Rotterdam 85",
                "final Rotterdam", "Utrecht -", "Breda 140",
                "final Arnhem", "Eindhoven -", "Zwolle -",
                "final Zwolle", "Arnhem -",
                "doel Eindhoven" }, Run(graph.Dijkstras(begin, end, new LinearScanQueue())));

            // The route along the parent edges, which MainWindow adds up, avoids the direct edge.
            List<string> route = new List<string>();
            double distance = 0;
            // Walks back from the end over each node's Parent edge until it reaches a node without
            // one, the begin.
            for (Node node = end; node.Parent != null; node = node.Parent.OtherOne(node))
            {
                route.Add(node.Name);
                distance += node.Parent.Weight;
            }
            Assert.Equal(new[] { "Eindhoven", "Utrecht" }, route);
            // Utrecht's 45 from Amsterdam plus its edge of 90 to Eindhoven gives 135, below the
            // 140 first set from Amsterdam.
            Assert.Equal(135, distance);
        }

        [Fact]
        public void TreeQueueSkipsTheStaleEntryOfALoweredNode()
        {
            // Node 2 is queued at 5, then lowered to 2; its old entry is popped before node 3.
            Graph graph = Build(4, 0, 1, 1, 0, 2, 5, 1, 2, 1, 2, 3, 4);

            // Edges are 0-1 weight 1, 0-2 weight 5, 1-2 weight 1 and 2-3 weight 4. The popped
            // stale entry yields no event, and node 3 is reached at 2 + 4 = 6.
            Assert.Equal(new[] {
                "begin 0", "final 0", "1 1", "2 5", "final 1", "2 2", "final 2", "0 -", "3 6", "doel 3" },
                Run(graph.Dijkstras(0, 3, new TreeQueue())));
        }

        [Fact]
        public void HumanQueueMakesTheClickedNodeFinal()
        {
            Graph graph = Build(4, 0, 2, 1, 0, 3, 1, 2, 1, 5, 3, 1, 1);
            HumanQueue queue = new HumanQueue();
            BlockingCollection<DijkstraEvent> events = new BlockingCollection<DijkstraEvent>();
            // The search blocks inside HumanQueue until a click arrives, so it runs on its own
            // thread and hands its events to the test thread through a blocking collection.
            Thread worker = new Thread(() =>
            {
                foreach (DijkstraEvent e in graph.Dijkstras(graph[0], graph[1], queue))
                    events.Add(e);
                events.CompleteAdding();
            });
            worker.Start();

            List<Node> clicked = new List<Node>(), made = new List<Node>();
            // The token cancels the wait after ten seconds, so a search that never finishes fails
            // the test instead of hanging it.
            foreach (DijkstraEvent e in events.GetConsumingEnumerable(new CancellationTokenSource(10000).Token))
            {
                if (e.Type() == DijkstraEventType.LookingForLowest)
                {
                    // Clicks are sent only once the worker is blocked waiting for one.
                    Assert.True(SpinWait.SpinUntil(() => (worker.ThreadState & ThreadState.WaitSleepJoin) != 0, 10000));
                    // Not the lowest estimate: the node with an estimate and the highest index.
                    Node node = graph.Last(n => !n.IsFinal && n.Distance != double.PositiveInfinity);
                    clicked.Add(node);
                    // A click on a node that is not queued, final or not reached yet, is ignored.
                    queue.Click(graph.First(n => n.IsFinal || n.Distance == double.PositiveInfinity));
                    // No event may follow within 200 ms of the ignored click.
                    Assert.False(SpinWait.SpinUntil(() => events.Count > 0, 200));
                    // The worker waits again, so the chosen node is clicked until it is taken.
                    while (events.Count == 0)
                    {
                        queue.Click(node);
                        Thread.Sleep(10);
                    }
                }
                else if (e.Type() == DijkstraEventType.MakeFinal)
                    made.Add(((DijkstraMakeFinal)e).Final);
            }

            // Edges 0-2 and 0-3 both weigh 1, so node 3 is taken before node 2 only because it was
            // clicked. Node 1, reached at 2 through node 3, comes last as the end.
            Assert.Equal(new[] { graph[0], graph[3], graph[2], graph[1] }, clicked);
            // Nodes are made final in exactly the order they were clicked.
            Assert.Equal(clicked, made);
        }

        [Fact]
        public void AnEndThatCannotBeReachedIsReportedUnreachable()
        {
            Graph graph = Build(3, 0, 1, 1);

            // Node 2 has no edges, so once nodes 0 and 1 are final the search ends with an
            // Unreachable event.
            Assert.Equal(new[] { "begin 0", "final 0", "1 1", "final 1", "Unreachable" },
                Run(graph.Dijkstras(graph[0], graph[2], new LinearScanQueue())));
        }

        [Fact]
        public void ASecondRunStartsFromResetNodes()
        {
            Graph graph = ShippedFile().parseGraph();
            Node begin = graph[graph.DefaultBegin], end = graph[graph.DefaultEnd];

            List<string> first = Run(graph.Dijkstras(begin, end, new TreeQueue()));
            // Identical event lists show that distances and final marks left by the first run do
            // not carry into the second.
            Assert.Equal(first, Run(graph.Dijkstras(begin, end, new TreeQueue())));
        }

        [Fact]
        public void OtherOneGivesTheOtherEndpointAndRejectsAStranger()
        {
            Graph graph = Build(3, 0, 1, 2);
            Edge edge = graph.Edges[0];

            Assert.Same(graph[1], edge.OtherOne(graph[0]));
            Assert.Same(graph[0], edge.OtherOne(graph[1]));
            // Node 2 is not an endpoint of the edge, so OtherOne throws.
            Assert.Throws<ArgumentException>(() => edge.OtherOne(graph[2]));
        }
    }
}
