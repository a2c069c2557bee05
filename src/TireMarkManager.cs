// The drift-mark decorations: which the player owns, their particles in race and garage.
using System.Collections.Generic;
using UnityEngine;

public class TireMarkManager : Singleton<TireMarkManager>
{
    public List<CarTireMarkDef> TireMark = new List<CarTireMarkDef>();
    GameObject _root;
    /// <summary>
    /// Gates PlayTireMark; SetTireMarkEnable also shows or hides _root to match.
    /// </summary>
    bool _enabled = true;

    public void OnInit() { }

    public void InitTireMark(GameObject root)
    {
        _root = root;
        // Cleared before the null checks, so a null root or a missing table leaves no decorations
        // at all.
        TireMark.Clear();
        if (root == null) return;
        // One decoration a row of its data table in the bundles; until they are loaded there is none.
        CarTiresDataList table = BundleLoadManager.Instance.LoadAsset<CarTiresDataList>("CarTiresDataList");
        if (table == null) return;
        foreach (CarTiresData row in table.dataList)
        {
            CarTireMarkDef d = ScriptableObject.CreateInstance<CarTireMarkDef>();
            d.uniqueID = row.id;
            d.friendlyName = row.name;
            d.price = row.itemPrice;
            TireMark.Add(d);
        }
        // Sorted by uniqueID so the list order does not follow the table's row order.
        TireMark.Sort((a, b) => a.uniqueID.CompareTo(b.uniqueID));
    }

    public void OnCloudLoad()
    {
        foreach (CarTireMarkDef d in TireMark)
            d.price = CloudPlayerPrefs.SharedInstance.GetInt("tire_price_" + d.uniqueID, d.price);
    }

    public CarTireMarkDef GetCarTireMarkDef(int id) { return TireMark.Find(t => t.uniqueID == id); }
    /// <summary>
    /// id 0 counts as owned without asking the economy.
    /// </summary>
    public bool HasTire(int id) { return id == 0 || EconomyHelper.OwnsDecorate("tires", id); }
    public void SetTireMarkEnable(bool on) { _enabled = on; if (_root != null) _root.SetActive(on); }

    public void PlayTireMark(int id, ParticleSystem.EmitParams p)
    {
        CarTireMarkDef d = GetCarTireMarkDef(id);
        // Emits one particle, only while marks are enabled and the decoration has a particle
        // system; an unknown id does nothing.
        if (_enabled && d != null && d.tireParticle != null) d.tireParticle.Emit(p, 1);
    }

    public void PlayTireMarkInGarage(Transform at, int id, Vector3 velocity)
    {
        var p = new ParticleSystem.EmitParams();
        p.position = at.position;
        p.velocity = velocity;
        PlayTireMark(id, p);
    }
}
