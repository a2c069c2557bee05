/*
 * Lets Unity serialize a Dictionary by copying its pairs into parallel key and value lists before
 * saving. After loading, it rebuilds the dictionary from those lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializableDictionary<TKey,TValue> :Dictionary<TKey,TValue>
	,ISerializationCallbackReceiver
{
	[SerializeField]
	private List<TKey> keys = new List<TKey>();
	
	[SerializeField]
	private List<TValue> values = new List<TValue>();
	
	// save the dictionary to lists
	public void OnBeforeSerialize()
	{
		keys.Clear();
		values.Clear();
		foreach(KeyValuePair<TKey, TValue> pair in this)
		{
			keys.Add(pair.Key);
			values.Add(pair.Value);
		}
	}
	
	// load dictionary from lists
	public void OnAfterDeserialize()
	{
		this.Clear();
		
		// Unequal counts mean one list failed to serialize, so pairing by index would be wrong. A
		// duplicate key in the lists would also make Add throw.
		if(keys.Count != values.Count)
			throw new System.Exception(string.Format("there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", keys.Count, values.Count));
		
		for(int i = 0; i < keys.Count; i++)
			this.Add(keys[i], values[i]);
	}
}
