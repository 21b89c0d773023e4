/*
 * Tests the attached behaviors by building small element trees, placing them in the window and
 * driving them with simulated taps, key presses, resizes and scroll changes. The constructor
 * resets the view state to full-screen landscape at 1366 by 768 before each test, because tests
 * change these shared values. TestCommand records every parameter it is run with and lets a test
 * refuse execution.
 */
using System;
using System.Collections.Generic;
using Alvetra.Mvvm;
using Alvetra.Mvvm.Behaviors;
using Windows.Devices.Input;
using Windows.Foundation;
using Windows.System;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media;
using Xunit;
using static Alvetra.Tests.HelperTests;

namespace Alvetra.Tests
{
    /// <summary>
    /// CanExecute returns Allowed, and Execute appends the parameter to Executed; PreventBubbling
    /// is left at its default.
    /// </summary>
    public class TestCommand : IEventCommand
    {
        public bool Allowed = true;
        public List<object> Executed = new List<object>();

        public event EventHandler CanExecuteChanged { add { } remove { } }
        public bool PreventBubbling { get; set; }

        public bool CanExecute(object parameter) { return Allowed; }

        public void Execute(object parameter) { Executed.Add(parameter); }
    }

    public class BehaviorTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every one.
        /// </summary>
        public BehaviorTests()
        {
            ApplicationView.Value = ApplicationViewState.FullScreenLandscape;
            Window.Current.SimulateResize(1366, 768);
        }

        /// <summary>
        /// Keeps IsOpenEx and IsOpen in step in both directions: a user setting IsOpen updates
        /// IsOpenEx, and code setting IsOpenEx opens or closes the bar.
        /// </summary>
        [Fact]
        public void AppBarIsOpenExFollowsCodeAndUser()
        {
            var bar = new AppBar();
            // Starts from false so that setting IsOpen to true afterwards shows the
            // bar-to-property direction.
            AppBarEx.SetIsOpenEx(bar, false);
            bar.IsOpen = true;
            Assert.True(AppBarEx.GetIsOpenEx(bar));

            AppBarEx.SetIsOpenEx(bar, false);
            Assert.False(bar.IsOpen);
            AppBarEx.SetIsOpenEx(bar, true);
            Assert.True(bar.IsOpen);
            bar.IsOpen = false;
            Assert.False(AppBarEx.GetIsOpenEx(bar));
        }

        [Fact]
        public void ContextMenuShowsCommandsOnRightTapOrTouchButNotMouseTap()
        {
            var picked = new List<string>();
            var commands = new List<UICommand> { new UICommand("Copy", c => picked.Add(c.Label)), new UICommand("Paste", c => picked.Add(c.Label)) };
            var element = new Canvas();
            ContextMenuBehavior.SetCommands(element, commands);

            // A right tap is handled and shows the command list as a popup menu at the tap point,
            // here at Y 20.
            Assert.True(element.SimulateRightTap(new Point(10, 20)).Handled);
            Assert.Equal(commands, PopupMenu.Shown.Commands);
            Assert.Equal(20, PopupMenu.Shown.Position.Y);
            // Picking Paste runs only that command's handler, so only its label is recorded.
            PopupMenu.Shown.SimulatePick(commands[1]);
            Assert.Equal(new[] { "Paste" }, picked);

            // A mouse tap is not handled and opens no menu, while a pen tap opens one at its
            // point, X 5.
            Assert.False(element.SimulateTap(PointerDeviceType.Mouse, new Point()).Handled);
            Assert.Null(PopupMenu.Shown);
            Assert.True(element.SimulateTap(PointerDeviceType.Pen, new Point(5, 6)).Handled);
            Assert.Equal(5, PopupMenu.Shown.Position.X);
        }

        /// <summary>
        /// Only Enter runs the command, and only while CanExecute returns true; Escape is ignored.
        /// The Text property also follows the box's text.
        /// </summary>
        [Fact]
        public void DefaultButtonRunsCommandOnEnterAndMirrorsText()
        {
            var box = new TextBox();
            var command = new TestCommand();
            DefaultButtonBehavior.SetCommand(box, command);

            box.SimulateKeyDown(VirtualKey.Escape);
            Assert.Empty(command.Executed);
            box.SimulateKeyDown(VirtualKey.Enter);
            Assert.Single(command.Executed);
            command.Allowed = false;
            box.SimulateKeyDown(VirtualKey.Enter);
            Assert.Single(command.Executed);

            box.Text = "ab";
            Assert.Equal("ab", DefaultButtonBehavior.GetText(box));
        }

        /// <summary>
        /// With both orientations set and full-screen landscape, the element takes the landscape
        /// style.
        /// </summary>
        [Fact]
        public void OrientationShowsAndStylesByViewStateWhileLoaded()
        {
            var landscape = new Style();
            var portrait = new Style();
            var element = new Canvas();
            var root = Tree(element);
            Window.Current.Content = root;
            OrientationBehavior.SetOrientations(element, WindowOrientations.Landscape | WindowOrientations.Portrait);
            OrientationBehavior.SetLandscapeStyle(element, landscape);
            OrientationBehavior.SetPortraitStyle(element, portrait);
            Assert.Same(landscape, element.Style);

            // The snapped view at 320 wide collapses the element even though both orientation
            // flags are set, and applies the portrait style.
            ApplicationView.Value = ApplicationViewState.Snapped;
            Window.Current.SimulateResize(320, 768);
            Assert.Equal(Visibility.Collapsed, element.Visibility);
            Assert.Same(portrait, element.Style);

            // While the element is out of the tree, the change back to landscape does not reach it
            // and it stays collapsed; adding it again shows it with the landscape style.
            root.Children.Remove(element);
            ApplicationView.Value = ApplicationViewState.FullScreenLandscape;
            Window.Current.SimulateResize(1366, 768);
            Assert.Equal(Visibility.Collapsed, element.Visibility);
            root.Children.Add(element);
            Assert.Equal(Visibility.Visible, element.Visibility);
            Assert.Same(landscape, element.Style);
        }

