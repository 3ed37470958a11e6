// Stand-in for Unity's Font: a named font with its material (and that material's texture).
namespace UnityEngine
{
	public class Font : Object
	{
		public Material material;
	}
}
