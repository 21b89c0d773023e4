using System;
using System.Windows.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media.Animation;

namespace Alvetra.Mvvm
{
    /// <summary>
    /// Command for XAML bindings that, when executed, restarts the Storyboard held in its
    /// dependency property, so a button or similar control can replay an animation.
    /// </summary>
    public class TriggerCommand : DependencyObject, ICommand
    {
        public Storyboard Storyboard
        {
            get
            {
                return (Storyboard)GetValue(StoryboardProperty);
            }
            set
            {
                SetValue(StoryboardProperty, value);
            }
        }

        /// <summary>
        /// Registered as a dependency property so the Storyboard can be set by XAML binding or
        /// resource reference; the default is null.
        /// </summary>
        public static readonly DependencyProperty StoryboardProperty =
            DependencyProperty.Register("Storyboard", typeof(Storyboard), typeof(TriggerCommand), new PropertyMetadata(null));



        event EventHandler ICommand.CanExecuteChanged
        {
            add
            {
                // lockWasTaken tells the finally block whether Monitor.Enter succeeded, so Exit
                // runs only when the lock is held.
                bool lockWasTaken = false;
                var temp = CanExecuteChanged;
                try
                {
                    System.Threading.Monitor.Enter(temp, ref lockWasTaken);
                    CanExecuteChanged += value;

                }
                finally
                {
                    if (lockWasTaken)
                    {
                        System.Threading.Monitor.Exit(temp);
                    }
                }
            }

            remove
            {
                bool lockWasTaken = false;
                var temp = CanExecuteChanged;
                try
                {
                    System.Threading.Monitor.Enter(temp, ref lockWasTaken);
                    CanExecuteChanged -= value;

                }
                finally
                {
                    if (lockWasTaken)
                    {
                        System.Threading.Monitor.Exit(temp);
                    }
                }
            }
        }

        /// <summary>
        /// Starting with an empty handler keeps the delegate non-null, so Monitor.Enter always has
        /// an object to lock.
        /// </summary>
        private event EventHandler CanExecuteChanged = delegate { };

        bool ICommand.CanExecute(object parameter)
        {
            return true;
        }

        void ICommand.Execute(object parameter)
        {
            // Stopping first makes Begin replay from the start even if the animation is running;
            // Storyboard must be set beforehand.
            Storyboard.Stop();
            Storyboard.Begin();
        }
    }
}
