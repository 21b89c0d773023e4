/*
 * Tests NavigationState on a Frame: callbacks to page models, cancelling, models set after
 * navigation, saving and restoring history, Reset, and NavigationStackParser. Each test gets a new
 * frame and NavigationState, joined by the constructor through IElementWrapper. RecordingModel
 * logs each callback as text, so tests compare order, mode and parameter exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvetra.Mvvm;
using Alvetra.Mvvm.Navigator;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Alvetra.Tests
{
    /// <summary>
    /// Cancel is copied into the cancel flag so a test can block leaving the page. Invariant
    /// formatting makes 2.5 print with a dot in any culture.
    /// </summary>
    public class RecordingModel : PageModel
    {
        public readonly List<string> Heard = new List<string>();
        public bool Cancel;

        public override void OnNavigatingFrom(ref bool cancel)
        {
            Heard.Add("NavigatingFrom");
            cancel = Cancel;
        }

        public override void OnNavigatedFrom(NavigationArgs args)
        {
            Heard.Add("From " + args.NavigationMode + " " + args.Parameter);
        }

        public override void OnNavigatedTo(NavigationArgs args)
        {
            Heard.Add(args == null ? "To null" : FormattableString.Invariant($"To {args.NavigationMode} {args.Parameter}"));
        }
    }

    public class PageA : Page
    {
        public PageA() { DataContext = new RecordingModel(); }
    }

    public class PageB : Page
    {
        public PageB() { DataContext = new RecordingModel(); }
    }

    /// <summary>
    /// Has no DataContext, so a model assigned after navigation must be told once the page loads.
    /// </summary>
    public class PageWithoutModel : Page
    {
    }

    public class NavigationStateTests
    {
        private readonly Frame frame = new Frame();
        private readonly NavigationState navigation = new NavigationState();

        public NavigationStateTests()
        {
            ((IElementWrapper)navigation).AddElement(frame);
        }

        /// <summary>
        /// Reads the model of the page now shown; the cast throws if that page has no
        /// RecordingModel.
        /// </summary>
        private static RecordingModel Model(Frame frame)
        {
            return (RecordingModel)((Page)frame.Content).DataContext;
        }

        [Fact]
        public void NavigateBackAndForwardTellTheModels()
        {
            var navigated = new List<string>();
            navigation.Navigated += (s, e) => navigated.Add(e.NavigationMode + " " + e.Parameter);
            navigation.Navigate(typeof(PageA));
            var a = Model(frame);
            var changed = new List<string>();
            a.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            navigation.Navigate(typeof(PageB), 7);
            var b = Model(frame);

            // Leaving A reports the new navigation's mode and parameter, "From New 7".
            // IsPageActive turns false and raises PropertyChanged once; a null parameter prints as
            // nothing.
            Assert.Equal(new[] { "To New ", "NavigatingFrom", "From New 7" }, a.Heard);
            Assert.False(a.IsPageActive);
            Assert.Equal(new[] { "IsPageActive" }, changed);
            Assert.Equal(new[] { "To New 7" }, b.Heard);
            Assert.True(b.IsPageActive);
            Assert.Equal(typeof(PageB), navigation.CurrentPageType);
            Assert.True(navigation.CanGoBack);
            Assert.False(navigation.CanGoForward);

            // Going back builds a new PageA model, which hears Back with A's own null parameter,
            // while B's departure reports Back with that same parameter.
            navigation.GoBack();
            Assert.Equal(new[] { "To New 7", "NavigatingFrom", "From Back " }, b.Heard);
            Assert.Equal(new[] { "To Back " }, Model(frame).Heard);
            Assert.True(navigation.CanGoForward);

            navigation.GoForward();
            Assert.Equal(new[] { "To Forward 7" }, Model(frame).Heard);
            // Navigated fires once per step, carrying the mode and the parameter of the page being
            // reached.
            Assert.Equal(new[] { "New ", "New 7", "Back ", "Forward 7" }, navigated);
        }

        [Fact]
        public void ModelCancelsLeavingItsPage()
        {
            var cancelled = new List<bool>();
            navigation.Navigating += (s, e) => cancelled.Add(e.Cancel);
            navigation.Navigate(typeof(PageA));
            var a = Model(frame);
            a.Cancel = true;
            // The cancelled departure gets no From callback, the frame keeps the same model still
            // active, and no history entry is added.
            navigation.Navigate(typeof(PageB));

            Assert.Same(a, Model(frame));
            Assert.True(a.IsPageActive);
            Assert.Equal(new[] { "To New ", "NavigatingFrom" }, a.Heard);
            Assert.False(navigation.CanGoBack);
        }

        [Fact]
        public void PageWithoutModelYetIsToldWhenLoaded()
        {
            navigation.Navigate(typeof(PageWithoutModel), 1);
            var model = new RecordingModel();
            ((Page)frame.Content).DataContext = model;
            // The model was set after navigation, so it has heard nothing yet.
            Assert.Empty(model.Heard);

            // Putting the frame in the window loads the page, and only then is the model told To
            // New with parameter 1.
            Window.Current.Content = frame;
            Window.Current.Content = null;
            Assert.Equal(new[] { "To New 1" }, model.Heard);
        }

        [Fact]
        public void SavedStateRestoresHistoryAndParameter()
        {
            navigation.Navigate(typeof(PageA), "first");
            navigation.Navigate(typeof(PageB), 2.5);
            // Saving tells the current model it is being left with mode Forward.
            var state = navigation.GetNavigationState();
            Assert.Equal("From Forward ", Model(frame).Heard.Last());

            var restoredFrame = new Frame();
            var restored = new NavigationState();
            ((IElementWrapper)restored).AddElement(restoredFrame);
            // Restoring builds the current page again; its model hears Back with the saved
            // parameter 2.5 and is active.
            restored.SetNavigationState(state);
            Assert.IsType<PageB>(restoredFrame.Content);
            Assert.Equal(new[] { "To Back 2.5" }, Model(restoredFrame).Heard);
            Assert.True(Model(restoredFrame).IsPageActive);

            restored.GoBack();
            var a = Model(restoredFrame);
            Assert.Equal(new[] { "To Back first" }, a.Heard);

            // Reset tells the current model From New with no parameter, empties both history
            // directions and clears the frame.
            restored.Reset();
            Assert.Equal(new[] { "To Back first", "From New " }, a.Heard);
            Assert.False(restored.CanGoBack);
            Assert.False(restored.CanGoForward);
            Assert.Null(restoredFrame.Content);
        }

        [Fact]
        public void RestoredPageGetsItsGuidParameterBack()
        {
            var id = Guid.NewGuid();
            navigation.Navigate(typeof(PageA), id);
            var restoredFrame = new Frame();
            var restored = new NavigationState();
            ((IElementWrapper)restored).AddElement(restoredFrame);
            restored.SetNavigationState(navigation.GetNavigationState());
            // The Guid parameter survives the trip through the saved text.
            Assert.Equal("To Back " + id, Model(restoredFrame).Heard.Single());
        }

        [Fact]
        public void ParserRejectsUnknownVersionAndEmptyPageName()
        {
            // The first string parses to one entry whose parameter is the int 42. The second is
            // refused with a message containing "Unknown", and the third, whose page name is
            // empty, with one containing "Invalid".
            var stack = NavigationStackParser.Parse("1,1,0,5,PageA,4,2,42");
            Assert.Equal(42, stack.Items.Single().Parameter);
            Assert.Contains("Unknown", Assert.Throws<FormatException>(() => NavigationStackParser.Parse("2,0,0")).Message);
            Assert.Contains("Invalid", Assert.Throws<FormatException>(() => NavigationStackParser.Parse("1,1,0,0,,0")).Message);
        }
    }
}
