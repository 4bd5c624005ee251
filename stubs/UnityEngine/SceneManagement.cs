// Stand-in for the engine's UnityEngine.SceneManagement: only a using in Boundary needs the
// namespace, and nothing in it is called.
namespace UnityEngine.SceneManagement
{
    internal static class SceneManager { }
}
