// Stand-in for Unity's LineRenderer: keeps its vertices and widths; bounds cover the line in world space.
using System.Collections.Generic;

namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		public List<Vector3> positions = new List<Vector3>();
		public float startWidth = 1f;
		public float endWidth = 1f;

		public void SetVertexCount(int count)
		{
			while (positions.Count > count)
				positions.RemoveAt(positions.Count - 1);
			while (positions.Count < count)
				positions.Add(Vector3.zero);
		}

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		// The box around the line's strip: each segment widened across itself, as seen along z.
		public override Bounds bounds
		{
			get
			{
				if (positions.Count == 0)
					return new Bounds(transform.position, Vector3.zero);
				Vector3 min = positions[0], max = positions[0];
				int n = positions.Count;
				for (int i = 0; i < n; i++)
				{
					Vector3 p = positions[i];
					Vector3 along = positions[System.Math.Min(i + 1, n - 1)] - positions[System.Math.Max(i - 1, 0)];
					// The strip is widened across each segment within the xy plane, whatever the
					// camera. Unity by default turns the strip to face the camera.
					Vector3 across = new Vector3(-along.y, along.x, 0f);
					float width = n > 1 ? startWidth + (endWidth - startWidth) * i / (n - 1) : startWidth;
					across = across.magnitude > 0f ? across * (0.5f * width / across.magnitude) : Vector3.zero;
					foreach (Vector3 q in new Vector3[] { p + across, p - across })
					{
						min = new Vector3(System.Math.Min(min.x, q.x), System.Math.Min(min.y, q.y), System.Math.Min(min.z, q.z));
						max = new Vector3(System.Math.Max(max.x, q.x), System.Math.Max(max.y, q.y), System.Math.Max(max.z, q.z));
					}
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}
}
