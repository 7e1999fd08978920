using System.Threading;

namespace Braralio.Graphs
{ 
    /// <summary>
    /// Collection of <see cref="Node"/> objects, from which the one with the lowest priority can be taken.
    /// </summary>
    abstract class PriorityQueue
    {
        /// <summary>
        /// Add <paramref name="node"/> to the <see cref="PriorityQueue"/>, or update it if it is already in it.
        /// </summary>
        /// <param name="node"><see cref="Node"/> that needs to be updated.</param>
        public abstract void Update(Node node);
        
        /// <summary>
        /// Remove and return the <see cref="Node"/> with the 'lowest' priority.
        /// </summary>
        /// <returns><see cref="Node"/> with the 'lowest' priority, or <c>null</c> if there is no such node due to the <see cref="PriorityQueue">queue</see> being empty.</returns>
        public abstract Node PopLowest();

        /// <summary>
        /// Find out whether the <see cref="PriorityQueue"/> is empty, or contains at least one element (<see cref="Node"/>).
        /// </summary>
        /// <returns><c>true</c> if there are no <see cref="Node"/> objects in this <see cref="PriorityQueue"/>, <c>false</c> otherwise.</returns>
        public abstract bool IsEmpty();

        /// <summary>
        /// Do first time/initialisation setup for <see cref="PriorityQueue"/>.
        /// </summary>
        /// <param name="count">Number of nodes in the graph.</param>
        public abstract void Initialise(int count);
    }

    /// <summary>
    /// <see cref="Graphs.PriorityQueue">Priority queue</see> implementation that expects human input.
    /// </summary>
    /// <remarks>
    /// <para><see cref="PopLowest"/> blocks until the user <see cref="Click">clicks</see> a node, so it must be called from another thread than the one handling the clicks.</para>
    /// </remarks>
    class HumanQueue : PriorityQueue
    {
        /// <summary>For each node index, whether that node is currently in the queue.</summary>
        bool[] inFront;

        /// <summary>Number of nodes currently in the queue.</summary>
        int countInFront;

        /// <summary><see cref="Node"/> that was last clicked by the user.</summary>
        Node lastClick;

        public override void Initialise(int count)
        {
            // Must run before Update, because the marks are indexed by node index and so every
            // index must be below count.
            inFront = new bool[count];
            countInFront = 0;
            lastClick = null;
        }

        public override void Update(Node node)
        {
            // Updating a node that is already queued changes nothing, because no priority is
            // stored; the user's click chooses the node.
            if (!inFront[node.Index])
            {
                inFront[node.Index] = true;
                countInFront++;
            }
        }

        public override Node PopLowest()
        {
            // With nothing queued this returns null at once instead of waiting for a click.
            if (countInFront == 0)
                return null;

            // Blocks until Click pulses. A pulse only wakes a thread that is already waiting. A
            // click on a node that is not queued is ignored, and the wait goes on.
            lock (mutex)
                do
                    Monitor.Wait(mutex);
                while (!inFront[lastClick.Index]);

            inFront[lastClick.Index] = false;
            countInFront--;
            return lastClick;
        }

        public override bool IsEmpty()
        {
            return countInFront == 0;
        }

        /// <summary>
        /// Notify the <see cref="HumanQueue"/> that you clicked on <paramref name="node"/>.
        /// </summary>
        public void Click(Node node)
        {
            // Set before the pulse, so the woken thread reads this node.
            lastClick = node;

            lock (mutex)
                Monitor.Pulse(mutex);
        }

        private object mutex = new object();

        /// <summary>
        /// Represent <see cref="HumanQueue"/> as a string, by simply returning "Mens-wachtrij", which is Dutch and (literally) means "Queue for humans".
        /// </summary>
        public override string ToString()
        {
            return "Mens-wachtrij";
        }
    }
}
