// Stand-in for the Windows Runtime API: Windows.UI.Popups.
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.UI.Popups
{
    public enum Placement
    {
        Default,
        Above,
        Below,
        Left,
        Right
    }

    public delegate void UICommandInvokedHandler(IUICommand command);

    public interface IUICommand
    {
        string Label { get; }
        UICommandInvokedHandler Invoked { get; }
    }

    public sealed class UICommand : IUICommand
    {
        public UICommand(string label, UICommandInvokedHandler action)
        {
            Label = label;
            Invoked = action;
        }

        public string Label { get; private set; }
        public UICommandInvokedHandler Invoked { get; private set; }
    }

    public sealed class PopupMenu
    {
        private TaskCompletionSource<IUICommand> pick;

        public PopupMenu()
        {
            Commands = new List<IUICommand>();
        }

        /// <summary>
        /// Stand-in: the menu that is on the screen, until a command is picked.
        /// </summary>
        public static PopupMenu Shown { get; private set; }

        public IList<IUICommand> Commands { get; private set; }

        /// <summary>
        /// Stand-in: where the menu was shown, in window coordinates.
        /// </summary>
        public Point Position { get; private set; }

        /// <summary>
        /// Completes with the command that the user picks.
        /// </summary>
        public Task<IUICommand> ShowAsync(Point invocationPoint)
        {
            Position = invocationPoint;
            pick = new TaskCompletionSource<IUICommand>();
            Shown = this;
            return pick.Task;
        }

        /// <summary>
        /// Stand-in: the user picks a command of the shown menu, which runs its Invoked handler.
        /// </summary>
        public void SimulatePick(IUICommand command)
        {
            Shown = null;
            if (command.Invoked != null)
            {
                command.Invoked(command);
            }
            pick.SetResult(command);
        }
    }
}
