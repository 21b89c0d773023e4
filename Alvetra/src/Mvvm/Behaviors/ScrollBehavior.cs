/*
 * Runs an IEventCommand attached in XAML whenever a contained ScrollViewer's view changes, passing
 * whether the change is still in progress. Setting the property subscribes the first ScrollViewer
 * found among the element's children to one shared static handler. That handler keeps no command;
 * it looks the command up on each event by walking up from the ScrollViewer.
 */
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation;
using Windows.UI.Xaml.Controls;

namespace Alvetra.Mvvm.Behaviors
{
    /// <summary>
    /// Listens for a scroll change with <code>ScrollBehavior.ViewChanged</code>.
    /// </summary>
    public static class ScrollBehavior
    {
        public static readonly DependencyProperty ViewChangedProperty = DependencyProperty.RegisterAttached(
            "ViewChanged",
            typeof (IEventCommand),
            typeof (ScrollBehavior),
            new PropertyMetadata(DependencyProperty.UnsetValue, OnViewChangedPropertyChanged));

        public static void SetViewChanged(DependencyObject d, IEventCommand value)
        {
            d.SetValue(ViewChangedProperty, value);
        }

        public static IEventCommand GetViewChanged(DependencyObject d)
        {
            return (IEventCommand) d.GetValue(ViewChangedProperty);
        }

        private static void OnViewChangedPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // If no ScrollViewer is among the children when the property is set, nothing is
            // subscribed and no later attempt is made.
            var scrollViewer = d.GetChildren().OfType<ScrollViewer>().FirstOrDefault();
            if (scrollViewer == null) return;

            // Removing the handler first keeps a single subscription when the command is set again
            // on the same element.
            scrollViewer.ViewChanged -= ScrollViewerOnViewChanged;
            scrollViewer.ViewChanged += ScrollViewerOnViewChanged;
        }

        private static void ScrollViewerOnViewChanged(object sender,
            ScrollViewerViewChangedEventArgs scrollViewerViewChangedEventArgs)
        {
            var scrollViewer = (ScrollViewer) sender;
            // Only the nearest ascendant that carries a command is run, the element that owns the
            // ScrollViewer. It receives IsIntermediate, which is true while the view is still
            // moving.
            foreach (var ascendant in scrollViewer.GetAscendants())
            {
                var command = GetViewChanged(ascendant);
                if (command != null)
                {
                    command.Execute(scrollViewerViewChangedEventArgs.IsIntermediate);
                    break;
                }
            }
        }
    }
}
