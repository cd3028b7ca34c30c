// Stand-in for the Unity engine: asset types. Art and sound are blank placeholders named after their path.
namespace UnityEngine
{
    public partial class Texture : Object { }
    public partial class Texture2D : Texture { }
    public partial class Sprite : Object { }
    public partial class Material : Object { }
    public partial class Shader : Object { }
    public partial class Font : Object { }
    public partial class AudioClip : Object { }
    public partial class TextAsset : Object { }
    public static partial class Resources { }
}
