// Stand-in for Unity's NotRenamedAttribute: a marker with no effect here.
namespace UnityEngine
{
	public class NotRenamedAttribute : System.Attribute { }
}
