using System;

namespace Braralio.Graphs
{
    /// <summary>Undirectional connection between two nodes, carrying a weight.</summary>
    public class Edge
    {
        // NOTE: Nothing should depend on the nodes being a certain order.
        /// <summary>One of the nodes there's a connection between.</summary>
        public Node Node1;

        /// <summary>Another one of the nodes there's a connection between.</summary>
        public Node Node2;

        /// <summary>
        /// Distance between <see cref="Node1"/> and <see cref="Node2"/>.
        /// Can be considered to always be non-negative.
        /// </summary>
        public double Weight;

        /// <summary>
        /// Construct a new <see cref="Edge"/>.
        /// </summary>
        /// <param name="node1"><see cref="Node1"/>.</param>
        /// <param name="node2"><see cref="Node2"/>.</param>
        /// <param name="weight"><see cref="Weight"/>.</param>
        public Edge(Node node1, Node node2, double weight)
        {
            Node1 = node1;
            Node2 = node2;
            Weight = weight;
        }

        /// <summary>
        /// Given one of the endpoints, make the <see cref="Neighbor">neighbor representing the other endpoint</see> from its perspective.
        /// </summary>
        public Neighbor MakeNeighbor(Node me)
        {
            // Throws ArgumentException when me is not an endpoint, as OtherOne does.
            return new Neighbor(OtherOne(me), Weight);
        }

        /// <summary>
        /// Given one endpoint, return the other one.
        /// </summary>
        /// <param name="me">One of the <see cref="Node">nodes</see> this <see cref="Edge"/> is situated between.</param>
        /// <returns>The other endpoint of this <see cref="Edge"/>.</returns>
        /// <exception cref="System.ArgumentException"><paramref name="me"/> is not one of the endpoints.</exception>
        public Node OtherOne(Node me)
        {
            Node result = null;
            // For an edge from a node to itself, both branches give the same node.
            if (me == Node1)    result = Node2;
            else if (me == Node2)   result = Node1;
            else    throw new System.ArgumentException("Parameter is not one of the endpoints", "me");
            return result;
        }
    }
}
