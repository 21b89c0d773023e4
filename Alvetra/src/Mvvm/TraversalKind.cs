/*
 * Selects the descending walk order GetDescendants uses: depth-first preorder or breadth-first.
 */
namespace Alvetra.Mvvm {
    public enum TraversalKind {
        DepthFirstPreOrder = 0,
        BreadthFirst = 1
    }
}
