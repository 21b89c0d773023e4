/*
 * Attached properties that make any element a popup trigger. Setting Content subscribes the
 * element to Tapped and RightTapped, and either gesture builds a Popup that shows the DataTemplate
 * with the element's DataContext. Placement, PlacementTarget and the two offsets decide where the
 * popup goes, relative to the target or, if none is set, to the source element. LightDismiss
 * decides whether taps outside or inside close it. The position is computed after the popup opens,
 * mapped to window coordinates and clamped into the window, and a pop-in animation plays.
 */
using System;
using System.Linq;
using Windows.Foundation;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Placement = Windows.UI.Popups.Placement;

namespace Alvetra.Mvvm.Behaviors
{
    public static class PopupBehavior
    {
        /// <summary>
        /// Distance in pixels from which the pop-in animation slides into place. It is applied
        /// vertically for Above and Below, and horizontally for Left, Right and Default.
        /// </summary>
        private const int PopInAnimationOffset = 80;

        public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.RegisterAttached(
            "VerticalOffset",
            typeof (double),
            typeof (PopupBehavior),
            null);

        public static void SetVerticalOffset(DependencyObject d, double value)
        {
            d.SetValue(VerticalOffsetProperty, value);
        }

        public static double GetVerticalOffset(DependencyObject d)
        {
            return (double) d.GetValue(VerticalOffsetProperty);
        }

        public static readonly DependencyProperty HorizontalOffsetProperty = DependencyProperty.RegisterAttached(
            "HorizontalOffset",
            typeof (double),
            typeof (PopupBehavior),
            null);

        public static void SetHorizontalOffset(DependencyObject d, double value)
        {
            d.SetValue(HorizontalOffsetProperty, value);
        }

        public static double GetHorizontalOffset(DependencyObject d)
        {
            return (double) d.GetValue(HorizontalOffsetProperty);
        }

        /// <summary>
        /// Defaults to Placement.Default, which puts the popup at the target's top-left corner plus
        /// the offsets.
        /// </summary>
        public static readonly DependencyProperty PlacementProperty = DependencyProperty.RegisterAttached(
            "Placement",
            typeof (Placement),
            typeof (PopupBehavior),
            new PropertyMetadata(Placement.Default));

        public static void SetPlacement(DependencyObject d, Placement value)
        {
            d.SetValue(PlacementProperty, value);
        }

        public static Placement GetPlacement(DependencyObject d)
        {
            return (Placement) d.GetValue(PlacementProperty);
        }

        public static readonly DependencyProperty PlacementTargetProperty = DependencyProperty.RegisterAttached(
            "PlacementTarget",
            typeof (UIElement),
            typeof (PopupBehavior),
            new PropertyMetadata(null, OnPlacementTargetPropertyChanged));

        public static void SetPlacementTarget(DependencyObject d, UIElement value)
        {
            d.SetValue(PlacementTargetProperty, value);
        }

        public static UIElement GetPlacementTarget(DependencyObject d)
        {
            return (UIElement) d.GetValue(PlacementTargetProperty);
        }

        private static void OnPlacementTargetPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
        }

        public static readonly DependencyProperty ContentProperty = DependencyProperty.RegisterAttached(
            "Content",
            typeof (DataTemplate),
            typeof (PopupBehavior),
            new PropertyMetadata(null, OnContentChanged));

        public static void SetContent(DependencyObject d, DataTemplate value)
        {
            d.SetValue(ContentProperty, value);
        }

        public static DataTemplate GetContent(DependencyObject d)
        {
            return (DataTemplate) d.GetValue(ContentProperty);
        }

        public static readonly DependencyProperty LightDismissProperty = DependencyProperty.RegisterAttached(
            "LightDismiss",
            typeof (LightDismiss),
            typeof (PopupBehavior),
            new PropertyMetadata(LightDismiss.Tap));

        public static void SetLightDismiss(DependencyObject d, LightDismiss value)
        {
            d.SetValue(LightDismissProperty, value);
        }

        public static LightDismiss GetLightDismiss(DependencyObject d)
        {
            return (LightDismiss) d.GetValue(LightDismissProperty);
        }

