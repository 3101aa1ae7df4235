/*
 * Multicast callback lists taking zero to three arguments, all built the same way: a linked list
 * holds the callbacks in insertion order, and a dictionary maps each callback to its node. This
 * lets Add reject duplicates and Remove drop a callback without scanning the list, while Call
 * invokes callbacks first to last. Duplicates are judged by delegate equality, so the same method
 * on the same target is registered only once.
 */
using System;
using System.Collections.Generic;

namespace TMPro
{
    /// <summary>
    /// Parameterless variant; the three generic classes below repeat its logic with one, two or
    /// three arguments passed through Call.
    /// </summary>
    public class FastAction
    {
        private LinkedList<Action> delegates = new LinkedList<Action>();

        /// <summary>
        /// Mirrors delegates: every key's node is in the list, which keeps Add's duplicate check
        /// and Remove's lookup constant time.
        /// </summary>
        private Dictionary<Action, LinkedListNode<Action>> lookup = new Dictionary<Action, LinkedListNode<Action>>();

        

        /// <summary>
        /// A callback already present is ignored, so adding twice and removing once leaves nothing
        /// registered.
        /// </summary>
        public void Add(Action rhs)
        {
            if (this.lookup.ContainsKey(rhs))
            {
                return;
            }

            LinkedListNode<Action> last = this.delegates.AddLast(rhs);
            this.lookup[rhs] = last;
        }

        /// <summary>
        /// Removing an absent callback, or one already removed, does nothing.
        /// </summary>
        public void Remove(Action rhs)
        {
            LinkedListNode<Action> linkedListNode;
            if (!this.lookup.TryGetValue(rhs, out linkedListNode))
            {
                return;
            }
            this.lookup.Remove(rhs);
            this.delegates.Remove(linkedListNode);
        }


        /// <summary>
        /// Next is read after each call, so callbacks added during Call are appended and also run.
        /// A callback that removes the node currently running ends the pass there, because a
        /// removed node's Next is null.
        /// </summary>
        public void Call()
        {
            for (LinkedListNode<Action> linkedListNode = this.delegates.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                linkedListNode.Value();
            }
        }
    }




    /// <summary>
    /// Same as FastAction, with one argument handed to every callback.
    /// </summary>
    public class FastAction<A>
    {
        private LinkedList<Action<A>> delegates = new LinkedList<Action<A>>();

        private Dictionary<Action<A>, LinkedListNode<Action<A>>> lookup = new Dictionary<Action<A>, LinkedListNode<Action<A>>>();

        

        public void Add(Action<A> rhs)
        {
            if (this.lookup.ContainsKey(rhs))
            {
                return;
            }

            LinkedListNode<Action<A>> last = this.delegates.AddLast(rhs);
            this.lookup[rhs] = last;
        }

        public void Remove(Action<A> rhs)
        {
            LinkedListNode<Action<A>> linkedListNode;
            if (!this.lookup.TryGetValue(rhs, out linkedListNode))
            {
                return;
            }
            this.lookup.Remove(rhs);
            this.delegates.Remove(linkedListNode);
        }


        /// <summary>
        /// Every callback receives the same a, in registration order.
        /// </summary>
        public void Call(A a)
        {
            for (LinkedListNode<Action<A>> linkedListNode = this.delegates.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                linkedListNode.Value(a);
            }
        }
    }


    public class FastAction<A, B>
    {
        private LinkedList<Action<A, B>> delegates = new LinkedList<Action<A, B>>();

        private Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>> lookup = new Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>>();

        

        public void Add(Action<A, B> rhs)
        {
            if (this.lookup.ContainsKey(rhs))
            {
                return;
            }

            LinkedListNode<Action<A, B>> last = this.delegates.AddLast(rhs);
            this.lookup[rhs] = last;
        }

        public void Remove(Action<A, B> rhs)
        {
            LinkedListNode<Action<A, B>> linkedListNode;
            if (!this.lookup.TryGetValue(rhs, out linkedListNode))
            {
                return;
            }
            this.lookup.Remove(rhs);
            this.delegates.Remove(linkedListNode);
        }


        public void Call(A a, B b)
        {
            for (LinkedListNode<Action<A, B>> linkedListNode = this.delegates.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                linkedListNode.Value(a, b);
            }
        }
    }

    /// <summary>
    /// Three-argument version; Call passes a, b and c unchanged to each callback.
    /// </summary>
    public class FastAction<A, B, C>
    {
        private LinkedList<Action<A, B, C>> delegates = new LinkedList<Action<A, B, C>>();

        private Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>> lookup = new Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>>();



        public void Add(Action<A, B, C> rhs)
        {
            if (this.lookup.ContainsKey(rhs))
            {
                return;
            }

            LinkedListNode<Action<A, B, C>> last = this.delegates.AddLast(rhs);
            this.lookup[rhs] = last;
        }

        public void Remove(Action<A, B, C> rhs)
        {
            LinkedListNode<Action<A, B, C>> linkedListNode;
            if (!this.lookup.TryGetValue(rhs, out linkedListNode))
            {
                return;
            }
            this.lookup.Remove(rhs);
            this.delegates.Remove(linkedListNode);
        }


        public void Call(A a, B b, C c)
        {
            for (LinkedListNode<Action<A, B, C>> linkedListNode = this.delegates.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                linkedListNode.Value(a, b, c);
            }
        }
    }
}
