/*
 * Load-tests the chat client. On start it hides every Canvas child except one named "Stats". Every
 * 0.2 to 2 seconds it sends a random 100-character message, from a random 10-character sender, to
 * one of the "stresstest" rooms.
 */
using UnityEngine;
using VallaNex;

public class ChatStressTest : MonoBehaviour {

    public ChatClient client;
    float timer = 0;

    void Awake() {
        var canvas = GameObject.FindObjectOfType<Canvas>();
        if (canvas != null) {
            foreach (Transform child in canvas.transform) {
                child.gameObject.SetActive(child.name == "Stats");
            }
        }
    }

    string RandomString(int len) {
        var alpha = "qwertyuiopåasdfghjklöäzxcvbnm,.-*^!#¤%&/()=QWERTYUIOPASDFGHJKLZXCVBNM;:ÅÄ_";
        string res = string.Empty;
        for (int i = 0; i < len; ++i) {
            res += alpha[Random.Range(0, alpha.Length)];
        }
        return res;
    }
	
	// Update is called once per frame
	void Update () {
		timer -= Time.deltaTime;
        if (timer <= 0) {
            // Integer Random.Range excludes its maximum, so room numbers run from 0 to 98.
            client.SendChatMessage(ChatMessage.Create("stresstest" + Random.Range(0, 99), RandomString(100), RandomString(10)));
            timer = Random.Range(0.2f, 2f);
        }
	}
}
