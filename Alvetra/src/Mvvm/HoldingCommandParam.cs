/*
 * Holds a touch point and HoldingState; only this assembly sets them.
 */
using Windows.Foundation;
using Windows.UI.Input;

namespace Alvetra.Mvvm
{
  public class HoldingCommandParam
  {
    public Point Point { get; internal set; }
    public HoldingState State { get; internal set; }
  }
}
