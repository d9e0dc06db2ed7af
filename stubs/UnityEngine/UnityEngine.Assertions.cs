// Stands in for the UnityEngine.Assertions namespace, which the View imports but calls nothing from.
namespace UnityEngine.Assertions
{
    internal static class NamespaceMarker { }
}
