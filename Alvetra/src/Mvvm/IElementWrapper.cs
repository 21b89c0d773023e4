/*
 * Contract to test membership of, add and remove untyped objects.
 */
using System;

using Windows.UI.Xaml;

namespace Alvetra.Mvvm {
    public interface IElementWrapper {
        bool HasElement(Object d);

        void AddElement(Object d);

        void RemoveElement(Object d);
    }
}
