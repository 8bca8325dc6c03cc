// Stand-in for Unity (UnityEngine.Jobs): the game only names the namespace, so it holds nothing usable.
namespace UnityEngine.Jobs
{
    internal static class JobsNamespace
    {
    }
}
