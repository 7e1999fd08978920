using System.Collections.Generic;
using System.Windows;

namespace Braralio.Graphs
{
    /// <summary>
    /// Mathematical graph consisting of <see cref="Node"/> objects (vertices) and <see cref="Edge"/> objects (connections).
    /// </summary>
    class Graph : List<Node>
    {
        ///<summary><see cref="Rect">Bounds</see> stating the location of nodes relative to one another.</summary>
        public Rect Bounds = Rect.Empty;

        /// <summary>List of <see cref="Edge"/> objects - used to ensure two-way navigability of a <see cref="Graph"/>.</summary>
        public List<Edge> Edges = new List<Edge>();

        /// <summary>Index of the default begin node.</summary>
        public int DefaultBegin;

        /// <summary>Index of the default end node.</summary>
        public int DefaultEnd = 1;

        /// <summary>
        /// Empty <see cref="Graph"/>.
        /// </summary>
        public static Graph EmptyGraph = new Graph();


        /// <summary>
        /// Perform Dijkstra's Algorithm between the nodes with the given indices.
        /// </summary>
        /// <returns>All actions taken, as <see cref="DijkstraEvent"/> objects.</returns>
        public IEnumerable<DijkstraEvent> Dijkstras(int start, int end, PriorityQueue queue)
        {
            // Indices are positions in this list, so start and end must name nodes that exist.
            foreach (DijkstraEvent me in Dijkstras(this[start], this[end], queue))
                yield return me;
        }

        /// <summary>
        /// Perform Dijkstra's Algorithm and rapidly yield all actions taken during this process.
        /// </summary>
        /// <returns>All actions taken (in the form of <see cref="Braralio.Graphs.DijkstraEvent"/> objects).</returns>
        /// <param name="start">Begin <see cref="Node"/> in this <see cref="Graph"/>.</param>
        /// <param name="end">End <see cref="Node"/> in this <see cref="Graph"/>.</param>
        /// <param name="queue">Queue deciding which node is made final next.</param>
        public IEnumerable<DijkstraEvent> Dijkstras(Node start, Node end, PriorityQueue queue)
        {
            queue.Initialise(this.Count);
            // The nodes are reset first, so the same graph can be searched again.
            ResetNodes();

            yield return new DijkstraInitialisation(start);

            // This is set after the initialisation event, so that event is shown before the start
            // node has a distance.
            start.Distance = 0;
            queue.Update(start);

            while (true)
            {
                // Only the human queue announces that it is waiting for a choice.
                if (queue is HumanQueue)
                    yield return new DijkstraLookingForLowest();

                Node node;
                do  {
                    if (queue.IsEmpty())
                    {
                        yield return new DijkstraUnreachable();
                        node = null;
                        break;       // NOTE: "continue" would trigger an infinite loop.
                    }
                    
                    // Nodes that are already final are popped and skipped. A node can be queued
                    // again after a shorter distance is found.
                    node = queue.PopLowest();
                } while (node.IsFinal);
                
                if (node == null)
                    break;

                yield return new DijkstraMakeFinal(node, node == end);
                node.IsFinal = true;

                if (node == end)
                    break;

                foreach (Edge edge in node.NeighborList)
                {
                    // The edge to the parent is skipped, because it cannot shorten the parent's
                    // distance.
                    if (edge != node.Parent)
                    {
                        Node neighbor = edge.OtherOne(node);

                        // The strict comparison means that an equal distance keeps the first
                        // parent found.
                        bool hasChanged = neighbor.Distance > node.Distance + edge.Weight;
                        Edge oldParent = null;

                        if (hasChanged)
                        {
                            oldParent = neighbor.Parent;   // For display purposes only.
                            neighbor.Distance = node.Distance + edge.Weight;
                            neighbor.Parent = edge;
                            queue.Update(neighbor);
                        }

                        yield return new DijkstraRelaxEdge(edge, oldParent, neighbor, hasChanged);
                    }
                }
            }


            Stack<Node> route = new Stack<Node>();
            for (Node current = end; current.Parent != null; current = current.Parent.OtherOne(current))
                route.Push(current);

            route.Push(start);
        }

        /// <summary>
        /// Create an <see cref="Edge"/> between two <see cref="Node"/>.
        /// </summary>
        /// <param name="node1">Index of one node.</param>
        /// <param name="node2">Index of another node.</param>
        /// <param name="weight">Weight, not distance.</param>
        public void AddEdge(int node1, int node2, double weight)
        {
            Edge edge = new Edge(this[node1], this[node2], weight);

            // The edge is added to both endpoints' lists, which is what makes it undirected.
            this[node1].NeighborList.Add(edge);
            this[node2].NeighborList.Add(edge);
            Edges.Add(edge);
        }

        /// <summary>
        /// Reset all <see cref="Node"/> in the <see cref="Graph"/>.
        /// </summary>
        public void ResetNodes()
        {
            // The nulls of gaps in the node numbering are skipped.
            foreach (Node node in this)
                if (node != null)
                    node.Reset();
        }

        /// <summary>
        /// Ensure the list is at least <c><paramref name="index"/>+1</c> big by expanding it and padding it with nulls.
        /// </summary>
        public void GrowToIndex(int index)
        {
            // For example, with Count 2 and index 4, three nulls are added, giving Count 5.
            while (Count - 1 < index)
                Add(null);
        }
    }
}
