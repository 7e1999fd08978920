using System;

namespace Braralio.Graphs
{
    /// <summary>
    /// One relaxation step: HasChanged tells whether End took this edge as its new parent, with
    /// OldParent kept so the previous state can be shown.
    /// </summary>
    public struct DijkstraRelaxEdge : DijkstraEvent
    {
        public Edge Edge;
        public Edge OldParent;
        public Node End;
        public bool HasChanged;

        public DijkstraRelaxEdge(Edge edge, Edge oldParent, Node end, bool hasChanged)
        {
            Edge = edge;
            OldParent = oldParent;
            End = end;
            HasChanged = hasChanged;
        }

        public DijkstraEventType Type()
        {
            return DijkstraEventType.RelaxEdge;
        }
    }
    /// <summary>
    /// Carries no data; the type alone marks that no path exists.
    /// </summary>
    public struct DijkstraUnreachable : DijkstraEvent
    {
        public DijkstraEventType Type()
        {
            return DijkstraEventType.Unreachable;
        }

    }
}
