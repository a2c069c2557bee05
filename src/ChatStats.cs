/*
 * Shows how many chat messages are sent and received per second over roughly the last five
 * seconds. It stamps each ChatClient send and receive event with Time.realtimeSinceStartup, trims
 * old stamps every frame and writes both rates into the text.
 */
using System.Collections.Generic;
using UnityEngine;
using VallaNex;
using UnityEngine.UI;

public class ChatStats : MonoBehaviour {

    public Text stats;

    List<float> receivedMessages = new List<float>();
    List<float> sentMessages = new List<float>();

    void Awake() {
        ChatClient.OnMessageReceived += OnMessageReceived;
        ChatClient.OnMessageSent += OnMessageSent;
    }

    void OnDestroy() {
        ChatClient.OnMessageReceived -= OnMessageReceived;
        ChatClient.OnMessageSent -= OnMessageSent;
    }

    /// <summary>
    /// Stamps are appended in rising order, so this finds the first stamp younger than threshold
    /// and removes every entry before it.
    /// </summary>
    void RemoveOld(List<float> times, float threshold) {
        for (int i = 0; i < times.Count; i++) {
            var diff = Time.realtimeSinceStartup - times[i];
            if (diff < threshold) {
                if (i > 0) {
                    times.RemoveRange(0, i);
                }
                break;
            }
        }
    }

    /// <summary>
    /// The rate is the count divided by the span from the oldest to the newest stamp: 5 stamps
    /// across 2 seconds give 2.5.
    /// </summary>
    float PerSecond(List<float> times) {
        if (times.Count < 2) {
            return 0;
        }
        var diff = times[times.Count - 1] - times[0];
        return times.Count / diff;
    }
	
	// Update is called once per frame
	void Update () {
        RemoveOld(receivedMessages, 5f);
        RemoveOld(sentMessages, 5f);
        if (stats != null) {
            stats.text = "Recv: " + PerSecond(receivedMessages).ToString("0.00") + " / sec\n";
            stats.text += "Sent: " + PerSecond(sentMessages).ToString("0.00") + " / sec\n";
        }
    }

    void OnMessageSent(ChatMessage msg) {
        sentMessages.Add(Time.realtimeSinceStartup);
    }

    void OnMessageReceived(ChatMessage msg) {
        receivedMessages.Add(Time.realtimeSinceStartup);
    }
}
