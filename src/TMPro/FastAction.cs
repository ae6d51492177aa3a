/*
 * Ordered callback lists for actions of zero to three arguments, used like events. Each class
 * keeps a linked list for call order and a dictionary from delegate to its node, so a repeated add
 * is ignored and removal needs no scan. Call walks the list from first to last, invoking each
 * callback with the given arguments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TMPro {
    public class FastAction
    {
        /// <summary>
        /// Callbacks in the order they were first added.
        /// </summary>
        LinkedList<Action> delegates = new LinkedList<Action>();
        /// <summary>
        /// Maps each added delegate to its list node. Delegates compare equal when they share
        /// method and target, so the same bound method added twice is stored once.
        /// </summary>
        Dictionary<Action, LinkedListNode<Action>> lookup = new Dictionary<Action, LinkedListNode<Action>>();

        public void Add(Action rhs)
        {
            // A duplicate add is ignored and keeps its first position.
            if (lookup.ContainsKey(rhs))
                return;

            var node = delegates.AddLast(rhs);
            lookup[rhs] = node;
        }

        public void Remove(Action rhs)
        {
            LinkedListNode<Action> node;
            // Removing a delegate that was never added, or was already removed, does nothing.
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call()
        {
            // Next is read after each callback runs, so a listener appended during the pass is
            // called in that same pass.
            var curr = delegates.First;
            while (curr != null)
            {
                curr.Value();
                curr = curr.Next;
            }
        }
    }

    /// <summary>
    /// Same list and lookup as FastAction, for one argument passed unchanged to every callback.
    /// </summary>
    public class FastAction<A>
    {
        LinkedList<Action<A>> delegates = new LinkedList<Action<A>>();
        Dictionary<Action<A>, LinkedListNode<Action<A>>> lookup = new Dictionary<Action<A>, LinkedListNode<Action<A>>>();

        public void Add(Action<A> rhs)
        {
            if (lookup.ContainsKey(rhs))
                return;

            var node = delegates.AddLast(rhs);
            lookup[rhs] = node;
        }

        public void Remove(Action<A> rhs)
        {
            LinkedListNode<Action<A>> node;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        /// <summary>
        /// Callbacks run one after another in add order. An exception from one ends the pass before
        /// the rest run.
        /// </summary>
        public void Call(A a)
        {
            var curr = delegates.First;
            while (curr != null)
            {
                curr.Value(a);
                curr = curr.Next;
            }
        }
    }

    /// <summary>
    /// Same pattern for two arguments.
    /// </summary>
    public class FastAction<A, B>
    {
        LinkedList<Action<A, B>> delegates = new LinkedList<Action<A, B>>();
        Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>> lookup = new Dictionary< Action<A, B>, LinkedListNode<Action<A, B>>>();

        public void Add(Action<A, B> rhs)
        {
            if (lookup.ContainsKey(rhs))
                return;

            var node = delegates.AddLast(rhs);
            lookup[rhs] = node;
        }

        public void Remove(Action<A, B> rhs)
        {
            LinkedListNode<Action<A, B>> node;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call(A a, B b)
        {
            var curr = delegates.First;
            while (curr != null)
            {
                curr.Value(a, b);
                curr = curr.Next;
            }
        }
    }

    /// <summary>
    /// Same pattern for three arguments.
    /// </summary>
    public class FastAction<A, B, C>
    {
        LinkedList<Action<A, B, C>> delegates = new LinkedList<Action<A, B, C>>();
        Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>> lookup = new Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>>();

        public void Add(Action<A, B, C> rhs)
        {
            if (lookup.ContainsKey(rhs))
                return;

            var node = delegates.AddLast(rhs);
            lookup[rhs] = node;
        }

        public void Remove(Action<A, B, C> rhs)
        {
            LinkedListNode<Action<A, B, C>> node;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call(A a, B b, C c)
        {
            var curr = delegates.First;
            while (curr != null)
            {
                curr.Value(a, b, c);
                curr = curr.Next;
            }
        }
    }
}
