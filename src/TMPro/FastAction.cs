using System;
using System.Collections.Generic;

namespace TMPro
{
    /// <summary>
    /// Ordered delegate list with a dictionary index: Add and Remove take constant time, and Call
    /// invokes handlers in the order they were added.
    /// </summary>
    public class FastAction
    {
        private System.Collections.Generic.LinkedList<System.Action> delegates = new System.Collections.Generic.LinkedList<System.Action>();

        private System.Collections.Generic.Dictionary<System.Action, System.Collections.Generic.LinkedListNode<System.Action>> lookup = new System.Collections.Generic.Dictionary<System.Action, System.Collections.Generic.LinkedListNode<System.Action>>();

        

        public void Add(System.Action rhs)
        {
            // A delegate equal to one already added is ignored, so each handler runs once per
            // Call. A null delegate throws from the dictionary.
            if (this.lookup.ContainsKey(rhs))
            {
                return;
            }

            System.Collections.Generic.LinkedListNode<System.Action> last = this.delegates.AddLast(rhs);
            this.lookup[rhs] = last;
        }

        public void Remove(System.Action rhs)
        {
            System.Collections.Generic.LinkedListNode<System.Action> linkedListNode;
            // Removing a delegate that was never added does nothing.
            if (!this.lookup.TryGetValue(rhs, out linkedListNode))
            {
                return;
            }
            this.lookup.Remove(rhs);
            this.delegates.Remove(linkedListNode);
        }


        /// <summary>
        /// Does nothing when empty. Handlers added during Call run in the same pass. Removing the
        /// running handler ends the pass, because a removed node's Next is null.
        /// </summary>
        public void Call()
        {
            for (System.Collections.Generic.LinkedListNode<System.Action> linkedListNode = this.delegates.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                linkedListNode.Value();
            }
        }
    }




    /// <summary>
    /// Same rules as FastAction, with one argument passed to every handler.
    /// </summary>
    public class FastAction<A>
    {
        private System.Collections.Generic.LinkedList<System.Action<A>> delegates = new System.Collections.Generic.LinkedList<System.Action<A>>();

        private System.Collections.Generic.Dictionary<System.Action<A>, System.Collections.Generic.LinkedListNode<System.Action<A>>> lookup = new System.Collections.Generic.Dictionary<System.Action<A>, System.Collections.Generic.LinkedListNode<System.Action<A>>>();

        

        public void Add(System.Action<A> rhs)
        {
            if (this.lookup.ContainsKey(rhs))
            {
                return;
            }

            System.Collections.Generic.LinkedListNode<System.Action<A>> last = this.delegates.AddLast(rhs);
            this.lookup[rhs] = last;
        }

        public void Remove(System.Action<A> rhs)
        {
            System.Collections.Generic.LinkedListNode<System.Action<A>> linkedListNode;
            if (!this.lookup.TryGetValue(rhs, out linkedListNode))
            {
                return;
            }
            this.lookup.Remove(rhs);
            this.delegates.Remove(linkedListNode);
        }


        public void Call(A a)
        {
            for (System.Collections.Generic.LinkedListNode<System.Action<A>> linkedListNode = this.delegates.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                linkedListNode.Value(a);
            }
        }
    }


    /// <summary>
    /// Same rules as FastAction, with two arguments passed to every handler.
    /// </summary>
    public class FastAction<A, B>
    {
        private System.Collections.Generic.LinkedList<System.Action<A, B>> delegates = new System.Collections.Generic.LinkedList<System.Action<A, B>>();

        private System.Collections.Generic.Dictionary<System.Action<A, B>, System.Collections.Generic.LinkedListNode<System.Action<A, B>>> lookup = new System.Collections.Generic.Dictionary<System.Action<A, B>, System.Collections.Generic.LinkedListNode<System.Action<A, B>>>();

        

        public void Add(System.Action<A, B> rhs)
        {
            if (this.lookup.ContainsKey(rhs))
            {
                return;
            }

            System.Collections.Generic.LinkedListNode<System.Action<A, B>> last = this.delegates.AddLast(rhs);
            this.lookup[rhs] = last;
        }

        public void Remove(System.Action<A, B> rhs)
        {
            System.Collections.Generic.LinkedListNode<System.Action<A, B>> linkedListNode;
            if (!this.lookup.TryGetValue(rhs, out linkedListNode))
            {
                return;
            }
            this.lookup.Remove(rhs);
            this.delegates.Remove(linkedListNode);
        }


        public void Call(A a, B b)
        {
            for (System.Collections.Generic.LinkedListNode<System.Action<A, B>> linkedListNode = this.delegates.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                linkedListNode.Value(a, b);
            }
        }
    }

    /// <summary>
    /// Same rules as FastAction, with three arguments passed to every handler.
    /// </summary>
    public class FastAction<A, B, C>
    {
        private System.Collections.Generic.LinkedList<System.Action<A, B, C>> delegates = new System.Collections.Generic.LinkedList<System.Action<A, B, C>>();

        private System.Collections.Generic.Dictionary<System.Action<A, B, C>, System.Collections.Generic.LinkedListNode<System.Action<A, B, C>>> lookup = new System.Collections.Generic.Dictionary<System.Action<A, B, C>, System.Collections.Generic.LinkedListNode<System.Action<A, B, C>>>();



        public void Add(System.Action<A, B, C> rhs)
        {
            if (this.lookup.ContainsKey(rhs))
            {
                return;
            }

            System.Collections.Generic.LinkedListNode<System.Action<A, B, C>> last = this.delegates.AddLast(rhs);
            this.lookup[rhs] = last;
        }

        public void Remove(System.Action<A, B, C> rhs)
        {
            System.Collections.Generic.LinkedListNode<System.Action<A, B, C>> linkedListNode;
            if (!this.lookup.TryGetValue(rhs, out linkedListNode))
            {
                return;
            }
            this.lookup.Remove(rhs);
            this.delegates.Remove(linkedListNode);
        }


        public void Call(A a, B b, C c)
        {
            for (System.Collections.Generic.LinkedListNode<System.Action<A, B, C>> linkedListNode = this.delegates.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                linkedListNode.Value(a, b, c);
            }
        }
    }
}
