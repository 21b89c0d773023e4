// Stand-in for the Windows Runtime API: Windows.UI.Xaml.Controls.Primitives.Popup. Its child is
// loaded while the popup is open; closing it raises Closed.
using System;
using System.Collections.Generic;
using Windows.UI.Xaml.Media.Animation;

namespace Windows.UI.Xaml.Controls.Primitives
{
    public sealed class Popup : FrameworkElement
    {
        private UIElement child;
        private bool isOpen;

        public event EventHandler<object> Closed;

        /// <summary>
        /// These three are only stored here: nothing closes the popup on an outside tap, moves its
        /// child by the offsets or plays the transitions, unlike Windows, which does all three.
        /// </summary>
        public bool IsLightDismissEnabled { get; set; }
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }
        public TransitionCollection ChildTransitions { get; set; }

        public UIElement Child
        {
            get { return child; }
            set
            {
                RemoveVisualChild(child);
                child = value;
                AddVisualChild(child);
            }
        }

        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                if (isOpen == value)
                {
                    return;
                }
                isOpen = value;
                if (child != null)
                {
                    child.SetLoaded(value);
                }
                if (!value && Closed != null)
                {
                    Closed(this, null);
                }
            }
        }

        internal override bool ChildrenLoaded
        {
            get { return isOpen; }
        }

        internal override IList<UIElement> VisualChildren
        {
            get { return child == null ? base.VisualChildren : new[] { child }; }
        }
    }
}
