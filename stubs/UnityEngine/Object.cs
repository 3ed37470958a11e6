// Stand-in for Unity's Object: names, null-on-destroy comparison, Instantiate and Destroy.
namespace UnityEngine
{
	public class Object
	{
		string objectName = string.Empty;
		[System.NonSerialized] internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static Object Instantiate(Object original)
		{
			return Engine.Instantiate(original);
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj, false);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.Destroy(obj, true);
		}

		// Makes an independent copy of an asset (Material, Texture2D, Font ...); components and GameObjects are copied by Engine.
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.destroyed = false;
			return copy;
		}

		static bool Same(Object a, Object b)
		{
			bool aNull = (object)a == null;
			bool bNull = (object)b == null;
			if (aNull && bNull)
				return true;
			if (bNull)
				return a.destroyed;
			if (aNull)
				return b.destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b) { return Same(a, b); }
		public static bool operator !=(Object a, Object b) { return !Same(a, b); }
		public static implicit operator bool(Object exists) { return !Same(exists, null); }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return Same(this, (Object)other);
		}

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}
}
