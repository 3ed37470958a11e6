// Stand-in for Unity's TextAsset: the text of a .txt resource.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal string content = string.Empty;

		public string text { get { return content; } }
	}
}
