/*
 * Parsed navigation history: its entries plus the index of the current one.
 */
using System.Collections.Generic;

namespace Alvetra.Mvvm
{
  internal class NavigationStack
  {
    public int CurrentIndex { get; set; }
    public IList<NavigationStackItem> Items { get; set; }
  }
}
