using System;
using System.Collections.Generic;
using System.Linq;

namespace Braralio.Graphs
{
    /// <summary>
    /// Finding the lowest costs a full scan each pop, so priority decreases need no bookkeeping.
    /// </summary>
    class LinearScanQueue : PriorityQueue
    {
        private List<Node> list;
        public int NumberOfNodes;
        private bool[] inList;
        /// <summary>Clears the queue and properly sets it up for use with graphs 
        /// that contain up to <paramref name="count" /> nodes.</summary>
        /// <param name="count">The number of nodes in the graph.</param>
        public override void Initialise(int count)
        {
            NumberOfNodes = count;
            list = new List<Node>(count);
            // Node.Index must lie in 0..count-1, or the flag lookups throw.
            inList = new bool[count];
        }

        /// <summary>Adds the specified node to the queue or decrease's the node's priority.</summary>
        public override void Update(Node node)
        {
            // The flag keeps a node from being listed twice; a lowered Distance is picked up by
            // the next scan.
            if (inList[node.Index] == false)
            {
                list.Add(node);
                inList[node.Index] = true;
            }
        }

        /// <summary>Gets the node with the smallest priority from the queue.</summary>
        public override Node PopLowest()
        {
            // An empty queue yields null instead of throwing.
            if (list.Count == 0) return null;
            Node retVal = list[0];
            int pos = 0;
            // Ties keep the earliest entry, since only a strictly smaller Distance replaces it.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Distance < retVal.Distance)
                {
                    retVal = list[i];
                    pos = i;
                }
            }
            // Moving the last entry into the gap makes removal constant time, at the cost of list
            // order.
            list[pos] = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            // Clearing the flag lets the node be queued again later.
            inList[retVal.Index] = false;
            return retVal;
        }

        /// <summary>
        /// Returns true if the queue is empty.
        /// </summary>
        public override bool IsEmpty()
        {
            return list.Count == 0;
        }

        public override string ToString()
        {
            return "Lijst-wachtrij";
        }
    }
}
