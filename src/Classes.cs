/*
 * Thin wrappers around two-dimensional arrays of ints, GameObjects and bools, each sized by its
 * constructor and read or written through get and set methods.
 */
using UnityEngine;

/// <summary>
/// Indices run row first as [y, x]; any index outside the constructor's sizes throws
/// IndexOutOfRangeException, and unset cells hold the type's default of 0, null or false.
/// </summary>
public class IntArray
{
	public int[,] array;
	
	public IntArray(int y, int x)
	{
		array = new int[y, x];
	}
	
	public void SetIndex(int y, int x, int index)
	{
		array[y, x] = index;
	}
	
	public int GetIndex(int y, int x)
	{
		return array[y, x];
	}
}

public class GOArray
{
	public GameObject[,] array;
	
	public GOArray(int y, int x)
	{
		array = new GameObject[y, x];
	}
	
	public void SetObject(int y, int x, GameObject obj)
	{
		array[y, x] = obj;
	}
	
	public GameObject GetObject(int y, int x)
	{
		return array[y, x];
	}
}

public class BoolArray
{
	public bool[,] array;
	
	public BoolArray(int y, int x)
	{
		array = new bool[y, x];
	}
	
	public void SetValue(int y, int x, bool _value)
	{
		array[y, x] = _value;
	}
	
	public bool GetValue(int y, int x)
	{
		return array[y, x];
	}
}
