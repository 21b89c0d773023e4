/*
 * Shows a PopupMenu of UICommands when an element carrying the Commands attached property is
 * right-tapped, or tapped with touch or pen. Setting the property hooks the element's tap events;
 * each tap reads the current list and builds a fresh menu at the pointer position, so changes to
 * the list show up on the next open.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using Windows.Devices.Input;
using Windows.Foundation;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;

namespace Alvetra.Mvvm.Behaviors
{
	public static class ContextMenuBehavior
    {
        public static readonly DependencyProperty CommandsProperty =
	        DependencyProperty.RegisterAttached("Commands", typeof (IList), typeof (ContextMenuBehavior),
		        new PropertyMetadata(null, OnCommandsChanged));

        public static void SetCommands(DependencyObject d, IList<UICommand> value)
        {
            d.SetValue(CommandsProperty, value);
        }

        public static IList<UICommand> GetCommands(DependencyObject d)
        {
            return (IList<UICommand>) d.GetValue(CommandsProperty);
        }

        private static void OnCommandsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if(d == null) return;

            var element = (UIElement) d;

            // Detaching first keeps one pair of handlers even when the property is set several
            // times; the handlers stay attached after it is set to null, and OpenMenu then does
            // nothing.
            element.Tapped -= OnTapped;
            element.RightTapped -= OnRightTapped;

            element.Tapped += OnTapped;
            element.RightTapped += OnRightTapped;
        }

	    private static void OnRightTapped(object sender, RightTappedRoutedEventArgs e)
		{
			// Passing null gives the point relative to the app window, the coordinates the menu is
			// placed in.
			var position = e.GetPosition(null);
			var source = (DependencyObject) sender;
			OpenMenu(source, position);
            e.Handled = true;
		}

		private static void OnTapped(object sender, TappedRoutedEventArgs e)
        {
            // Mouse left-clicks are ignored so a mouse opens the menu only by right-click, while
            // touch and pen taps open it directly.
            if (e.PointerDeviceType == PointerDeviceType.Mouse)
            {
                return;
            }

	        var position = e.GetPosition(null);
	        var source = (DependencyObject) sender;
			OpenMenu(source, position);
			e.Handled = true;
        }

	    private static void OpenMenu(DependencyObject d, Point position)
	    {
		    var commands = GetCommands(d);
		    // A null or empty list shows nothing, though the caller still marks the event handled.
		    if (commands == null || commands.Count == 0)
		    {
			    return;
		    }

		    var popupMenu = new PopupMenu();
		    foreach (var command in commands)
		    {
			    popupMenu.Commands.Add(command);
		    }

		    popupMenu.ShowAsync(position);
	    }
    }
}
