// Stands in for the UnityEngine.Networking namespace, which the View imports but calls nothing from.
namespace UnityEngine.Networking
{
    internal static class NamespaceMarker { }
}
