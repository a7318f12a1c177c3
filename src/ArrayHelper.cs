/// <summary>
/// Copies arrays with an element added or removed; elements compare with Equals, as Unity objects do.
/// </summary>
public static class ArrayHelper
{
	public static void AddObjectToArray<T>(T obj, T[] array, out T[] result)
	{
		result = new T[array.Length + 1];
		array.CopyTo(result, 0);
		result[array.Length] = obj;
	}
	
	public static void RemoveObjectFromArray<T>(T obj, T[] array, out T[] result)
	{
		int index = System.Array.IndexOf(array, obj);
		if(index < 0)
		{
			result = (T[])array.Clone();
			return;
		}
		RemoveIndexFromArray(index, array, out result);
	}
	
	public static void RemoveIndexFromArray<T>(int index, T[] array, out T[] result)
	{
		result = new T[array.Length - 1];
		System.Array.Copy(array, result, index);
		System.Array.Copy(array, index + 1, result, index, array.Length - index - 1);
	}
	
	public static bool ArrayContains<T>(T obj, T[] array)
	{
		return System.Array.IndexOf(array, obj) >= 0;
	}
}
