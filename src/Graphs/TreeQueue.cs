using System;
using System.Collections.Generic;

namespace Braralio.Graphs {

    /// <summary>
    /// Wasn't able to find a tree actually working in C#, since I didn't find a way to sort them, so I created a simple one myself.
    /// </summary>
    class TreeQueue : PriorityQueue {

        /// <summary>
        /// Class <inheritdoc cref="Priority"/>
        /// </summary>
        private class Priority : IComparable<Priority> {

            /// <summary>
            /// The distance that the node is away from the start node.
            /// </summary>
            public double Distance;

            /// <summary>
            /// The index of the node in the graph.
            /// </summary>
            public int Index;

            /// <summary>
            /// Initializes a new instance of the <see cref="Priority"/> class.
            /// </summary>
            /// <param name="distance">The distance that the node is away from the start node.</param>
            /// <param name="index">The index of the node in the graph.</param>
            public Priority(double distance, int index) {
                Distance = distance;
                Index = index;
            }

            /// <summary>
            /// Function the compare one instance of this class with an other.
            /// </summary>
            /// <param name="other">The object with which to compare this one.</param>
            /// <returns>
            /// 0 if the object is the same, a negative value if the other is higher, a positive value if the other is lower.
            /// </returns>
            public int CompareTo(Priority other) {
                int cp = 0;
                if (cp == 0) cp = Distance.CompareTo(other.Distance);
                // Ties on distance fall back to the node index, so two nodes at the same distance
                // are still distinct keys and the dictionary never rejects them as duplicates.
                if (cp == 0) cp = Index.CompareTo(other.Index);
                return cp;
            }

        }

        /// <summary>
        /// The sorted tree holding the queued nodes.
        /// </summary>
        private SortedDictionary<Priority, Node> queue;

        /// <inheritdoc cref="PriorityQueue.Initialise(int)"/>
        public override void Initialise(int count) {
            // The count is not needed because the tree grows as nodes are added.
            queue = new SortedDictionary<Priority, Node>();
        }

        /// <inheritdoc cref="PriorityQueue.Update(Node)"/>
        public override void Update(Node node) {
            // Throws if a key with the same distance and index is already queued, so updating a
            // node at an unchanged distance fails. An older key for a node at another distance
            // stays in the tree.
            queue.Add(new Priority(node.Distance, node.Index), node);
        }

        /// <inheritdoc cref="PriorityQueue.PopLowest"/>
        public override Node PopLowest() {
            SortedDictionary<Priority, Node>.Enumerator e = queue.GetEnumerator();
            e.MoveNext();
            // The first entry of the sorted tree is the lowest distance, so it is removed and
            // returned; on an empty queue MoveNext fails and Current holds no valid entry.
            queue.Remove(e.Current.Key);
            return e.Current.Value;
        }

        /// <inheritdoc cref="PriorityQueue.IsEmpty()"/>
        public override bool IsEmpty() {
            return queue.Count == 0; //returns whether the queue is empty
        }

        /// <inheritdoc cref="Object.ToString()"/>
        public override string ToString() {
            return "Boom-wachtrij";
        }
    }
}
