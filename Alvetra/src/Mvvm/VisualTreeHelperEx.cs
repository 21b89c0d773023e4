/*
 * Extension methods walk the XAML visual tree through VisualTreeHelper, upward by parent links and
 * downward in breadth-first or depth-first preorder. GetDescendants keeps a work list behind a
 * private interface, backed by either a queue or a stack, and expands each node through
 * GetChildren. Every result is a lazy iterator, so the tree is read only as items are enumerated.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;

namespace Alvetra.Mvvm {
    public static class VisualTreeHelperEx {
        /// <summary>
        /// Gets elements's ascendants.
        /// </summary>
        /// <param name="element">Element.</param>
        /// <param name="includeItself">If set to <c>true</c>, include specified element in results.</param>
        /// <returns>Elements's ascendants.</returns>
        /// <exception cref="ArgumentNullException">element</exception>
        public static IEnumerable<DependencyObject> GetAscendants(this DependencyObject element, bool includeItself = false) {
            // Because this is an iterator, the null check runs on the first MoveNext, not when the
            // method is called.
            if(element == null) throw new ArgumentNullException("element");

            // The walk ends once GetParent returns null at the root.
            DependencyObject parent = includeItself ? element : VisualTreeHelper.GetParent(element);
            while(parent != null) {
                yield return parent;

                parent = VisualTreeHelper.GetParent(parent);
            }
        }

        /// <summary>
        /// Gets elements's descendants.
        /// </summary>
        /// <param name="d">Wrapping element.</param>
        /// <param name="traversalKind">Traversal kind.</param>
        /// <returns>Elements's descendants.</returns>
        public static IEnumerable<DependencyObject> GetDescendants(this DependencyObject d, TraversalKind traversalKind = TraversalKind.BreadthFirst) {
            // A queue gives level-by-level order; a stack returns the latest added node first,
            // giving preorder.
            ICollection<DependencyObject> extractor = traversalKind == TraversalKind.BreadthFirst ? 
                (ICollection<DependencyObject>)new QueueCollection<DependencyObject>() :
                (ICollection<DependencyObject>)new StackCollection<DependencyObject>();

            // The stack gets children in reverse so the first child is popped first: children A,
            // B, C are pushed as C, B, A and come out as A, B, C.
            bool isInversedTraversal = traversalKind != TraversalKind.BreadthFirst;
            extractor.Add(d);
            while(!extractor.IsEmpty) {
                DependencyObject current = extractor.Extract();
                // The start node seeds the work list but is compared by reference and left out of
                // the results.
                if(!ReferenceEquals(d, current))
                    yield return current;

                // Children are added only when enumeration resumes after the yield, so each node
                // is expanded on demand.
                foreach(DependencyObject child in GetChildren(current, isInversedTraversal))
                    extractor.Add(child);
            }
        }

        /// <summary>
        /// Gets element's children.
        /// </summary>
        /// <param name="d">Wrapping element.</param>
        /// <param name="isInversedOrder">If set to <c>true</c>, children are returned in reverse order.</param>
        /// <returns>Element's children.</returns>
        public static IEnumerable<DependencyObject> GetChildren(this DependencyObject d, bool isInversedOrder = false) {
            // The count is read once; the reversed branch walks indices from count-1 down to 0.
            int count = VisualTreeHelper.GetChildrenCount(d);
            if(!isInversedOrder) {
                for(int i = 0; i < count; i++) {
                    yield return VisualTreeHelper.GetChild(d, i);
                }
            } else {
                for(int i = count - 1; i >= 0; i--) {
                    yield return VisualTreeHelper.GetChild(d, i);
                }
            }
        }

        /// <summary>
        /// Stack adapter for the work list: Add pushes and Extract pops, giving last-in-first-out
        /// order.
        /// </summary>
        private class StackCollection<TItem> : Stack<TItem>, ICollection<TItem> {
            public bool IsEmpty { get { return Count == 0; } }
            public void Add(TItem item) { Push(item); }
            public TItem Extract() { return Pop(); }
            public TItem Current { get { return Peek(); } }
        }

        /// <summary>
        /// Queue adapter for the work list: Add enqueues and Extract dequeues, giving
        /// first-in-first-out order.
        /// </summary>
        private class QueueCollection<TItem> : Queue<TItem>, ICollection<TItem> {
            public bool IsEmpty { get { return Count == 0; } }
            public void Add(TItem item) { Enqueue(item); }
            public TItem Extract() { return Dequeue(); }
            public TItem Current { get { return Peek(); } }
        }

        /// <summary>
        /// Inside this class this nested interface hides System.Collections.Generic.ICollection;
        /// GetDescendants uses its IsEmpty, Add and Extract.
        /// </summary>
        private interface ICollection<TItem> {
            bool IsEmpty { get; }
            void Add(TItem item);
            TItem Extract();
            TItem Current { get; }
        }
    }
}
