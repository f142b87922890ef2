// Stand-in for SIDGIN.Patcher.Unity, the vendor's update patcher: only the running build's version.
namespace SIDGIN.Patcher.Unity
{
    public static class SGPatcher
    {
        public static string Version
        {
            get { return UnityEngine.Application.version; }
        }
    }
}
