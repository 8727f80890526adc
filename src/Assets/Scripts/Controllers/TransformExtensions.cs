// The game's own class (missing from the sources), written from its callers (AvatarController).
using UnityEngine;

public static class TransformExtensions
{
	// finds a child by name anywhere under the transform
	public static Transform FindDeepChild(this Transform aParent, string aName)
	{
		Transform result = aParent.Find(aName);
		if (result != null)
		{
			return result;
		}

		foreach (Transform child in aParent)
		{
			result = child.FindDeepChild(aName);
			if (result != null)
			{
				return result;
			}
		}

		return null;
	}
}
