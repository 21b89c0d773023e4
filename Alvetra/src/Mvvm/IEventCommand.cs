using System.Windows.Input;

namespace Alvetra.Mvvm {
    /// <summary>
    /// Event Command Contract.
    /// </summary>
    public interface IEventCommand : ICommand {
        /// <summary>
        /// Gets or sets <c>true</c> value to prevent event bubbling.
        /// </summary>
        bool PreventBubbling { get; set; }
    }
}
