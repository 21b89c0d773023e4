// Stand-in for the Windows Runtime API: Windows.UI.Xaml.Controls.Frame, which creates each page
// from its type and keeps the history of pages with their parameters.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Xaml.Controls
{
    public class Frame : ContentControl
    {
        /// <summary>
        /// The parameter types that a navigation state can hold, at their type ids.
        /// </summary>
        private static readonly Type[] ParameterTypes =
        {
            null, typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong),
            typeof(float), typeof(double), typeof(char), typeof(bool), typeof(string), null, null, null, typeof(Guid)
        };

        private List<Tuple<Type, object>> entries = new List<Tuple<Type, object>>();
        private int index;

        public event NavigatedEventHandler Navigated;
        public event NavigatingCancelEventHandler Navigating;

        /// <summary>
        /// Stored but never read: each Show creates a new page, as Windows does only for pages
        /// whose NavigationCacheMode is Disabled.
        /// </summary>
        public int CacheSize { get; set; }

        public bool CanGoBack
        {
            get { return index > 0; }
        }

        public bool CanGoForward
        {
            get { return index < entries.Count - 1; }
        }

        public Type SourcePageType
        {
            get { return entries.Count == 0 ? null : entries[index].Item1; }
        }

        public Type CurrentSourcePageType
        {
            get { return SourcePageType; }
        }

        public bool Navigate(Type sourcePageType)
        {
            return Navigate(sourcePageType, null);
        }

        /// <summary>
        /// Drops the forward history and adds the page after the current one.
        /// </summary>
        public bool Navigate(Type sourcePageType, object parameter)
        {
            if (!OnNavigating())
            {
                return false;
            }
            if (entries.Count > 0)
            {
                entries.RemoveRange(index + 1, entries.Count - index - 1);
            }
            index = entries.Count;
            entries.Add(Tuple.Create(sourcePageType, parameter));
            Show(NavigationMode.New);
            return true;
        }

        public void GoBack()
        {
            if (CanGoBack && OnNavigating())
            {
                index--;
                Show(NavigationMode.Back);
            }
        }

        public void GoForward()
        {
            if (CanGoForward && OnNavigating())
            {
                index++;
                Show(NavigationMode.Forward);
            }
        }

        /// <summary>
        /// Comma-separated: version 1, entry count, current index, then per entry the length of the
        /// page type's name, the name, the parameter's type id and, unless that is 0, the length of
        /// the parameter's text and the text (left out when empty).
        /// </summary>
        public string GetNavigationState()
        {
            var fields = new List<object> { 1, entries.Count, index };
            foreach (var entry in entries)
            {
                var name = entry.Item1.AssemblyQualifiedName;
                fields.Add(name.Length);
                fields.Add(name);
                if (entry.Item2 == null)
                {
                    fields.Add(0);
                    continue;
                }
                var typeId = Array.IndexOf(ParameterTypes, entry.Item2.GetType());
                if (typeId <= 0)
                {
                    throw new ArgumentException("The parameter of type " + entry.Item2.GetType() + " cannot be saved.");
                }
                var text = Convert.ToString(entry.Item2, CultureInfo.InvariantCulture);
                fields.Add(typeId);
                fields.Add(text.Length);
                if (text.Length > 0)
                {
                    fields.Add(text);
                }
            }
            return string.Join(",", fields.Select(f => Convert.ToString(f, CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Restores the history and shows its current page, without raising Navigated.
        /// </summary>
        public void SetNavigationState(string navigationState)
        {
            var reader = new StateReader(navigationState);
            if (reader.Number() != 1)
            {
                throw new FormatException("Unknown navigation state format.");
            }
            var count = reader.Number();
            var restoredIndex = reader.Number();
            var restored = new List<Tuple<Type, object>>();
            for (var i = 0; i < count; i++)
            {
                var pageType = Type.GetType(reader.Text(reader.Number()), true);
                var typeId = reader.Number();
                object parameter = null;
                if (typeId != 0)
                {
                    var length = reader.Number();
                    var text = length == 0 ? string.Empty : reader.Text(length);
                    parameter = TypeDescriptor.GetConverter(ParameterTypes[typeId]).ConvertFromInvariantString(text);
                }
                restored.Add(Tuple.Create(pageType, parameter));
            }
            entries = restored;
            index = restoredIndex;
            Content = entries.Count == 0 ? null : Activator.CreateInstance(SourcePageType);
        }

        private bool OnNavigating()
        {
            var args = new NavigatingCancelEventArgs();
            if (Navigating != null)
            {
                Navigating(this, args);
            }
            return !args.Cancel;
        }

        private void Show(NavigationMode mode)
        {
            Content = Activator.CreateInstance(SourcePageType);
            if (Navigated != null)
            {
                Navigated(this, new NavigationEventArgs(mode, entries[index].Item2));
            }
        }

        private sealed class StateReader
        {
            private readonly string state;
            private int position;

            public StateReader(string state)
            {
                this.state = state;
            }

            public int Number()
            {
                var end = state.IndexOf(',', position);
                return int.Parse(Text((end < 0 ? state.Length : end) - position), CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// Reads length characters and steps over the comma after them.
            /// </summary>
            public string Text(int length)
            {
                var text = state.Substring(position, length);
                position += length + 1;
                return text;
            }
        }
    }
}
