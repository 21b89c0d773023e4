/*
 * Tests the helper types: ControlWrapper focus, the tree walks of VisualTreeHelperEx,
 * TriggerCommand and SettingsCharmManager. The constructor resets the view state and the window
 * size before each test. Tree, also used by BehaviorTests, wraps its arguments in a new Canvas.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Alvetra.Mvvm;
using Windows.UI.ApplicationSettings;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Xunit;

namespace Alvetra.Tests
{
    public class HelperTests
    {
        public HelperTests()
        {
            ApplicationView.Value = ApplicationViewState.FullScreenLandscape;
            Window.Current.SimulateResize(1366, 768);
        }

        /// <summary>
        /// Adds the children in argument order, which the traversal assertions depend on.
        /// </summary>
        internal static Canvas Tree(params UIElement[] children)
        {
            var canvas = new Canvas();
            foreach (var child in children)
                canvas.Children.Add(child);
            return canvas;
        }

        /// <summary>
        /// hidden is skipped because its parent is collapsed, so shown gets programmatic focus and
        /// Focus returns true. Once the root is collapsed, no element is visible, Focus returns
        /// false and hidden stays unfocused.
        /// </summary>
        [Fact]
        public async Task ControlWrapperFocusesFirstVisibleControl()
        {
            var hidden = new TextBox();
            var shown = new TextBox();
            var root = Tree(Tree(hidden), shown);
            ((Canvas)root.Children[0]).Visibility = Visibility.Collapsed;
            Window.Current.Content = root;
            var wrapper = new ControlWrapper();
            wrapper.AddElement(hidden);
            wrapper.AddElement(shown);

            Assert.True(await wrapper.Focus());
            Assert.Equal(FocusState.Programmatic, shown.FocusState);

            root.Visibility = Visibility.Collapsed;
            Assert.False(await wrapper.Focus());
            Assert.Equal(FocusState.Unfocused, hidden.FocusState);
        }

        /// <summary>
        /// The tree is root{a{a1,a2},b}. Ascendants run nearest first and include the start only
        /// when asked. The default descendant order is breadth-first, pre-order depth-first gives
        /// a,a1,a2,b, and GetChildren(true) reverses the children.
        /// </summary>
        [Fact]
        public void VisualTreeHelperExWalksTheTree()
        {
            var a1 = new Canvas();
            var a2 = new Canvas();
            var a = Tree(a1, a2);
            var b = new Canvas();
            var root = Tree(a, b);

            Assert.Equal(new[] { a, root }, a1.GetAscendants());
            Assert.Equal(new[] { a1, a, root }, a1.GetAscendants(true));
            Assert.Equal(new[] { a, b, a1, a2 }, root.GetDescendants());
            Assert.Equal(new[] { a, a1, a2, b }, root.GetDescendants(TraversalKind.DepthFirstPreOrder));
            Assert.Equal(new[] { a, b }, root.GetChildren());
            Assert.Equal(new[] { b, a }, root.GetChildren(true));
        }

        [Fact]
        public void TriggerCommandStartsItsStoryboard()
        {
            // TriggerCommand can always execute, and executing it leaves its storyboard Active.
            var storyboard = new Storyboard();
            ICommand command = new TriggerCommand { Storyboard = storyboard };
            Assert.True(command.CanExecute(null));
            command.Execute(null);
            Assert.Equal(ClockState.Active, storyboard.GetCurrentState());
        }

        /// <summary>
        /// The pane's visual parent is the Popup that ShowPane created for it.
        /// </summary>
        private static Popup PopupOf(FrameworkElement pane)
        {
            return (Popup)VisualTreeHelper.GetParent(pane);
        }

        /// <summary>
        /// In a 1366 by 768 window, a narrow pane is 346 wide and starts at 1366-346=1020, while a
        /// wide pane starts at 720. Showing a second pane closes the first, ClosePane closes the
        /// current one, and only window deactivation, not activation, closes a pane.
        /// </summary>
        [Fact]
        public void SettingsCharmManagerShowsOnePaneAtTheSettingsEdge()
        {
            var pane = new Canvas();
            SettingsCharmManager.ShowPane(pane);
            var popup = PopupOf(pane);
            Assert.True(popup.IsOpen);
            Assert.Equal(346, pane.Width);
            Assert.Equal(768, popup.Height);
            Assert.Equal(1020.0, popup.GetValue(Canvas.LeftProperty));

            var wide = new Canvas();
            SettingsCharmManager.ShowPane(wide, true);
            Assert.False(popup.IsOpen);
            Assert.Equal(720.0, PopupOf(wide).GetValue(Canvas.LeftProperty));
            SettingsCharmManager.ClosePane();
            Assert.False(PopupOf(wide).IsOpen);

            pane = new Canvas();
            SettingsCharmManager.ShowPane(pane);
            Window.Current.SimulateActivation(CoreWindowActivationState.CodeActivated);
            Assert.True(PopupOf(pane).IsOpen);
            Window.Current.SimulateActivation(CoreWindowActivationState.Deactivated);
            Assert.False(PopupOf(pane).IsOpen);
        }

        /// <summary>
        /// Outside the snapped view, GoBackCommand closes the pane and shows the system settings
        /// pane, raising ShowCount by one. When snapped, it only closes the pane. ShowCount is read
        /// first because the counter is shared and keeps growing across tests.
        /// </summary>
        [Fact]
        public void GoBackCommandReturnsToSystemSettingsUnlessSnapped()
        {
            var shown = SettingsPane.ShowCount;
            var pane = new Canvas();
            SettingsCharmManager.ShowPane(pane);
            SettingsCharmManager.GoBackCommand.Execute(null);
            Assert.False(PopupOf(pane).IsOpen);
            Assert.Equal(shown + 1, SettingsPane.ShowCount);

            ApplicationView.Value = ApplicationViewState.Snapped;
            pane = new Canvas();
            SettingsCharmManager.ShowPane(pane);
            SettingsCharmManager.GoBackCommand.Execute(null);
            Assert.False(PopupOf(pane).IsOpen);
            Assert.Equal(shown + 1, SettingsPane.ShowCount);
        }
    }
}
