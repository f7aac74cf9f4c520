// Stand-in for UnityEngine.SceneManagement and UnityEngine.SocialPlatforms: the game only names them in using lines
// (one scene, no social platform) and uses none of their types, so the namespaces just have to exist.
namespace UnityEngine.SceneManagement
{
    internal static class StandIn { }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class StandIn { }
}
