// Namespaces the game's files import but use nothing from: they only need to exist.
namespace UnityEngine.UI.Extensions { internal static class Imported { } }
namespace UnityEngine.SceneManagement { internal static class Imported { } }
namespace UnityEngine.Rendering { internal static class Imported { } }
namespace UnityEngine.Assertions { internal static class Imported { } }
namespace DragonBones { internal static class Imported { } }
namespace SpriteGlow { internal static class Imported { } }
namespace UECommon { internal static class Imported { } }
namespace Assets.Script.Common { internal static class Imported { } }
