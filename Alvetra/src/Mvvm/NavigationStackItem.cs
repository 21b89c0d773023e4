/*
 * One history entry: a page type name and its optional typed parameter.
 */
namespace Alvetra.Mvvm
{
  internal class NavigationStackItem
  {
    public string PageTypeName { get; set; }
    public object Parameter { get; set; }
  }
}
