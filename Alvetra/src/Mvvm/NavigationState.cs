using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using Alvetra.Mvvm.Navigator;

namespace Alvetra.Mvvm
{
  /// <summary>
  /// Wraps the single navigation Frame and tells each page's IPageModel when it is entered or left.
  /// </summary>
  public class NavigationState : IElementWrapper
  {
    private Frame _frame;
    private NavigationArgs _navigationArgs;

    private Page Page
    {
      get { return _frame.Content as Page; }
    }

    private IPageModel PageModel
    {
      get { return Page != null ? Page.DataContext as IPageModel : null; }
    }

    public void Navigate(Type pageType)
    {
      if (pageType == null)
        throw new ArgumentNullException("pageType");

      // No frame attached yet: navigation is silently ignored.
      if (_frame == null)
        return;

      Navigate(NavigationMode.New, () => _frame.Navigate(pageType));
    }

    public void Navigate(Type pageType, object parameter)
    {
      if (pageType == null)
        throw new ArgumentNullException("pageType");

      if (_frame == null)
        return;

      Navigate(NavigationMode.New, () => _frame.Navigate(pageType, parameter));
    }

    public void GoBack()
    {
      if (_frame == null || !_frame.CanGoBack)
        return;

      Navigate(NavigationMode.Back, () => _frame.GoBack());
    }

    public void GoForward()
    {
      if (_frame == null || !_frame.CanGoForward)
        return;

      Navigate(NavigationMode.Forward, () => _frame.GoForward());
    }

    public void SetNavigationState(string state)
    {
      // always notify the model on OnNavigatedFrom - the 
      // NavigationMode does not matter for this call
      if (PageModel != null)
        PageModel.OnNavigatedFrom(new NavigationArgs { NavigationMode = NavigationMode.Forward });

      // The frame is restored first so PageModel below refers to the restored page when notified.
      _frame.SetNavigationState(state);

      try
      {
        var navigationStack = NavigationStackParser.Parse(state);
        _navigationArgs = new NavigationArgs
        {
          Parameter = navigationStack.Items[navigationStack.CurrentIndex].Parameter,
          NavigationMode = NavigationMode.Back
        };
      }
      catch (Exception)
      {
        // creating a navigation stack could fail, anyway
        // this current navigation action should not break.
        // in such a case, provide no parameter and navigation mode, but
        // continue with further invocation sequences
        _navigationArgs = null;
      }

      NotifyModelOnNavigatedTo(_navigationArgs);
    }

    public string GetNavigationState()
    {
      // The state is read before the model is told it is left, so the model's reaction cannot
      // change what is saved.
      var navigationState = _frame.GetNavigationState();

      // always notify the model on OnNavigatedFrom - the 
      // NavigationMode does not matter for this call
      if (PageModel != null)
        PageModel.OnNavigatedFrom(new NavigationArgs { NavigationMode = NavigationMode.Forward });

      return navigationState;
    }

    public void Reset()
    {
      if (_frame == null)
        return;

      // resetting the frame means, to clear the backstack
      var emptyState = new Frame().GetNavigationState();

      // clear the cached pages
      var cacheSize = _frame.CacheSize;
      // Dropping CacheSize to 0 discards cached pages; restoring it keeps the configured cache for
      // later.
      _frame.CacheSize = 0;
      _frame.CacheSize = cacheSize;

      // cleared the backstack does not mean to clear all stored pages (aka their models),
      // which means there is no notification sent when creating a new backstack,
      // so we need to manually trigger the model to store its state correctly
      if (PageModel != null)
        PageModel.OnNavigatedFrom(new NavigationArgs { NavigationMode = NavigationMode.New });

      // The old model is notified before its page is replaced, while PageModel still refers to it.
      this._frame.SetNavigationState(emptyState);
    }

    public Type CurrentPageType
    {
      // Unlike the other members this does not check for a missing frame and throws if none is
      // attached.
      get { return _frame.SourcePageType; }
    }

