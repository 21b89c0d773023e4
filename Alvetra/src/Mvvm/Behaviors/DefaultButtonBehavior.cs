/*
 * Lets an element run a bound ICommand when Enter is pressed, and mirrors a TextBox's text into an
 * attached Text property. Setting Command hooks KeyDown on any FrameworkElement and, for a
 * TextBox, also TextChanged; the key handler reads the command from the element afresh each time,
 * so rebinding Command needs no rehooking.
 */
using System.Windows.Input;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

namespace Alvetra.Mvvm.Behaviors
{
    public static class DefaultButtonBehavior
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(DefaultButtonBehavior),
                new PropertyMetadata(DependencyProperty.UnsetValue, OnCommandPropertyChanged));

        /// <summary>
        /// Has no change callback; it is written only by OnTextChanged or by callers of SetText.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.RegisterAttached("Text",
            typeof(string), typeof(DefaultButtonBehavior), null);

        private static void OnCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;

            if (element != null)
            {
                // Detach-then-attach keeps one handler per element across repeated Command
                // changes; an object that is not a FrameworkElement gets no key handling at all.
                element.KeyDown -= OnKeyDown;
                element.KeyDown += OnKeyDown;
            }

            var textBox = d as TextBox;

            if (textBox != null)
            {
                textBox.TextChanged -= OnTextChanged;
                textBox.TextChanged += OnTextChanged;
            }
        }

        private static void OnKeyDown(object sender, KeyRoutedEventArgs e)
        {
            if (e.Key != VirtualKey.Enter || e.KeyStatus.RepeatCount == 0)
            {
                return;
            }

            var element = sender as FrameworkElement;
            var command = GetCommand(element);

            // The command runs with a null parameter and only when CanExecute allows it; a command
            // set to null is skipped.
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        public static void SetCommand(DependencyObject d, ICommand value)
        {
            d.SetValue(CommandProperty, value);
        }

        public static ICommand GetCommand(DependencyObject d)
        {
            return (ICommand) d.GetValue(CommandProperty);
        }

        private static void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Copies the box's text on every change so the attached Text always holds the current
            // content for a binding on it to pick up.
            var source = (TextBox) sender;
            SetText(source, source.Text);
        }

        public static void SetText(DependencyObject d, string value)
        {
            d.SetValue(TextProperty, value);
        }

        public static string GetText(DependencyObject d)
        {
            return (string) d.GetValue(TextProperty);
        }
    }
}
