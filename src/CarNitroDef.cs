/*
 * Nitro effect definition built on the shared decoration fields. OnCloudLoad reads the price from
 * a JSON entry keyed by uniqueID. SetCarNitro swaps the prefab for a persistent instance and
 * gathers that instance's particle systems.
 */
using SimpleJson;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CarNitroDef : DecorateBase
{
	public ParticleSystem nitroParticle;

	public bool isLocalSpace;

	public List<ParticleSystem> nitroArray;

	public float scaleInGarage = 0.5f;

    public void OnCloudLoad(JsonObject table)
    {
        JsonObject json = table.GetJson(uniqueID.ToString());

        if (json != null)
        {
            this.price = json.GetInt("itemPrice", 0);
        }
    }

    public void SetCarNitro()
    {
        // Replaces the prefab reference, so a second call would clone the existing instance.
        nitroParticle = UnityEngine.Object.Instantiate(nitroParticle) as ParticleSystem;
        var components = nitroParticle.transform.GetComponentsInChildren<ParticleSystem>();

        if (!Utils.ArrayIsNullOrEmpty(components))
        {
            nitroArray.AddRange(components);
        }

        DontDestroyOnLoad(nitroParticle);
    }
}
