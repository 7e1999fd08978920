/*
 * Pairs a node with a weight; Node.Neighbors yields one per edge in NeighborList.
 */
namespace Braralio.Graphs
{
    public struct Neighbor
    {
        public Node Node;
        public double Weight;
        public Neighbor(Node Node, double Weight)
        {
            this.Node = Node;
            this.Weight = Weight;
        }
    }
}
