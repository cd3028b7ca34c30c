// Stand-in for the Unity engine (UnityEngine.TextMesh): 3D text that keeps its text, colour and size; nothing is drawn.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }
}
