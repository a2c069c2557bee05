using UnityEngine;

/// <summary>
/// This component has no behaviour.
/// </summary>
public class MatchMakingAnimationPointChild : MonoBehaviour
{
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
