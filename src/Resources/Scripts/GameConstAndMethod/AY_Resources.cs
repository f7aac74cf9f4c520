/*
 * Loads a Sprite by name from the GameSprite subfolder under Resources; Unity returns null if none
 * exists there.
 */
using UnityEngine;

public static class AY_Resources
{
	public static Sprite LoadSprite(string Name)
	{
		return Resources.Load<Sprite>("GameSprite/" + Name);
	}
}
