/*
 * When a collider whose parent holds a local ArcadeCarController enters during a tutorial fight,
 * spawns the particle at this position plus offset, plays a coin sound and disables itself so it
 * fires once.
 */
using UnityEngine;

public class TriggerParticle : MonoBehaviour
{
    public GameObject particle;
    public Vector3 offset;

    public void OnTriggerEnter(Collider other)
    {
        var controller = other.gameObject.transform.parent.GetComponent<ArcadeCarController>();
        if (controller != null && controller.IsLocal() && TutorialManagerInFight.Instance != null)
        {
            GameObject cloned = GameObject.Instantiate(particle);
            cloned.transform.position = gameObject.transform.position + offset;
            SoundManager.Instance.PlaySound("COINS_TUTORIAL");
            gameObject.SetActive(false);
        }
    }
}
