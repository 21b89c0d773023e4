using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Alvetra.Mvvm
{
  /// <summary>
  /// Base for models that bindings observe through PropertyChanged.
  /// </summary>
  public class ViewModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Stores the value and raises PropertyChanged with the calling property's name, only when the
    /// value changed.
    /// </summary>
    protected void OnPropertyChange<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
      if (Equals(field, value))
        return;

      field = value;
      var handler = PropertyChanged;
      if (handler != null)
        handler(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
