/*
 * Pairs a NavigationMode with an optional parameter that is handed to page models.
 */
using Windows.UI.Xaml.Navigation;

namespace Alvetra.Mvvm
{
  public class NavigationArgs
  {
    public NavigationMode NavigationMode { get; set; }
    public object Parameter { get; set; }
  }
}