        private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d == null) return;
            var element = (UIElement) d;
            // Removing the handlers before adding them keeps one subscription per element, however
            // often Content changes. Clearing Content leaves the handlers attached, but OpenPopup
            // then returns without opening anything.
            element.Tapped -= OnTapped;
            element.RightTapped -= OnRightTapped;
            element.Tapped += OnTapped;
            element.RightTapped += OnRightTapped;
        }

        private static void OnRightTapped(object sender, RightTappedRoutedEventArgs e)
        {
            OpenPopup((FrameworkElement) sender);
            // Marking the tap handled stops it from reaching the += handlers of ancestors, so an
            // enclosing trigger does not open a second popup.
            e.Handled = true;
        }

        private static void OnTapped(object sender, TappedRoutedEventArgs e)
        {
            OpenPopup((FrameworkElement) sender);
            e.Handled = true;
        }

        private static void OpenPopup(FrameworkElement sourceElement)
        {
            var content = GetContent(sourceElement);
            if (content == null) return;

            // A new ContentControl and Popup are built on every tap, and the source's DataContext
            // is copied so that template bindings resolve against the same data.
            var contentControl = new ContentControl
            {
                ContentTemplate = content,
                DataContext = sourceElement.DataContext
            };

            // When the TapOutside bit is set, the platform closes the popup on a tap outside it.
            var popup = new Popup
            {
                Child = contentControl,
                IsLightDismissEnabled = (GetLightDismiss(sourceElement) & LightDismiss.TapOutside) != 0
            };

            // Because handledEventsToo is false, a tap that is already handled inside the content
            // does not close the popup. The flags are read again on each tap.
            contentControl.AddHandler(
                UIElement.TappedEvent,
                new TappedEventHandler((sender, e) =>
                {
                    if ((GetLightDismiss(sourceElement) & LightDismiss.TapInside) != 0)
                    {
                        popup.IsOpen = false;
                    }
                }),
                false);

            // The popup is opened before placement so that the content is in the live tree and
            // UpdateLayout can give it a real ActualWidth and ActualHeight.
            popup.IsOpen = true;

            ApplyPlacement(sourceElement, popup, contentControl);
        }

        private  static void ApplyPlacement(FrameworkElement sourceElement, Popup popup,
            FrameworkElement content)
        {
            // With no PlacementTarget set, the source element is the anchor.
            var placementTarget = (FrameworkElement) GetPlacementTarget(sourceElement) ?? sourceElement;

            var popInAnimation = new PopInThemeAnimation
            {
                FromHorizontalOffset = 0,
                FromVerticalOffset = 0
            };

            var popInStoryBoard = new Storyboard();
            popInStoryBoard.Children.Add(popInAnimation);
            Storyboard.SetTarget(popInStoryBoard.Children[0], content);

            content.UpdateLayout();

            var placement = GetPlacement(sourceElement);

            var x = 0.0;
            var y = 0.0;
            // x and y start as a point in the target's own coordinates. Above and Left subtract
            // the popup's height or width so it sits flush against the target's top or left edge,
            // while Below and Right add the target's size. For a target 40 high and a popup 100
            // high, Below gives y = 40 and Above gives y = -100.
            switch (placement)
            {
                case Placement.Above:
                    y = -content.ActualHeight;
                    popInAnimation.FromVerticalOffset = PopInAnimationOffset;
                    break;
                case Placement.Below:
                    y = placementTarget.ActualHeight;
                    popInAnimation.FromVerticalOffset = PopInAnimationOffset;
                    break;
                case Placement.Left:
                    x = -content.ActualWidth;
                    popInAnimation.FromHorizontalOffset = PopInAnimationOffset;
                    break;
                case Placement.Right:
                    x = placementTarget.ActualWidth;
                    popInAnimation.FromHorizontalOffset = PopInAnimationOffset;
                    break;
                default:
                    popInAnimation.FromHorizontalOffset = PopInAnimationOffset;
                    break;
            }

            x += PopupBehavior.GetHorizontalOffset(sourceElement);
            y += PopupBehavior.GetVerticalOffset(sourceElement);

            // TransformToVisual(null) maps the target-local point to coordinates relative to the
            // window root.
            var transform = placementTarget.TransformToVisual(null);

            var point = transform.TransformPoint(new Point(x, y));
            x = point.X;
            y = point.Y;

            // Nudge to left or top if overlapping right or bottom edge
            var window = (FrameworkElement) Window.Current.Content;
            // With a window 800 wide, a popup 300 wide and x = 650, Min gives 500, so the popup
            // ends at the right edge. A popup wider than the window gets a negative Min, and Max
            // pins it at 0.
            x = Math.Max(Math.Min(window.ActualWidth - content.ActualWidth, x), 0.0);
            y = Math.Max(Math.Min(window.ActualHeight - content.ActualHeight, y), 0.0);

            popup.HorizontalOffset = x;
            popup.VerticalOffset = y;

            popInStoryBoard.Begin();
        }
    }
}
