// Developer client that joins races as a test player; present only in test scenes.
using UnityEngine;

public class MultiplayerTestClient : MonoBehaviour
{
    public static MultiplayerTestClient Instance;
    void Awake() { Instance = this; }
}
