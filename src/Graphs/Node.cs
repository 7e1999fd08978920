using System;
using System.Collections.Generic;

namespace Braralio.Graphs
{
    /// <summary>
    /// Beyond its identity and position, a node holds the algorithm's working state, which Reset
    /// restores before each run.
    /// </summary>
    public class Node
    {
        /// <summary>
        /// A unique integer identifying the node. This identifier is used to order the nodes somehow.
        /// </summary>
        public int Index;
        public string Name;
        /// <summary>
        /// The X coordinate; this isn't used for the actual calculations, but we can do something like sensible
        /// graph layouts with these.
        /// </summary>
        public double X;
        /// <summary>
        /// The Y coordinate; this isn't used for the actual calculations, but we can do something like sensible
        /// graph layouts with these.
        /// </summary>
        public double Y;
        /// <summary>
        /// This variable is used by the algorithm to find out wether we found the true shortest path to this node yet.
        /// </summary>
        public bool IsFinal;
        /// <summary>
        /// If Dijkstra returns, this is the distance to the node.
        /// </summary>
        public double Distance;
        /// <summary>The edge that led to this node in the shortest path to the start node, during Dijkstra.</summary>
        public Edge Parent;
        /// <summary>
        /// Each edge is turned into a Neighbor seen from this node, so one edge can serve both of
        /// its end nodes.
        /// </summary>
        public List<Edge> NeighborList = new List<Edge>();

        /// <summary>Instantiates a node with the specified name and coordinates.</summary>
        public Node(int index, string name, double x, double y)
        {
            Index = index;
            Name = name;
            X = x;
            Y = y;
        }

        /// <summary>An iterator over the neighbors of this node.</summary>
        public IEnumerable<Neighbor> Neighbors()
        {
            foreach (Edge edge in NeighborList)
            {
                yield return edge.MakeNeighbor(this);
            }
        }

        internal void Reset()
        {
            IsFinal = false;
            // Infinity marks the node as not reached yet, so any real path length compares
            // smaller.
            Distance = double.PositiveInfinity;
            // Clearing the parent removes the path left over from an earlier run.
            Parent = null;
        }

    }
}
