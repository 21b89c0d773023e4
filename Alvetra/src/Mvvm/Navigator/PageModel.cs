using Alvetra.Mvvm;

namespace Alvetra.Mvvm.Navigator
{
  /// <summary>
  /// Base model for pages, with empty hooks for derived models to override.
  /// </summary>
  public class PageModel : ViewModel, IPageModel
  {
    private bool _isPageActive;

    /// <summary>
    /// Indicates, if the associated Page is active or not.
    /// </summary>
    public bool IsPageActive
    {
      get { return _isPageActive; }
      set
      {
        // Raises change notification so bindings to IsPageActive update.
        OnPropertyChange(ref _isPageActive, value);
      }
    }

    /// <summary>
    /// Called before the associated Page is left.
    /// </summary>
    /// <param name="navigationArgs">Contains the parameters and navigation mode.</param>
    public virtual void OnNavigatedFrom(NavigationArgs navigationArgs) { }

    /// <summary>
    /// Called before the user navigates to the associated Page.
    /// </summary>
    /// <param name="navigationArgs">Contains the parameter and navigation mode.</param>
    public virtual void OnNavigatedTo(NavigationArgs navigationArgs) { }

    /// <summary>
    /// Called before the user navigates away.
    /// </summary>
    /// <param name="cancel">True to cancel the navigation (i.e. allowing the user to decide wether to leave).</param>
    public virtual void OnNavigatingFrom(ref bool cancel) { }
  }
}
