// Stand-in for UnityEngine.SceneManagement and UnityEngine.SocialPlatforms: the game only names them in using lines (one scene, no social platform).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }
}
