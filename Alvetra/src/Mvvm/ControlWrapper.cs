/*
 * Closes ControlWrapperBase over Control so any Control can be wrapped.
 */
using Windows.UI.Xaml.Controls;

namespace Alvetra.Mvvm
{
    public class ControlWrapper : ControlWrapperBase<Control>
    {
        
    }
}
