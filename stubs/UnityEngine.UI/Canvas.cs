// Stand-in for Unity's Canvas: the root component of a UI tree; nothing is drawn here.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }
}
