/*
 * Shows, hides and restyles elements according to the application's view state: full-screen
 * landscape or portrait, snapped or filled. Setting any of the five attached properties registers
 * the element in a static set and applies the current state at once; the window's SizeChanged
 * event then reapplies it to every registered element. Loaded and Unloaded keep the set to loaded
 * elements, and the window hook is made by the static constructor, which runs before any member of
 * the class is first used.
 */
using System;
using System.Collections.Generic;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;

namespace Alvetra.Mvvm.Behaviors
{
    public static class OrientationBehavior
    {
        /// <summary>
        /// Elements to update on each window resize; being a HashSet, registering the same element
        /// from several property changes keeps a single entry.
        /// </summary>
        private static readonly HashSet<FrameworkElement> Elements = new HashSet<FrameworkElement>();

        public static readonly DependencyProperty OrientationsProperty =
            DependencyProperty.RegisterAttached("Orientations", typeof(WindowOrientations), typeof(OrientationBehavior),
                new PropertyMetadata(WindowOrientations.All, OnPropertyChanged));

        public static readonly DependencyProperty LandscapeStyleProperty =
            DependencyProperty.RegisterAttached("LandscapeStyle", typeof(Style), typeof(OrientationBehavior),
                new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty PortraitStyleProperty =
            DependencyProperty.RegisterAttached("PortraitStyle", typeof(Style), typeof(OrientationBehavior),
                new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty SnappedStyleProperty =
            DependencyProperty.RegisterAttached("SnappedStyle", typeof(Style), typeof(OrientationBehavior),
                new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty FilledStyleProperty =
            DependencyProperty.RegisterAttached("FilledStyle", typeof(Style), typeof(OrientationBehavior),
                new PropertyMetadata(null, OnPropertyChanged));

        static OrientationBehavior()
        {
            Initialize();
        }

        /// <summary>
        /// Public so it can be called again once a window exists; detaching first means repeated
        /// calls still leave a single SizeChanged handler.
        /// </summary>
        public static void Initialize()
        {
            try
            {
                Window.Current.SizeChanged -= WindowOnSizeChanged;
                Window.Current.SizeChanged += WindowOnSizeChanged;
            }
            catch (Exception)
            {
                // Could be because this is invoked in a context without a window.
                // In this case its ok to not do anything because WindowOnSizeChanged will never be triggered
                // as it responds to window events.
            }
        }

        public static void SetOrientations(DependencyObject d, WindowOrientations value)
        {
            d.SetValue(OrientationsProperty, value);
        }

        public static WindowOrientations GetOrientations(DependencyObject d)
        {
            return (WindowOrientations)d.GetValue(OrientationsProperty);
        }

        public static void SetLandscapeStyle(DependencyObject d, Style value)
        {
            d.SetValue(LandscapeStyleProperty, value);
        }

        public static Style GetLandscapeStyle(DependencyObject d)
        {
            return (Style)d.GetValue(LandscapeStyleProperty);
        }

        public static void SetPortraitStyle(DependencyObject d, Style value)
        {
            d.SetValue(PortraitStyleProperty, value);
        }

        public static Style GetPortraitStyle(DependencyObject d)
        {
            return (Style)d.GetValue(PortraitStyleProperty);
        }

        public static void SetSnappedStyle(DependencyObject d, Style value)
        {
            d.SetValue(SnappedStyleProperty, value);
        }

        public static Style GetSnappedStyle(DependencyObject d)
        {
            return (Style)d.GetValue(SnappedStyleProperty);
        }

        public static void SetFilledStyle(DependencyObject d, Style value)
        {
            d.SetValue(FilledStyleProperty, value);
        }

        public static Style GetFilledStyle(DependencyObject d)
        {
            return (Style)d.GetValue(FilledStyleProperty);
        }

        private static void WindowOnSizeChanged(
            object sender,
            WindowSizeChangedEventArgs windowSizeChangedEventArgs)
        {
            // Every registered element is reevaluated on each size change, whether or not the new
            // size alters its view state.
            foreach (var e in Elements)
            {
                ApplyOrientation(e);
            }
        }

        private static void ApplyOrientation(FrameworkElement element)
        {
            // Visibility follows the Orientations flags: with Orientations set to Landscape |
            // Snapped and the view Filled, the flags do not contain Filled and the element is
            // collapsed.
            var orientations = GetOrientations(element);
            element.Visibility = orientations.HasFlag(OrientationsFromView(ApplicationView.Value))
                ? Visibility.Visible
                : Visibility.Collapsed;

            Style style;
            // Each state prefers its own style and falls back through the others; in Snapped with
            // only LandscapeStyle set, the Snapped, Portrait and Filled lookups are null, so
            // LandscapeStyle is used.
            switch (ApplicationView.Value)
            {
                case ApplicationViewState.FullScreenPortrait:
                    style = GetPortraitStyle(element) ?? GetLandscapeStyle(element) ?? GetFilledStyle(element) ??
                            GetSnappedStyle(element);
                    break;

                case ApplicationViewState.Snapped:
                    style = GetSnappedStyle(element) ?? GetPortraitStyle(element) ?? GetFilledStyle(element) ??
                            GetLandscapeStyle(element);
                    break;

                case ApplicationViewState.Filled:
                    style = GetFilledStyle(element) ?? GetLandscapeStyle(element) ?? GetPortraitStyle(element) ??
                            GetSnappedStyle(element);
                    break;

                // Only FullScreenLandscape reaches this branch, since OrientationsFromView above
                // has already thrown for any state outside the four it knows.
                default:
                    style = GetLandscapeStyle(element) ?? GetFilledStyle(element) ?? GetPortraitStyle(element) ??
                            GetSnappedStyle(element);
                    break;
            }

            // With no style set at all, the element keeps whatever Style it already has instead of
            // being reset.
            if (style != null)
            {
                element.Style = style;
            }
        }

        private static WindowOrientations OrientationsFromView(ApplicationViewState viewState)
        {
            switch (viewState)
            {
                case ApplicationViewState.FullScreenLandscape:
                    return WindowOrientations.Landscape;

                case ApplicationViewState.FullScreenPortrait:
                    return WindowOrientations.Portrait;

                case ApplicationViewState.Snapped:
                    return WindowOrientations.Snapped;

                case ApplicationViewState.Filled:
                    return WindowOrientations.Filled;

                default:
                    // Throwing here aborts ApplyOrientation before either visibility or style is
                    // changed.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Runs for a change to any of the five properties, so the element is registered and
        /// updated as soon as one is set; unsubscribing first keeps one Loaded and one Unloaded
        /// handler per element, and the cast throws for non-FrameworkElements.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (FrameworkElement) d;

            element.Unloaded -= OnElementUnloaded;
            element.Loaded -= OnElementLoaded;

            element.Unloaded += OnElementUnloaded;
            element.Loaded += OnElementLoaded;

            Elements.Add(element);
            ApplyOrientation(element);
        }

        /// <summary>
        /// Dropping an unloaded element stops resize updates for it and removes the set's
        /// reference; OnElementLoaded adds it back.
        /// </summary>
        private static void OnElementUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            var element = sender as FrameworkElement;

            if (element != null)
            {
                Elements.Remove(element);
            }
        }

        private static void OnElementLoaded(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;

            if (element != null)
            {
                // Reapplying on load catches any resize that happened while the element was out of
                // the set.
                Elements.Add(element);
                ApplyOrientation(element);
            }
        }
    }
}
