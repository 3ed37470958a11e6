// Stand-in for Unity's Transform: local position, rotation and scale composed through the parent chain.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		Vector3 position0 = Vector3.zero;
		Rotation rotation0 = Rotation.Identity;
		Vector3 scale0 = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				// Like Unity: the world position, rotation and scale stay as they are.
				Vector3 worldPosition = position;
				Rotation worldRotation = WorldRotation;
				Vector3 worldScale = lossyScale;
				SetParentKeepLocal(value);
				rotation0 = (parentTransform == null ? Rotation.Identity : parentTransform.WorldRotation).Transposed * worldRotation;
				Vector3 parentScale = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
				scale0 = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
				position = worldPosition;
				Engine.Refresh(owner);
			}
		}

		static float Divide(float a, float b) { return b == 0f ? a : a / b; }

		internal void SetParentKeepLocal(Transform value)
		{
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null)
				value.children.Add(this);
		}

		public Vector3 localPosition { get { return position0; } set { position0 = value; } }
		public Vector3 localScale { get { return scale0; } set { scale0 = value; } }
		public Vector3 localEulerAngles { get { return rotation0.Euler; } set { rotation0 = Rotation.FromEuler(value); } }

		public Vector3 position
		{
			get { return parentTransform == null ? position0 : parentTransform.TransformPoint(position0); }
			set { position0 = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Vector3 eulerAngles
		{
			get { return WorldRotation.Euler; }
			set
			{
				Rotation world = Rotation.FromEuler(value);
				rotation0 = parentTransform == null ? world : parentTransform.WorldRotation.Transposed * world;
			}
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = scale0;
				for (Transform t = parentTransform; t != null; t = t.parentTransform)
					s = new Vector3(s.x * t.scale0.x, s.y * t.scale0.y, s.z * t.scale0.z);
				return s;
			}
		}

		internal Rotation WorldRotation
		{
			get { return parentTransform == null ? rotation0 : parentTransform.WorldRotation * rotation0; }
		}

		// World from local: scale, then rotate, then translate, then the parent's.
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = position0 + rotation0.Apply(new Vector3(p.x * scale0.x, p.y * scale0.y, p.z * scale0.z));
			return parentTransform == null ? v : parentTransform.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentTransform != null)
				p = parentTransform.InverseTransformPoint(p);
			Vector3 v = rotation0.Transposed.Apply(p - position0);
			return new Vector3(Divide(v.x, scale0.x), Divide(v.y, scale0.y), Divide(v.z, scale0.z));
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			rotation0 = rotation0 * Rotation.FromEuler(new Vector3(xAngle, yAngle, zAngle));
		}

		public void Rotate(Vector3 eulerAngles)
		{
			Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z);
		}

		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }

		// The first direct child of that name.
		public Transform FindChild(string name)
		{
			foreach (Transform child in children)
			{
				if (child.name == name)
					return child;
			}
			return null;
		}

		// This transform and all below it, parents before children.
		internal List<Transform> Subtree()
		{
			List<Transform> list = new List<Transform>();
			list.Add(this);
			for (int i = 0; i < list.Count; i++)
				list.AddRange(list[i].children);
			return list;
		}

		internal void CopyLocal(Transform from)
		{
			position0 = from.position0;
			rotation0 = from.rotation0;
			scale0 = from.scale0;
		}

		// A rotation matrix; euler angles are applied z, then x, then y, as in Unity.
		internal struct Rotation
		{
			double m00, m01, m02, m10, m11, m12, m20, m21, m22;

			public static readonly Rotation Identity = new Rotation { m00 = 1, m11 = 1, m22 = 1 };

			public static Rotation FromEuler(Vector3 e)
			{
				double x = e.x * Math.PI / 180, y = e.y * Math.PI / 180, z = e.z * Math.PI / 180;
				double cx = Math.Cos(x), sx = Math.Sin(x), cy = Math.Cos(y), sy = Math.Sin(y), cz = Math.Cos(z), sz = Math.Sin(z);
				return new Rotation
				{
					m00 = cy * cz + sy * sx * sz, m01 = -cy * sz + sy * sx * cz, m02 = sy * cx,
					m10 = cx * sz, m11 = cx * cz, m12 = -sx,
					m20 = -sy * cz + cy * sx * sz, m21 = sy * sz + cy * sx * cz, m22 = cy * cx
				};
			}

			public Vector3 Euler
			{
				get
				{
					double x, y, z;
					double s = Math.Max(-1, Math.Min(1, -m12));
					x = Math.Asin(s);
					if (Math.Abs(s) < 0.9999999)
					{
						y = Math.Atan2(m02, m22);
						z = Math.Atan2(m10, m11);
					}
					else
					{
						y = Math.Atan2(-m20, m00);
						z = 0;
					}
					return new Vector3(Degrees(x), Degrees(y), Degrees(z));
				}
			}

			static float Degrees(double radians)
			{
				double d = Math.Round(radians * 180 / Math.PI, 9) % 360 + 0.0;
				if (d < 0)
					d += 360;
				return d >= 360 ? 0f : (float)d;
			}

			public Rotation Transposed
			{
				get { return new Rotation { m00 = m00, m01 = m10, m02 = m20, m10 = m01, m11 = m11, m12 = m21, m20 = m02, m21 = m12, m22 = m22 }; }
			}

			public Vector3 Apply(Vector3 v)
			{
				return new Vector3((float)(m00 * v.x + m01 * v.y + m02 * v.z), (float)(m10 * v.x + m11 * v.y + m12 * v.z), (float)(m20 * v.x + m21 * v.y + m22 * v.z));
			}

			public static Rotation operator *(Rotation a, Rotation b)
			{
				return new Rotation
				{
					m00 = a.m00 * b.m00 + a.m01 * b.m10 + a.m02 * b.m20,
					m01 = a.m00 * b.m01 + a.m01 * b.m11 + a.m02 * b.m21,
					m02 = a.m00 * b.m02 + a.m01 * b.m12 + a.m02 * b.m22,
					m10 = a.m10 * b.m00 + a.m11 * b.m10 + a.m12 * b.m20,
					m11 = a.m10 * b.m01 + a.m11 * b.m11 + a.m12 * b.m21,
					m12 = a.m10 * b.m02 + a.m11 * b.m12 + a.m12 * b.m22,
					m20 = a.m20 * b.m00 + a.m21 * b.m10 + a.m22 * b.m20,
					m21 = a.m20 * b.m01 + a.m21 * b.m11 + a.m22 * b.m21,
					m22 = a.m20 * b.m02 + a.m21 * b.m12 + a.m22 * b.m22
				};
			}
		}
	}
}
