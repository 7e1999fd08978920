using System;

namespace Braralio.Graphs
{
    /// <summary>
    /// The algorithm starts from <see cref="Start"/>.
    /// </summary>
    public struct DijkstraInitialisation : DijkstraEvent
    {
        public Node Start;

        public DijkstraInitialisation(Node start)
        {
            Start = start;
        }

        /// <summary>
        /// The type tag lets consumers switch on the kind of event without testing struct types.
        /// </summary>
        public DijkstraEventType Type()
        {
            return DijkstraEventType.Initialisation;
        }
    }


    /// <summary>
    /// The algorithm is waiting for the next node to be chosen.
    /// </summary>
    public struct DijkstraLookingForLowest : DijkstraEvent
    {
        public DijkstraEventType Type()
        {
            return DijkstraEventType.LookingForLowest;
        }
    }


    /// <summary>
    /// The distance of <see cref="Final"/> is made final; <see cref="IsTarget"/> tells whether it is the end node.
    /// </summary>
    public struct DijkstraMakeFinal : DijkstraEvent
    {
        public Node Final;
        public bool IsTarget;

        /// <summary>
        /// isTarget is true when final is the requested end node, after which the search stops.
        /// </summary>
        public DijkstraMakeFinal(Node final, bool isTarget)
        {
            Final = final;
            IsTarget = isTarget;
        }

        public DijkstraEventType Type()
        {
            return DijkstraEventType.MakeFinal;
        }
    }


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
