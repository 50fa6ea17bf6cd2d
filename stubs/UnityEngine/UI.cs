// Stand-in for Unity's UI and TextMeshPro namespaces, written for this project; not Unity's code.
// The project's files only import these namespaces; one type each keeps the using lines valid.
namespace UnityEngine.UI
{
    public class Image : Behaviour { }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Behaviour { }
}
