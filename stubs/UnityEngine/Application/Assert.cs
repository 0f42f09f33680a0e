// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the Assertions namespace, which src imports
// without calling any of its members.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
