// Stand-in for the Windows Runtime API: the controls of Windows.UI.Xaml.Controls that the project
// uses. Canvas is the plain container that holds children.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Windows.UI.Xaml.Controls
{
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public sealed class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public sealed class ScrollViewerViewChangedEventArgs
    {
        internal ScrollViewerViewChangedEventArgs(bool isIntermediate)
        {
            IsIntermediate = isIntermediate;
        }

        public bool IsIntermediate { get; private set; }
    }

    public class Control : FrameworkElement
    {
        /// <summary>
        /// One static control holds focus for the whole stub, and FocusState reports Programmatic
        /// for it whatever value Focus was given; Windows keeps the focus state that each call
        /// passes.
        /// </summary>
        private static Control focused;

        public FocusState FocusState
        {
            get { return focused == this ? FocusState.Programmatic : FocusState.Unfocused; }
        }

        /// <summary>
        /// Only a control in the live tree can take focus.
        /// </summary>
        public bool Focus(FocusState value)
        {
            if (!IsLoaded)
            {
                return false;
            }
            focused = this;
            return true;
        }
    }

    /// <summary>
    /// Shows its ContentTemplate's content when it has one, else its Content if that is an element.
    /// </summary>
    public class ContentControl : Control
    {
        private object content;
        private DataTemplate contentTemplate;
        private UIElement child;

        public object Content
        {
            get { return content; }
            set
            {
                content = value;
                UpdateChild();
            }
        }

        public DataTemplate ContentTemplate
        {
            get { return contentTemplate; }
            set
            {
                contentTemplate = value;
                UpdateChild();
            }
        }

        internal override IList<UIElement> VisualChildren
        {
            get { return child == null ? base.VisualChildren : new[] { child }; }
        }

        private void UpdateChild()
        {
            RemoveVisualChild(child);
            // Content that is neither an element nor templated shows nothing here, where Windows
            // displays such content as text.
            child = contentTemplate != null ? contentTemplate.LoadContent() : content as UIElement;
            AddVisualChild(child);
        }
    }

    public class Canvas : FrameworkElement
    {
        public static readonly DependencyProperty LeftProperty =
            DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));

        public static readonly DependencyProperty TopProperty =
            DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));

        public Canvas()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        internal override IList<UIElement> VisualChildren
        {
            get { return Children; }
        }
    }

    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement owner;

        internal UIElementCollection(UIElement owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// An element that already has a parent is added again without complaint; Windows throws
        /// for that.
        /// </summary>
        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            owner.AddVisualChild(item);
        }

        protected override void RemoveItem(int index)
        {
            owner.RemoveVisualChild(this[index]);
            base.RemoveItem(index);
        }
    }

    public class Page : ContentControl
    {
    }

    public class TextBox : Control
    {
        private string text = string.Empty;

        public event TextChangedEventHandler TextChanged;

        /// <summary>
        /// Set by code or by the user typing; a change raises TextChanged.
        /// </summary>
        public string Text
        {
            get { return text; }
            // TextChanged is raised at once inside the setter here; Windows raises it
            // asynchronously after the change.
            set
            {
                if (text == value)
                {
                    return;
                }
                text = value;
                if (TextChanged != null)
                {
                    TextChanged(this, new TextChangedEventArgs());
                }
            }
        }
    }

    public class ScrollViewer : ContentControl
    {
        public event EventHandler<ScrollViewerViewChangedEventArgs> ViewChanged;

        /// <summary>
        /// Stand-in: the user scrolls or zooms; isIntermediate while the view is still moving.
        /// </summary>
        public void SimulateViewChange(bool isIntermediate)
        {
            if (ViewChanged != null)
            {
                ViewChanged(this, new ScrollViewerViewChangedEventArgs(isIntermediate));
            }
        }
    }

    /// <summary>
    /// Opened and Closed are raised whenever IsOpen changes, by code or by the user.
    /// </summary>
    public class AppBar : ContentControl
    {
        private bool isOpen;

        public event EventHandler<object> Opened;
        public event EventHandler<object> Closed;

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
                var handler = value ? Opened : Closed;
                if (handler != null)
                {
                    handler(this, null);
                }
            }
        }
    }
}
