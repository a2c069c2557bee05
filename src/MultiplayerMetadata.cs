/*
 * Holds one participant's metadata as a JSON object and tracks whether it still needs uploading.
 * Single values go through SetMetadataItem and whole objects through SetMetadata; both call the
 * subclass MetadataChanged hook for each changed key and set HasChanged. UpdateMetadata uploads
 * and clears the flag only when the subclass allows editing.
 */
using UnityEngine;
using System.Collections.Generic;

using JsonObject = SimpleJson.JsonObject;


public abstract class MultiplayerMetadata {
	public JsonObject Metadata = new JsonObject();

    /// <summary>
    /// Reused by SetMetadata to collect changed keys, so each call does not allocate a new list.
    /// </summary>
    private List<string> changedKeysCache = new List<string>(32);

    protected abstract bool CanEditMetadata();
	protected abstract void UploadMetadata();

	protected abstract void MetadataChanged(string key);

	public bool HasChanged { get; set; }

	public void SetMetadataItem(string key, object val)
	{
		// Writing an equal value is a no-op: no hook call and HasChanged stays as it was.
		if (MyExtensions.IsSameValue(Metadata, key, val)) {
			return;
		}

		Metadata[key] = val;
		MetadataChanged(key);

		HasChanged = true;
	}

	public void SetMetadata(JsonObject metadata)
	{
	    // Keys that exist now but are absent from the incoming object count as changed, so
	    // listeners also hear about removals.
	    changedKeysCache.Clear();

        foreach (var item in Metadata)
        {
            if(!metadata.ContainsKey(item.Key))
            {
                changedKeysCache.Add(item.Key);
            }
        }
        
		foreach (var item in metadata) {
			if (MyExtensions.IsSameValue(Metadata, item.Key, item.Value)) {
				continue;
			}

            changedKeysCache.Add(item.Key);
		}
		
		// Metadata is swapped before the hooks run, so every MetadataChanged call reads the new
		// values.
		Metadata = metadata;
        
        foreach (string key in changedKeysCache) {
			MetadataChanged(key);

			HasChanged = true;
		}
	}

	public void UpdateMetadata()
	{
		// Uploads the metadata and clears the flag.
		if (CanEditMetadata()) {
			UploadMetadata();
			HasChanged = false;
		} else {
			Debug.LogError("No permission to upload metadata");
		}
	}


}
