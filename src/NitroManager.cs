// The nitro-flame decorations: which the player owns, their particles in race and garage.
using System.Collections.Generic;
using UnityEngine;

public class NitroManager : Singleton<NitroManager>
{
    public List<CarNitroDef> Nitros = new List<CarNitroDef>();
    GameObject _root;
    bool _enabled = true;

    public void OnInit() { }

    public void InitNitros(GameObject root)
    {
        // The root is kept so SetNitrosEnable can toggle it, and the list is rebuilt from scratch
        // on every call.
        _root = root;
        Nitros.Clear();
        if (root == null) return;
        // One decoration a row of its data table in the bundles; until they are loaded there is none.
        CarNitrosDataList table = BundleLoadManager.Instance.LoadAsset<CarNitrosDataList>("CarNitrosDataList");
        if (table == null) return;
        foreach (CarNitrosData row in table.dataList)
        {
            // Only id, name and price are taken from each row.
            CarNitroDef d = ScriptableObject.CreateInstance<CarNitroDef>();
            d.uniqueID = row.id;
            d.friendlyName = row.name;
            d.price = row.itemPrice;
            Nitros.Add(d);
        }
        // Sorted by id; lookups still search the list by id.
        Nitros.Sort((a, b) => a.uniqueID.CompareTo(b.uniqueID));
    }

    public void OnCloudLoad()
    {
        // Each decoration reads its own "nitro_" plus id entry, which is an empty object when
        // absent.
        foreach (CarNitroDef d in Nitros) d.OnCloudLoad(CloudPlayerPrefs.SharedInstance.GetJson("nitro_" + d.uniqueID));
    }

    public CarNitroDef GetCarNitroDef(int id) { return Nitros.Find(n => n.uniqueID == id); }
    /// <summary>
    /// Id 0 always counts as owned.
    /// </summary>
    public bool HasNitro(int id) { return id == 0 || EconomyHelper.OwnsDecorate("nitros", id); }
    public bool IsLocalSpace(int id) { CarNitroDef d = GetCarNitroDef(id); return d != null && d.isLocalSpace; }
    /// <summary>
    /// An unknown id scales by 1.
    /// </summary>
    public float GetScaleInGarage(int id) { CarNitroDef d = GetCarNitroDef(id); return d != null ? d.scaleInGarage : 1f; }
    /// <summary>
    /// The flag also stops PlayNitro emitting while the root is hidden.
    /// </summary>
    public void SetNitrosEnable(bool on) { _enabled = on; if (_root != null) _root.SetActive(on); }

    public ParticleSystem CreateLocalParticle(int id, GameObject mount)
    {
        return mount == null ? null : CreateLocalParticle(id, mount.transform);
    }

    public ParticleSystem CreateLocalParticle(int id, Transform parent)
    {
        CarNitroDef d = GetCarNitroDef(id);
        if (d == null || d.nitroParticle == null || parent == null) return null;
        // The instance starts at the parent's pose and is parented keeping that world pose, so it
        // then follows the mount.
        ParticleSystem p = Object.Instantiate(d.nitroParticle, parent.position, parent.rotation);
        p.transform.SetParent(parent, true);
        return p;
    }

    public void PlayNitro(int id, ParticleSystem.EmitParams p)
    {
        CarNitroDef d = GetCarNitroDef(id);
        // One particle is emitted from the decoration's particle system itself, not from an
        // instance.
        if (_enabled && d != null && d.nitroParticle != null) d.nitroParticle.Emit(p, 1);
    }

    public void PlayNitroInGarage(Transform at, int id, Vector3 velocity)
    {
        var p = new ParticleSystem.EmitParams();
        // at must not be null; the particle is emitted at its position with the given velocity.
        p.position = at.position;
        p.velocity = velocity;
        PlayNitro(id, p);
    }
}
