// Stand-in for UnityEngine.AI: ASSETBUNDLES names the namespace and uses nothing from it.
namespace UnityEngine.AI
{
}
