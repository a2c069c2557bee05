/*
 * Track asset holding race settings and AI opponents. Most display data comes through properties
 * backed by a SceneConfig looked up by trackName. OnInit must run before any of those properties
 * is read, because _sceneConfig is null until then and every property would throw.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackDef : ScriptableObject
{
	public int trackID;

	public int showId;

	public string trackName;

	public int lapCount = 3;

	public List<AIDef> opponents = new List<AIDef>();

	public List<TextAsset> crownGhosts = new List<TextAsset>();

	/// <summary>
	/// Set in OnInit and null until then.
	/// </summary>
	private SceneConfig _sceneConfig;

	private int _indexId;

	public bool boss;

	public string friendlyName
	{
		get
		{
			return _sceneConfig.friendlyName;
		}
	}

	public string levelName
	{
		get
		{
			// levelName returns the config's scene IDs, not trackName.
			return _sceneConfig.sceneIds;
		}
	}

	public string country
	{
		get
		{
			return _sceneConfig.country;
		}
	}

	public string length
	{
		get
		{
			return _sceneConfig.length;
		}
	}

	public string type
	{
		get
		{
			return _sceneConfig.type;
		}
	}

	public Sprite sprite
	{
		get
		{
			return _sceneConfig.sceneIcon;
		}
	}

	public bool hiddenLevel
	{
		get
		{
			return _sceneConfig.hiddenLevel;
		}
	}

	public bool lockedLevel
	{
		get
		{
			return _sceneConfig.lockedLevel;
		}
	}

	public bool personalLevel
	{
		get
		{
			return _sceneConfig.personalLevel;
		}
	}

	public void OnInit()
	{
		_sceneConfig = LevelManager.Instance.GetSceneConfig(trackName);
	}
}
