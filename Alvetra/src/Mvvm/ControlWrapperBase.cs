/*
 * Adds focusing to an element wrapper. Focus calls SetFocus, and if nothing takes focus it waits
 * 500 ms and tries once more, returning whether either attempt worked.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Alvetra.Mvvm
{
    public class ControlWrapperBase<TElement> : ElementWrapper<TElement>
        where TElement : Control
    {
        public async Task<bool> Focus()
        {
            if (SetFocus())
            {
                return true;
            }
            await Task.Delay(500);
            return SetFocus();
        }

        private bool SetFocus()
        {
            // Elements are tried in order. The first one whose GetAscendants(true) chain is all
            // Visible and that accepts programmatic focus wins; an empty Elements gives false.
            foreach (var element in Elements)
            {
                // only set focus, if the control is visible
                var isVisible = element
                    .GetAscendants(true)
                    .OfType<UIElement>()
                    .All(c => c.Visibility == Visibility.Visible);
                if (isVisible && element.Focus(FocusState.Programmatic))
                    return true;
            }
            return false;
        }
    }
}
