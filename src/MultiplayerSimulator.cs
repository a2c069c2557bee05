/*
 * Simulates a network link for one car using a delayed message queue. Every physics step,
 * FixedUpdate first samples the target car's rigidbody and steering into a timestamped Message, at
 * most once per send interval. It then hands every queued message whose delay has run out to
 * multiplayerCar.SendTestData and removes it. The messages list is the only state the sending and
 * receiving halves share, and delivery only runs after that step's sample has been queued.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerSimulator : MonoBehaviour {

    public struct Message {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 velocity;
        public Vector3 angVel;
        public float steering;
        public double timeStamp;
    }

    public Transform targetCar;
    public MultiplayerCar multiplayerCar;

    int currentFrame = 0;
    float sendTimer = 0;
    double timer = 0;
    /// <summary>
    /// Multiplayer data send frequency in hz
    /// </summary>
    int sendFPS = 10;
    /// <summary>
    /// Time delay from send data to message deliver in seconds
    /// </summary>
    double sendDelay = 0.1;

    int sendFrame = 3;

    public List<Message> messages = new List<Message>();
    
    void Start() {
    }

    /// <summary>
    /// converts steer value float to steer value byte.
    /// </summary>
    /// <param name="steering"></param>
    /// <returns>NO == 0, Left == 1, Right == 2</returns>
    byte GetSteeringByte(float steering) {
        // Only the sign is used: 0.3 gives 1, -0.3 gives 2, and exactly 0 gives 0.
        byte steeringByte = 0;

        if (steering != 0) {
            if (steering > 0)
                steeringByte = 1;
            else
                steeringByte = 2;
        }
        return steeringByte;
    }

    void FixedUpdate() {
        timer += Time.fixedDeltaTime;
        currentFrame++;

        //Collecting data and send data.
        sendTimer += Time.fixedDeltaTime;
        // With sendFPS 10 the interval is 0.1 s. Because sendTimer is reset to zero rather than
        // reduced by the interval, any overshoot is dropped, so the real period is rounded up to
        // whole physics steps.
        if (sendTimer >= (1f / sendFPS)) {
            Debug.Log("fixed time: " + Time.fixedTime);
            sendTimer = 0;

            // The car body and the steering input are both read from the first ArcadeCarController
            // under targetCar.
            Rigidbody car = targetCar.GetComponentInChildren<ArcadeCarController>().carRigidBody;

            Message m = new Message();
            m.position = car.position;
            m.rotation = car.rotation;
            m.velocity = car.velocity;
            m.angVel = car.angularVelocity;
            m.steering = targetCar.GetComponentInChildren<ArcadeCarController>().steeringInput;
            m.timeStamp = Time.fixedTime;

            messages.Add(m);
        }

        //Receiving message here
        List<int> receivedMessageList = new List<int>();
        receivedMessageList.Clear();
        for (int i = 0; i < messages.Count; i++) {

            // A message stamped 2.0 is delivered on the first physics step whose fixedTime is at
            // least 2.1.
            if (Time.fixedTime >= messages[i].timeStamp + sendDelay) {
                Message m = messages[i];
                multiplayerCar.SendTestData(m.position, m.rotation, m.velocity, m.angVel, m.steering, m.timeStamp);

                receivedMessageList.Add(i);
            }
        }

        // Indices were collected in ascending order, so removing from the end keeps the earlier
        // indices valid; removing from the front would shift them.
        for (int i = receivedMessageList.Count - 1; i >= 0; i--) {
            messages.RemoveAt(receivedMessageList[i]);
        }
    }
}
