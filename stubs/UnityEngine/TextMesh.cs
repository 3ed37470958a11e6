// Stand-in for Unity's TextMesh: holds the text and its settings for reading back.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Font font;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public float lineSpacing = 1f;
	}
}
