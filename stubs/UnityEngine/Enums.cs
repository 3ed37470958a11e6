// Stand-in for Unity's enums: KeyCode, TextAnchor, TextAlignment, FilterMode, TextureFormat, TextureWrapMode.
namespace UnityEngine
{
	/// <summary>
	/// Only some of Unity's key codes, at Unity's own values.
	/// </summary>
	public enum KeyCode
	{
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public enum TextAnchor { MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerRight = 8 }

	public enum TextAlignment { Left = 0, Right = 2 }

	public enum FilterMode { Point = 0, Bilinear = 1 }

	public enum TextureFormat { ARGB32 = 5 }

	public enum TextureWrapMode { Clamp = 1 }
}