    public bool CanGoBack
    {
      get { return _frame != null && _frame.CanGoBack; }
    }

    public bool CanGoForward
    {
      get { return _frame != null && _frame.CanGoForward; }
    }

    public event NavigatedEventHandler Navigated
    {
      add { _frame.Navigated += value; }
      remove { _frame.Navigated -= value; }
    }

    public event NavigatingCancelEventHandler Navigating
    {
      add { _frame.Navigating += value; }
      remove { _frame.Navigating -= value; }
    }

    private void OnFrameNavigating(object sender, NavigatingCancelEventArgs e)
    {
      if (PageModel == null)
        return;

      // The model receives the frame's current cancel flag and may set it; the result goes back to
      // the frame.
      var cancel = e.Cancel;
      PageModel.OnNavigatingFrom(ref cancel);
      // IsPageActive takes the cancel flag, so a cancelled navigation leaves the page active.
      PageModel.IsPageActive = cancel;
      e.Cancel = cancel;
    }

    private void OnFrameNavigated(object sender, NavigationEventArgs e)
    {
      // store the navigation args to trigger the page's model later
      this._navigationArgs = new NavigationArgs { NavigationMode = e.NavigationMode, Parameter = e.Parameter };

      // Page may still be null here, in which case NotifyModelOnNavigatedTo would fail when
      // subscribing to Loaded.
      NotifyModelOnNavigatedTo(_navigationArgs);
    }

    // notify the model on 'OnNavigatedTo' as soon as the page
    // is loaded, to ensure bindings etc. are setup completely
    private void OnPageLoaded(object sender, RoutedEventArgs e)
    {
      Page.Loaded -= OnPageLoaded;
      TryNotifyModelOnNavigatedTo(_navigationArgs);
    }

    private void NotifyModelOnNavigatedTo(NavigationArgs args)
    {
      if (!TryNotifyModelOnNavigatedTo(args))
      {
        // register for the page's loaded event
        Page.Loaded -= OnPageLoaded;
        Page.Loaded += OnPageLoaded;
      }
    }

    private bool TryNotifyModelOnNavigatedTo(NavigationArgs args)
    {
      if (PageModel == null)
        return false;
      PageModel.IsPageActive = true;
      PageModel.OnNavigatedTo(args);
      return true;
    }

    private void Navigate(NavigationMode mode, Action navigate)
    {
      if (_frame == null)
        return;

      var currentSourcePageType = _frame.CurrentSourcePageType;
      // The model is captured before navigating, because PageModel afterwards refers to the new
      // page.
      var pageModel = PageModel;

      // invoke the navigation action
      navigate();

      // check for changes in the frame's content
      var sourcePageType = _frame.SourcePageType;
      // Only a change of page type counts as leaving; navigating to the same type does not notify
      // the old model.
      var sourceTypeChanged = currentSourcePageType != sourcePageType;

      if (sourceTypeChanged && pageModel != null)
      {
        // The parameter comes from the last navigation args, which are null before any navigation
        // is seen or after a failed restore.
        var args = new NavigationArgs { NavigationMode = mode, Parameter = _navigationArgs.Parameter };
        pageModel.OnNavigatedFrom(args);
      }
    }

    #region IElementWrapper

    bool IElementWrapper.HasElement(object d)
    {
      return ReferenceEquals(d, _frame);
    }

    void IElementWrapper.AddElement(object d)
    {
      // Only one frame can be attached at a time.
      if (_frame != null)
        throw new NotSupportedException("Multiple navigation Frames are not supported.");

      _frame = (Frame)d;
      _frame.Navigating += OnFrameNavigating;
      _frame.Navigated += OnFrameNavigated;
    }

    void IElementWrapper.RemoveElement(object d)
    {
      if (!ReferenceEquals(d, _frame))
        throw new ArgumentException("The navigation Frame could not be removed.", "d");

      _frame.Navigating -= OnFrameNavigating;
      _frame.Navigated -= OnFrameNavigated;
      _frame = null;
    }

    #endregion
  }
}
