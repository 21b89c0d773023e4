// Puts a Frame into the stand-in window, navigates between two pages through a NavigationState,
// saves and restores the history, and prints what each page model heard.
// Usage: dotnet run --project Alvetra/example
using System;
using Alvetra.Converters;
using Alvetra.Mvvm;
using Alvetra.Mvvm.Navigator;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Alvetra.Example
{
    /// <summary>
    /// Writes one console line per navigation callback, prefixed with the page name passed to the
    /// constructor, so the output shows the order of arrivals and departures with their mode and
    /// parameter.
    /// </summary>
    public class PrintingModel : PageModel
    {
        private readonly string _page;

        public PrintingModel(string page)
        {
            _page = page;
        }

        public override void OnNavigatedTo(NavigationArgs navigationArgs)
        {
            Console.WriteLine(_page + " OnNavigatedTo " + navigationArgs.NavigationMode + ", parameter " + navigationArgs.Parameter);
        }

        public override void OnNavigatedFrom(NavigationArgs navigationArgs)
        {
            Console.WriteLine(_page + " OnNavigatedFrom " + navigationArgs.NavigationMode);
        }
    }

    public class ListPage : Page
    {
        /// <summary>
        /// Each constructed page gets its own model as DataContext, so a page created again by back
        /// or forward navigation prints through a new model.
        /// </summary>
        public ListPage() { DataContext = new PrintingModel("ListPage"); }
    }

    public class DetailPage : Page
    {
        public DetailPage() { DataContext = new PrintingModel("DetailPage"); }
    }

    public static class Program
    {
        public static void Main()
        {
            var frame = new Frame();
            // Makes the frame the window content, so its pages can load.
            Window.Current.Content = frame;
            // The NavigationState works through the frame attached on the next line, which must
            // happen before any Navigate call.
            var navigation = new NavigationState();
            ((IElementWrapper)navigation).AddElement(frame);

            // Four steps leave DetailPage current, with ListPage behind it in the history; the
            // forward step hands DetailPage the parameter 42 again.
            navigation.Navigate(typeof(ListPage));
            navigation.Navigate(typeof(DetailPage), 42);
            navigation.GoBack();
            navigation.GoForward();

            // As the tests show, saving tells the current DetailPage model that it is being left
            // with mode Forward.
            var state = navigation.GetNavigationState();
            Console.WriteLine("saved state: " + state.Length + " characters");
            var restoredFrame = new Frame();
            var restored = new NavigationState();
            ((IElementWrapper)restored).AddElement(restoredFrame);
            // The restored frame is never placed in the window; the rebuilt history still has
            // ListPage behind DetailPage, so CanGoBack prints true.
            restored.SetNavigationState(state);
            Console.WriteLine("restored on " + restored.CurrentPageType.Name + ", can go back: " + restored.CanGoBack);

            // $1 stands for the value 3, so the expression is 3*2+4, giving 10.
            Console.WriteLine("EvaluatorConverter: 3 in \"$1*2+4\" gives "
                + new EvaluatorConverter().Convert(3, typeof(int), "$1*2+4", null));
        }
    }
}
