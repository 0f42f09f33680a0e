// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): physics queries and trigger messages.
namespace UnityEngine
{
    public static partial class Physics
    {
        internal static void Step()
        {
            ProcessTriggers();
        }

        static partial void ProcessTriggers();
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
    }

    public class SphereCollider : Collider
    {
    }

    public class CapsuleCollider : Collider
    {
    }
}
