// Stand-in for the Unity engine: placeholder until the core lands.
namespace UnityEngine
{
}
