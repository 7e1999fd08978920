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
}
