/*
 * Navigation callbacks for a page model; the ref cancel argument lets the model write back its
 * answer.
 */
using System;

namespace Alvetra.Mvvm {
    public interface IPageModel {
        void OnNavigatingFrom(ref Boolean cancel);

        void OnNavigatedFrom(NavigationArgs navigationArgs);

        void OnNavigatedTo(NavigationArgs navigationArgs);

        Boolean IsPageActive { get; set; }
    }
}
