// Stand-in for Unity's Renderer: draws nothing, holds enabled and the material for reading back.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		[System.NonSerialized] bool ownMaterial;

		public Material sharedMaterial
		{
			get { return shared; }
			set { shared = value; ownMaterial = false; }
		}

		// Like Unity: the first read gives this renderer its own copy of the material (of a default one when it has none).
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					shared = shared == null ? new Material(Shader.Find("Diffuse")) { name = "Default-Material" } : new Material(shared);
					shared.name = shared.name + " (Instance)";
					ownMaterial = true;
				}
				return shared;
			}
			set { sharedMaterial = value; }
		}

		// World box of a unit quad under this transform.
		public virtual Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)));
			}
		}
	}
}
