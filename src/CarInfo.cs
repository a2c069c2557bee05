using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

#if UNITY_EDITOR
using UnityEditor;
#endif

[Serializable]
public class CarInfo
{
	public string carName;
	public string carDisplayName;
	[Range(1, 20)]
	public float mass;
	public int unlockLeague;
	[Range(0, 30)]
	public int pitytimer;
	public Sprite icon;

	public string prefabName
	{
		get
		{
			return carName;
		}
	}
	public string PrefabGarage
	{
		get
		{
			return string.Format ("{0}_garage", carName);
		}
	}

	public CarValues defaultValues = new CarValues();
	public CarValues maxValues = new CarValues();

	public int speedCount = 5;
	public int accelerationCount = 5;
	public int handlingCount = 5;
	public int nitroCount = 5;
	public int offroadCount = 5;
	public int TotalUpgradeCount
	{
		get
		{
			return speedCount + accelerationCount + handlingCount + nitroCount + offroadCount;
		}
	}
	public int requiredLevel = 1;
	public int requiredLevelNew = -1;
	public int unlockPartPrice = 50;
	public int carQuality = 2;
	public int totalPrice = 50000;

	public int unlockXp = 100;

	public List<CarSkinDef> Skins = new List<CarSkinDef>();
	public void Init ()
	{
		for (int i=0; i<Skins.Count; i++)
		{
			Skins [i].car = this;
		}
	}

	public void LoadFromShared ()
	{
		if(CarManager.Instance.EditMode)
		{
			return;
		}
		var json = CloudPlayerPrefs.SharedInstance.GetJson ("cars");
		if (json.ContainsKey (this.carName))
		{
			var carJson = (SimpleJson.JsonObject)json [this.carName];
			this.ParseFromJson (carJson);
			if (requiredLevelNew >= 0)
			{
				requiredLevel = requiredLevelNew;
			}
		}
	}

	public int GetSelectedSkinIndex ()
	{
		return CloudPlayerPrefs.Instance.GetInt ("selected_skin"+prefabName, 0);
	}

	public void SetSkin (int id)
	{
		CloudPlayerPrefs.Instance.SetInt ("selected_skin" + prefabName, id);
	}

	public int GetSelectedDriftMarkIndex ()
	{
		return CloudPlayerPrefs.Instance.GetInt ("selected_drift_mark", 0);
	}

	public void SetDriftMark (int id)
	{
		CloudPlayerPrefs.Instance.SetInt ("selected_drift_mark", id);
	}

	public int GetSelectedTailSprayIndex ()
	{
		return CloudPlayerPrefs.Instance.GetInt ("selected_tail_spray", 0);
	}

	public void SetTailSpray (int id)
	{
		CloudPlayerPrefs.Instance.SetInt ("selected_tail_spray", id);
	}

	public List<string> GetSkinNames ()
	{
		List<string> names = new List<string> ();
		foreach (CarSkinDef def in Skins)
		{
			names.Add (def.uniqueID);
		}
		return names;
	}

	public int GetSkinId (string name)
	{
		for (int i = 0; i < Skins.Count;i++)
		{
			if (Skins [i].uniqueID == name)
			{
				return i;
			}
		}

		return 0;
	}

	public CarSkinDef GetSkin (string name)
	{
		return GetSkin (GetSkinId (name));
	}

	public CarSkinDef GetSkin (int id)
	{
		id = Mathf.Clamp (id, 0, Skins.Count - 1);
		return Skins [id];
	}

	public CarSkinDef GetRandomSkin ()
	{
		return Skins [ UnityEngine.Random.Range (0, Skins.Count) ];
	}

	public CarSkinDef GetSelectedSkin ()
	{
		return Skins [ Mathf.Clamp (GetSelectedSkinIndex (), 0, Skins.Count - 1) ];
	}

	public int GetUpgradeCount (CarManager.CarPart slot)
	{
		switch (slot)
		{
			case CarManager.CarPart.ENGINE:
				return speedCount;
			case CarManager.CarPart.TRANSMISSION:
				return accelerationCount;
			case CarManager.CarPart.EXHAUST:
				return handlingCount;
			case CarManager.CarPart.NITROUS:
				return nitroCount;
			case CarManager.CarPart.BODY:
				return offroadCount;
		}
		return 1;
	}
}
