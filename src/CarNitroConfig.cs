/*
 * Serializable ScriptableObject asset holding a list of nitro definitions.
 */
using System.Collections.Generic;

[System.Serializable]
public class CarNitroConfig : UnityEngine.ScriptableObject
{
	public List<CarNitroDef> list = new List<CarNitroDef>();
}
