namespace UnityEngine { public class Object {} }
namespace UnityEngine.UI {class X{}}
namespace UnityEngine.SceneManagement {class X{}}
namespace UnityEngine.EventSystems {class X{}}
namespace UnityEngine.Events {class X{}}
namespace UnityEngine.Serialization {class X{}}
namespace UnityEngine.Assertions {class X{}}
namespace UnityEngine.InputSystem {class X{}}
namespace TMPro {class X{}}
