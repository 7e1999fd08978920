using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;

namespace Braralio.Graphs
{
    /// <summary>
    /// Represents a <c>.graph</c> file. This contains the graph's <see cref="name">name</see>. To create an actual <see cref="Graph"/>, we need to <see cref="parseGraph">parse</see> the file.
    /// </summary>
    /// <remarks>This class doesn't implement <see cref="System.IDisposable"/>, since it only opens the file while reading it, and closes it again afterwards.</remarks>
    class GraphFile
    {
        /// <summary>This <see cref="FileInfo">file</see> contains the data we need.</summary>
        FileInfo fileInfo;

        /// <summary>Name of the <see cref="GraphFile">graph</see>.</summary>
        public string name;

        /// <summary>Handles a single line of a section.</summary>
        private delegate void Parser(string line);

        /// <summary>
        /// The constructor reads the whole file once, only to find the name. Nodes and edges are
        /// read later by parseGraph.
        /// </summary>
        public GraphFile(FileInfo fileInfo)
        {
            this.fileInfo = fileInfo;
            parseName();
        }

        #region Parsing

        #region Regular expressions

        /// <summary>Regular expression to parse "key = value" parameters.</summary>
        static Regex simpleParamRegex = new Regex(@"^([A-Za-z0-9]+) = (.*)");

        /// <summary>Regular expression to parse "a b c d" bounds.</summary>
        /// <seealso cref="simpleParamRegex">Similar regular expression for param lines.</seealso>
        static Regex boundsRegex = new Regex(@"^([0-9.]+) ([0-9.]+) ([0-9.]+) ([0-9.]+)");

        /// <summary>Regular expression to parse '"name" a b' or 'a b' nodes.</summary>
        /// <seealso cref="simpleParamRegex">Similar regular expression for param lines.</seealso>
        static Regex nodeRegex = new Regex(@"^(\d+) ((""([^""]*)""|([^ ]+)) )?(-?[0-9.]+) (-?[0-9.]+)");

        /// <summary>Regular expression to parse 'a-b c' edges.</summary>
        /// <seealso cref="simpleParamRegex">Similar regular expression for param lines.</seealso>
        static Regex edgeRegex = new Regex(@"^(\d+)-(\d+) (-?[0-9.]+)");

        #endregion

        /// <summary>
        /// Go through the file and look for the name.
        /// </summary>
        /// <seealso cref="parseGraph">Parser for the entire graph.</seealso>
        private void parseName()
        {
            // Only the [Graph] section is known here, so any other header does not switch parsers.
            // Its lines are passed to the name parser, which ignores lines that are not "key =
            // value".
            StreamReader reader = new StreamReader(fileInfo.OpenRead());
            Dictionary<string, Parser> parsers = new Dictionary<string, Parser>() {
                    { "[Graph]", line => {
                       // The key must be exactly "name", and case matters. A later name line
                       // replaces an earlier one.
                       Match match = simpleParamRegex.Match(line);
                       if (match.Success && match.Groups[1].Value.Equals("name"))
                           name = match.Groups[2].Value;
                   } }
                };
            // Lines before any header are treated as [Graph] lines.
            Parser parse = parsers["[Graph]"];

            while (!reader.EndOfStream)
            {
                string line = reader.ReadLine();
                // A line switches sections only if it equals a known header exactly. Any other
                // line starting with '[' is parsed as data in the current section.
                if (line.Length > 0 && '[' == line[0] && parsers.ContainsKey(line))
                {
                    parse = parsers[line];
                    continue;
                }

                // Everything from the first ';' on is a comment. A line that starts with ';'
                // becomes empty and matches no pattern.
                string param = line.Split(';')[0];
                parse(param);
            }
            reader.Close();
        }

