/*
 * Shows one settings pane at a time in a light-dismiss popup on the screen edge where the system
 * settings pane appears, sized to the window height. A static field holds the open popup. Showing
 * a pane closes any earlier one, and the popup also closes when the window is deactivated.
 * GoBackCommand closes the popup and reopens the system settings pane unless the app is snapped.
 */
using System.Windows.Input;
using Windows.UI.ApplicationSettings;
using Windows.UI.Core;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media.Animation;

namespace Alvetra.Mvvm
{
  public class SettingsCharmManager
  {
    private const double WidePaneWidth = 646;
    private const double NormalPaneWidth = 346;
    private static Popup _popup;

    static SettingsCharmManager()
    {
      GoBackCommand = new RelayCommand(OnGoBack);
    }

    public static ICommand GoBackCommand { get; private set; }

    private static void OnGoBack()
    {
      ClosePane();
      // the settings pane can not be shown while the app is snapped
      if (ApplicationView.Value != ApplicationViewState.Snapped)
      {
        SettingsPane.Show();
      }
    }

    public static void ShowPane(FrameworkElement pane, bool isWide = false)
    {
      ClosePane();

      var width = isWide ? WidePaneWidth : NormalPaneWidth;
      var rect = Window.Current.Bounds;
      _popup = new Popup();
      _popup.Closed += OnPopupClosed;
      // Subscribed on every show; OnPopupClosed removes it again once the popup closes.
      Window.Current.Activated += OnWindowActivated;
      _popup.IsLightDismissEnabled = true;
      _popup.Width = width;
      _popup.Height = rect.Height;
      _popup.ChildTransitions = new TransitionCollection { new EntranceThemeTransition() };
      pane.Width = width;
      pane.Height = rect.Height;
      _popup.Child = pane;
      // On the right edge the left offset is the window width minus the pane width, for example
      // 1366 - 346 = 1020; otherwise the pane sits at 0.
      _popup.SetValue(Canvas.LeftProperty, SettingsPane.Edge == SettingsEdgeLocation.Right ? (rect.Width - width) : 0);
      _popup.SetValue(Canvas.TopProperty, 0);
      _popup.IsOpen = true;
    }

    public static void ClosePane()
    {
      if (_popup != null)
      {
        _popup.IsOpen = false;
        // Clearing the field lets a later ShowPane or deactivation skip the closed popup.
        _popup = null;
      }
    }

    private static void OnWindowActivated(object sender, WindowActivatedEventArgs e)
    {
      if (e.WindowActivationState != CoreWindowActivationState.Deactivated)
        return;
      if (_popup != null)
        ClosePane();
    }

    private static void OnPopupClosed(object sender, object e)
    {
      Window.Current.Activated -= OnWindowActivated;
      var popup = (Popup)sender;
      popup.Closed -= OnPopupClosed;
    }
  }
}
