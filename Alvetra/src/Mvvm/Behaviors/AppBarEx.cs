/*
 * Keeps an attached boolean and an AppBar's IsOpen in step both ways: setting IsOpenEx opens or
 * closes the bar, and the bar's own Opened and Closed events write the new state back into
 * IsOpenEx, so a binding on it follows what the user does.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace Alvetra.Mvvm.Behaviors
{
	public class AppBarEx
	{
		public static readonly DependencyProperty IsOpenExProperty =
			DependencyProperty.RegisterAttached("IsOpenEx", typeof (bool), typeof (AppBarEx),
				new PropertyMetadata(DependencyProperty.UnsetValue, OnIsOpenExChanged));

		public static bool GetIsOpenEx(DependencyObject d)
		{
			return (bool) d.GetValue(IsOpenExProperty);
		}

		public static void SetIsOpenEx(DependencyObject d, bool value)
		{
			d.SetValue(IsOpenExProperty, value);
		}

		private static void OnIsOpenExChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
		{
			var appBar = (AppBar) d;

			// Removing before adding leaves one handler of each kind per bar however often the
			// value changes; the cast above throws for anything that is not an AppBar.
			appBar.Opened -= OnAppBarOpened;
			appBar.Closed -= OnAppBarClosed;
			appBar.Opened += OnAppBarOpened;
			appBar.Closed += OnAppBarClosed;

			appBar.IsOpen = (bool) args.NewValue;
		}

		private static void OnAppBarClosed(object sender, object e)
		{
			SetIsOpenEx((DependencyObject) sender, false);
		}

		private static void OnAppBarOpened(object sender, object o)
		{
			SetIsOpenEx((DependencyObject) sender, true);
		}
	}
}