        /// <summary>
        /// Parse the entire file, and return the <see cref="Graph"/> it represents.
        /// </summary>
        public Graph parseGraph()
        {
            Graph result = new Graph();

            StreamReader reader = new StreamReader(fileInfo.OpenRead());
            Dictionary<string, Parser> parsers = new Dictionary<string, Parser>() {
                    { "[Graph]", line => {
                       Match match = simpleParamRegex.Match(line);
                       if (match.Success)
                       {
                           switch (match.Groups[1].Value)
                           {
                               case "view":
                                    // "view" holds the corners "x1 y1 x2 y2". A Rect built from
                                    // two points spans both, so the corner order does not matter.
                                    // A view that doesn't match leaves Bounds empty, so the bounds
                                    // are then computed from the nodes.
                                    Match boundsMatch = boundsRegex.Match(match.Groups[2].Value);
                                    if (!boundsMatch.Success)   break;
                                    // NOTE: Numbers in the file always use '.' as decimal separator, whatever the current culture.
                                    result.Bounds = new Rect(
                                        new Point(
                                            double.Parse(boundsMatch.Groups[1].Value, CultureInfo.InvariantCulture),
                                            double.Parse(boundsMatch.Groups[2].Value, CultureInfo.InvariantCulture)),
                                        new Point(
                                            double.Parse(boundsMatch.Groups[3].Value, CultureInfo.InvariantCulture),
                                            double.Parse(boundsMatch.Groups[4].Value, CultureInfo.InvariantCulture))
                                    );
                                    break;
                                
                               // These use int.Parse without a pattern check, so a non-integer
                               // value throws.
                               case "start":   result.DefaultBegin = int.Parse(match.Groups[2].Value);     break;
                               case "end":     result.DefaultEnd = int.Parse(match.Groups[2].Value);       break;
                           }
                       }
                   } },
                    { "[Nodes]", line => {
                        Match match = nodeRegex.Match(line);
                        if (match.Success)
                        {
                            int number = int.Parse(match.Groups[1].Value);
                            // At most one of group 4 (quoted name) and group 5 (bare name)
                            // matches, so joining them gives whichever one is present, or "" if
                            // there is none. For example, '3 "New York" 1.5 -2' gives node 3,
                            // named New York, at (1.5, -2).
                            string name = match.Groups[4].Value + match.Groups[5].Value;
                            double x = double.Parse(match.Groups[6].Value, CultureInfo.InvariantCulture);
                            double y = double.Parse(match.Groups[7].Value, CultureInfo.InvariantCulture);

                            // Node numbers may come in any order and with gaps. Gaps stay null in
                            // the list.
                            result.GrowToIndex(number);
                            result[number] = new Node(number, name, x, y);
                        }
                   } },
                    { "[Edges]", line => {
                        Match match = edgeRegex.Match(line);
                        if (match.Success)
                        {
                            int src = int.Parse(match.Groups[1].Value);
                            int dst = int.Parse(match.Groups[2].Value);
                            double weight = double.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture);
                            // AddEdge looks up both nodes by index, so an edge must come after the
                            // nodes it names.
                            result.AddEdge(src, dst, weight);
                        }
                        else
                            System.Console.WriteLine("Line not understood (and ignored) under [Edges]: " + line);
                   } }
                };
            Parser parse = parsers["[Graph]"];

            // A line that fails to parse throws, and the file is closed all the same.
            try
            {
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();
                    if (line.Length > 0 && '[' == line[0] && parsers.ContainsKey(line))
                    {
                        parse = parsers[line];
                        continue;
                    }

                    string param = line.Split(';')[0];
                    parse(param);
                }
            }
            finally
            {
                reader.Close();
            }

            // NOTE: If the file gave no bounds, compute them from the nodes. Without nodes they
            // stay empty.
            Node first = result.Find(n => n != null);
            if (Rect.Empty == result.Bounds && first != null)
            {
                // The bounds start as a zero-size rect at the first node and grow to cover every
                // node. The nulls of gaps in the numbering are skipped.
                Point p = new Point(first.X, first.Y);
                result.Bounds = new Rect(p, p);

                foreach (Node n in result)
                    if (n != null)
                        result.Bounds.Union(new Point(n.X, n.Y));
            }
            return result;
        }

        #endregion

        #region BuiltIn

        /// <summary>
        /// Represent the <see cref="GraphFile"/> object as a string, by returning the graph's name.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        #endregion
    }
}
