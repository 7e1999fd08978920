using System;
using System.Linq;

namespace Braralio.Graphs {
    /// <summary>
    /// Events signaling functions from the Dijkstra algorithm.
    /// </summary>
    public interface DijkstraEvent {

        /// <returns>
        /// The type of this event.
        /// </returns>
        DijkstraEventType Type();
    }

    /// <summary>
    /// Different functions that signal from the Dijkstra algorithm for analysation / visualisation.
    /// </summary>
    public enum DijkstraEventType {

        /// <summary>
        /// Class <inheritdoc cref="Initialisation"/>
        /// </summary>
        Initialisation,

        /// <summary>
        /// Class <inheritdoc cref="LookingForLowest"/>
        /// </summary>
        LookingForLowest,

        /// <summary>
        /// Class <inheritdoc cref="MakeFinal"/>
        /// </summary>
        MakeFinal,

        /// <summary>
        /// Class <inheritdoc cref="RelaxEdge"/>
        /// </summary>
        RelaxEdge,

        /// <summary>
        /// Class <inheritdoc cref="Unreachable"/>
        /// </summary>
        Unreachable,
    }
}
