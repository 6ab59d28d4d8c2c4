/*
 * Typed wrappers over Unity's scene search, so callers get a T or T[] without casting.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelperFunctions
{
	public static T FindObjectOfType<T>() where T : Object
	{
		return Object.FindObjectOfType(typeof(T)) as T;
	}

	public static T[] FindObjectsOfType<T>() where T : Object
	{
		Object[] found = Object.FindObjectsOfType(typeof(T));
		List<T> result = new List<T>();
		foreach(Object item in found)
		{
			T typedItem = item as T;
			if(typedItem != null)
			{
				result.Add(typedItem);
			}
		}
		return result.ToArray();
	}

	public static bool HasObjectOfType<T>() where T : Object
	{
		// Returns true as soon as any object of type T is found.
		return FindObjectOfType<T>() != null;
	}
}
