/*
 * Checks how GraphFile reads the text format by writing small files to temporary paths and parsing
 * them. The tests cover comments after ';', quoted names with spaces, and decimals with '.' under
 * a culture that uses ','. They also cover the view line against bounds computed from node
 * coordinates, and node numbers that are neither in order nor contiguous.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Braralio.Graphs;
using Xunit;

namespace Braralio.Tests
{
    /// <summary>
    /// The rules of the graph file format that loading a graph rests on.
    /// </summary>
    public class GraphFileTests
    {
        static GraphFile Write(string text)
        {
            // GetTempFileName creates an empty file, which is then overwritten with the test text.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return new GraphFile(new FileInfo(path));
        }

        [Fact]
        public void ReadsCommentsQuotedAndBareNamesWhateverTheCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // nl-NL writes decimals with a comma, so reading 4.5 and 2.5 correctly shows that
            // parsing does not follow the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-NL");
            try
            {
                // The name under [Graph] is the one kept, without its ';' comment. The
                // commented-out node 2 is not loaded, leaving two nodes.
                GraphFile file = Write("name = Oud\n[Graph]\nname = Proef;opmerking\nstart = 1 ; begin\nend = 0\n"
                    + "[Nodes]\n1 Rotterdam 3 4.5 ; kale naam\n; 2 Weg 9 9\n0 \"Nieuw Amsterdam\" 1.5 -2\n"
                    + "[Edges]\n0-1 2.5\n");
                Assert.Equal("Proef", file.name);

                Graph graph = file.parseGraph();
                Assert.Equal(2, graph.Count);
                Assert.Equal("Nieuw Amsterdam", graph[0].Name);
                Assert.Equal(new Point(1.5, -2), new Point(graph[0].X, graph[0].Y));
                Assert.Equal("Rotterdam", graph[1].Name);
                Assert.Equal(new Point(3, 4.5), new Point(graph[1].X, graph[1].Y));
                Assert.Equal(1, graph.DefaultBegin);
                Assert.Equal(2.5, graph.Edges[0].Weight);
            }
            finally
            {
                // Restores the thread's culture even when an assertion fails, so later tests see
                // the original one.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void BoundsComeFromTheViewLineElseFromTheNodes()
        {
            const string nodes = "[Nodes]\n0 a 1 2\n1 b 4 -3\n";
            // Nodes at (1, 2) and (4, -3) span x from 1 to 4 and y from -3 to 2, giving width 3
            // and height 5.
            Rect fromNodes = new Rect(1, -3, 3, 5);

            Assert.Equal(new Rect(0, 0, 10, 5), Write("view = 10 5 0 0\n" + nodes).parseGraph().Bounds);
            Assert.Equal(fromNodes, Write(nodes).parseGraph().Bounds);
            // A view the pattern does not take, such as one with a negative corner, is ignored.
            Assert.Equal(fromNodes, Write("view = -1 0 1 1\n" + nodes).parseGraph().Bounds);
            // A file without nodes keeps empty bounds.
            Assert.Equal(Rect.Empty, Write("[Nodes]\n").parseGraph().Bounds);
        }

        [Fact]
        public void GapsInTheNodeNumbersAreSkipped()
        {
            // Nodes 3 and 1 appear out of order with 0 and 2 missing. Searching from 1 to 3 makes
            // node 1 final, relaxes the single edge and ends at node 3 with distance 2.
            Graph graph = Write("[Nodes]\n3 b 4 -3\n1 a 1 2\n[Edges]\n1-3 2\n").parseGraph();

            Assert.Equal(new Rect(1, -3, 3, 5), graph.Bounds);
            Assert.Equal(new[] { DijkstraEventType.Initialisation, DijkstraEventType.MakeFinal,
                DijkstraEventType.RelaxEdge, DijkstraEventType.MakeFinal },
                graph.Dijkstras(1, 3, new LinearScanQueue()).Select(e => e.Type()).ToArray());
            Assert.Equal(2, graph[3].Distance);
        }
    }
}
