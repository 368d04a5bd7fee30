// Stand-in for Catel's visual and logical tree search helpers (Catel.Windows), written for this project; holds only the
// members the project calls. Searches start at the element's parent or children: the element itself is never a match.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Catel.Windows
{
    public static class TreeSearchExtensions
    {
        /// <summary>
        /// Walks up the visual tree (the logical tree for elements that are not visuals) to the first ancestor that
        /// meets the condition; null when none does.
        /// </summary>
        public static DependencyObject FindVisualAncestor(this DependencyObject startElement, Func<DependencyObject, bool> condition)
        {
            Argument.IsNotNull(nameof(condition), condition);

            return FindAncestor(startElement, GetVisualParent, condition);
        }

        public static T FindVisualAncestorByType<T>(this DependencyObject startElement)
            where T : DependencyObject
            => (T)startElement.FindVisualAncestor(x => x is T);

        /// <summary>
        /// The nearest descendant of the type in the visual tree (breadth first); null when there is none.
        /// </summary>
        public static T FindVisualDescendantByType<T>(this DependencyObject startElement)
            where T : DependencyObject
        {
            if (startElement is null)
            {
                return null;
            }

            var queue = new Queue<DependencyObject>();
            Enqueue(queue, startElement);
            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                if (current is T found)
                {
                    return found;
                }

                Enqueue(queue, current);
            }

            return null;
        }

        /// <summary>
        /// Walks up the logical tree only to the first ancestor of the type; null when there is none.
        /// </summary>
        public static T FindLogicalAncestorByType<T>(this DependencyObject startElement)
            where T : DependencyObject
            => (T)FindAncestor(startElement, LogicalTreeHelper.GetParent, x => x is T);

        /// <summary>
        /// Walks up the logical tree, or the visual tree where there is no logical parent, to the first ancestor of the type.
        /// </summary>
        public static T FindLogicalOrVisualAncestorByType<T>(this DependencyObject startElement)
            where T : DependencyObject
            => (T)FindAncestor(startElement, GetLogicalOrVisualParent, x => x is T);

        /// <summary>
        /// The element's parents that are known: its logical parent, its visual parent and its templated parent, each once.
        /// </summary>
        public static IEnumerable<DependencyObject> GetPossibleParents(this FrameworkElement element)
        {
            Argument.IsNotNull(nameof(element), element);

            var parents = new List<DependencyObject>();
            foreach (var parent in new[] { element.Parent, VisualTreeHelper.GetParent(element), element.TemplatedParent })
            {
                if (parent is not null && !parents.Contains(parent))
                {
                    parents.Add(parent);
                }
            }

            return parents;
        }

        private static void Enqueue(Queue<DependencyObject> queue, DependencyObject parent)
        {
            if (parent is not Visual && parent is not Visual3D)
            {
                return;
            }

            var count = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < count; i++)
            {
                queue.Enqueue(VisualTreeHelper.GetChild(parent, i));
            }
        }

        private static DependencyObject FindAncestor(DependencyObject startElement, Func<DependencyObject, DependencyObject> getParent, Func<DependencyObject, bool> condition)
        {
            var current = startElement is null ? null : getParent(startElement);
            while (current is not null)
            {
                if (condition(current))
                {
                    return current;
                }

                current = getParent(current);
            }

            return null;
        }

        private static DependencyObject GetVisualParent(DependencyObject element)
            => element is Visual || element is Visual3D ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);

        private static DependencyObject GetLogicalOrVisualParent(DependencyObject element)
        {
            var parent = LogicalTreeHelper.GetParent(element);
            if (parent is null && (element is Visual || element is Visual3D))
            {
                parent = VisualTreeHelper.GetParent(element);
            }

            return parent;
        }
    }
}
