/*
 * Keeps a list of attached elements of one DependencyObject type, in the order added, which
 * subclasses read through Elements. HasElement converts its argument with as, while AddElement and
 * RemoveElement cast it.
 */
using System.Collections.Generic;
using Windows.UI.Xaml;

namespace Alvetra.Mvvm
{
    /// <summary>
    /// Tracks the attached elements in the order they were added.
    /// </summary>
    public class ElementWrapper<TElement> : IElementWrapper
        where TElement : DependencyObject
    {
        private readonly List<TElement> _elements = new List<TElement>();

        protected IEnumerable<TElement> Elements
        {
            get { return _elements; }
        }

        public bool HasElement(object d)
        {
            return _elements.Contains(d as TElement);
        }

        public void AddElement(object d)
        {
            // Duplicates are kept, and RemoveElement then drops only the first match.
            _elements.Add((TElement)d);
        }

        public void RemoveElement(object d)
        {
            _elements.Remove((TElement)d);
        }
    }
}