        /// <summary>
        /// The target sits at (200,300) with size 100 by 40, the content is 50 by 120, and the
        /// horizontal offset is 5. Above gives y 300-120=180, Below gives 300+40=340, Left gives x
        /// 200-50+5=155, Right gives 200+100+5=305, and Default uses the target's corner plus the
        /// offset, (205,300).
        /// </summary>
        [Theory]
        [InlineData(Placement.Above, 205, 180)]
        [InlineData(Placement.Below, 205, 340)]
        [InlineData(Placement.Left, 155, 300)]
        [InlineData(Placement.Right, 305, 300)]
        [InlineData(Placement.Default, 205, 300)]
        public void PopupOpensBesideTheTarget(Placement placement, double x, double y)
        {
            var target = new Canvas { Width = 100, Height = 40 };
            target.SetValue(Canvas.LeftProperty, 200.0);
            target.SetValue(Canvas.TopProperty, 300.0);
            var element = new Canvas { DataContext = "item" };
            Window.Current.Content = Tree(target, element);
            FrameworkElement content = null;
            PopupBehavior.SetPlacement(element, placement);
            PopupBehavior.SetPlacementTarget(element, target);
            PopupBehavior.SetHorizontalOffset(element, 5);
            PopupBehavior.SetContent(element, new DataTemplate(() => content = new Canvas { Width = 50, Height = 120 }));

            // A mouse tap opens the popup. The content built from the template receives the
            // element's DataContext, and the popup is the content's grandparent.
            Assert.True(element.SimulateTap(PointerDeviceType.Mouse, new Point()).Handled);
            var popup = (Popup)VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(content));
            Assert.True(popup.IsOpen);
            Assert.Equal("item", content.DataContext);
            Assert.Equal(x, popup.HorizontalOffset);
            Assert.Equal(y, popup.VerticalOffset);
        }

        /// <summary>
        /// With no target, the popup starts at the element's left of 1350, but 1350 plus a content
        /// width of 50 would pass the 1366 window edge, so it is pulled back to 1366-50=1316.
        /// </summary>
        [Fact]
        public void PopupStaysInsideTheWindowAndClosesByLightDismiss()
        {
            var element = new Canvas();
            element.SetValue(Canvas.LeftProperty, 1350.0);
            Window.Current.Content = Tree(element);
            FrameworkElement content = null;
            PopupBehavior.SetContent(element, new DataTemplate(() => content = new Canvas { Width = 50, Height = 120 }));
            element.SimulateRightTap(new Point());
            var popup = (Popup)VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(content));
            Assert.Equal(1316, popup.HorizontalOffset);
            Assert.True(popup.IsLightDismissEnabled);

            // A tap that an inner element handles leaves the popup open, and under TapOutside a
            // tap on the content keeps it open too. Under TapInside, a tap on the content closes
            // it.
            var inner = new Canvas();
            inner.Tapped += (s, e) => e.Handled = true;
            ((Canvas)content).Children.Add(inner);
            inner.SimulateTap(PointerDeviceType.Touch, new Point());
            Assert.True(popup.IsOpen);
            PopupBehavior.SetLightDismiss(element, LightDismiss.TapOutside);
            content.SimulateTap(PointerDeviceType.Touch, new Point());
            Assert.True(popup.IsOpen);
            PopupBehavior.SetLightDismiss(element, LightDismiss.TapInside);
            content.SimulateTap(PointerDeviceType.Touch, new Point());
            Assert.False(popup.IsOpen);

            // When the popup opens again under TapInside, its own IsLightDismissEnabled is false.
            element.SimulateTap(PointerDeviceType.Touch, new Point());
            popup = (Popup)VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(content));
            Assert.False(popup.IsLightDismissEnabled);
        }

        /// <summary>
        /// Checks that each view change of the scroll viewer runs only the command on the nearest
        /// element that has one, with the change's boolean as the parameter. The outer element's
        /// command receives nothing.
        /// </summary>
        [Fact]
        public void ScrollViewChangeRunsTheOwningElementsCommand()
        {
            var viewer = new ScrollViewer();
            var element = Tree(viewer);
            var outer = Tree(element);
            var command = new TestCommand();
            var outerCommand = new TestCommand();
            ScrollBehavior.SetViewChanged(outer, outerCommand);
            ScrollBehavior.SetViewChanged(element, command);

            viewer.SimulateViewChange(true);
            viewer.SimulateViewChange(false);
            Assert.Equal(new object[] { true, false }, command.Executed);
            Assert.Empty(outerCommand.Executed);
        }
    }
}
