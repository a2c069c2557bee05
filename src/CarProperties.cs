/*
 * Holds a car's tuning as a min and a max set of values. Each getter turns a 0–1 level t into a
 * gameplay number by interpolating between the two sets and applying a fixed scale per stat. A
 * Values set can be packed into bytes and unpacked again in the same field order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarProperties : MonoBehaviour
{
    /// <summary>
    /// One tuning set; the inspector ranges bound each stat, mostly as multipliers around 1.
    /// </summary>
    [Serializable]
    public class Values
    {
        [Range(0f, 0.5f)]
        public float offroad;

        [Range(0.5f, 2f)]
        public float acceleration = 1f;

        [Range(0.5f, 2f)]
        public float normalMaxSpeed = 1f;

        [Range(0.5f, 2f)]
        public float boostMaxSpeed = 1f;

        [Range(0.5f, 2f)]
        public float turnSpeed = 1f;

        [Range(0.5f, 2f)]
        public float normalfriction = 1f;

        [Range(0.5f, 2f)]
        public float driftFriction = 1f;

        [Range(0f, 1f)]
        public float boostPerSecond = 0.1f;

        /// <summary>
        /// Writes the eight floats in a fixed order (acceleration through boostPerSecond, then
        /// offroad) as 4 bytes each in the machine's byte order, for 32 bytes in total; DeSerialize
        /// must read the same order.
        /// </summary>
        public static byte[] Serialize(object values)
        {
            Values carValues = (Values)values;
            List<float> list = new List<float>
            {
                carValues.acceleration, carValues.normalMaxSpeed, carValues.boostMaxSpeed, carValues.turnSpeed, carValues.normalfriction, carValues.driftFriction, carValues.boostPerSecond, carValues.offroad
            };
            byte[] array = new byte[4 * list.Count];
            int offset = 0;
            byte[] bytes;
            foreach (float item in list)
            {
                bytes = BitConverter.GetBytes(item);
                Buffer.BlockCopy(bytes, 0, array, offset, bytes.Length);
                offset += bytes.Length;
            }
            return array;
        }

        /// <summary>
        /// Reads floats at offsets 0, 4, …, 28, so an array shorter than 32 bytes makes
        /// BitConverter throw.
        /// </summary>
        public static Values DeSerialize(byte[] bytes)
        {
            Values values = new Values();
            int offset = 0;
            values.acceleration = BitConverter.ToSingle(bytes, offset);
            offset += 4;
            values.normalMaxSpeed = BitConverter.ToSingle(bytes, offset);
            offset += 4;
            values.boostMaxSpeed = BitConverter.ToSingle(bytes, offset);
            offset += 4;
            values.turnSpeed = BitConverter.ToSingle(bytes, offset);
            offset += 4;
            values.normalfriction = BitConverter.ToSingle(bytes, offset);
            offset += 4;
            values.driftFriction = BitConverter.ToSingle(bytes, offset);
            offset += 4;
            values.boostPerSecond = BitConverter.ToSingle(bytes, offset);
            offset += 4;
            values.offroad = BitConverter.ToSingle(bytes, offset);
            offset += 4;
            return values;
        }

        public byte[] Serialize()
        {
            return Serialize(this);
        }

        public override string ToString()
        {
            return $"acceleration: {acceleration}, normalMaxSpeed: {normalMaxSpeed}, boostMaxSpeed: {boostMaxSpeed}, turnSpeed: {turnSpeed}, normalfriction: {normalfriction}, driftFriction: {driftFriction}, boostPerSecond: {boostPerSecond}, offroad: {offroad}";
        }
    }

    public static float accelerationConvert = 1f;

    public static float normalMaxSpeedConvert = 1f;

    public static float boostMaxSpeedConvert = 1f;

    public static float turnSpeedConvert = 1f;

    public static float normalfrictionConvert = 1f;

    public static float driftFrictionConvert = 1f;

    public static float boostPerSecondConvert = 2f;

    public static float offroadConvert = 2f;

    public Values minValues = new Values();

    public Values maxValues = new Values();

    public float GetNormalMaxSpeed(float t)
    {
        // Mathf.Lerp clamps t to 0–1, so 0 gives the min and 1 the max; for example, min 1 and max
        // 1.5 at t 0.5 give 1.25 × 38.4 = 48.
        return Mathf.Lerp(minValues.normalMaxSpeed, maxValues.normalMaxSpeed, t) * 38.4f;
    }

    public float GetBoostMaxSpeed(float t)
    {
        return Mathf.Lerp(minValues.boostMaxSpeed, maxValues.boostMaxSpeed, t) * 1.3f;
    }

    public float GetAcceleration(float t)
    {
        return Mathf.Lerp(minValues.acceleration, maxValues.acceleration, t) * 18f;
    }

    public float GetTurnSpeed(float t)
    {
        return Mathf.Lerp(minValues.turnSpeed, maxValues.turnSpeed, t) * 0.83f;
    }

    public float GetNormalFriction(float t)
    {
        return Mathf.Lerp(minValues.normalfriction, maxValues.normalfriction, t) * 4.3f;
    }

    public float GetDriftFriction(float t)
    {
        return Mathf.Lerp(minValues.driftFriction, maxValues.driftFriction, t) * 1.9f;
    }

    public float GetBoostPerSecond(float t)
    {
        // Boost per second and offroad are returned without a scale factor.
        return Mathf.Lerp(minValues.boostPerSecond, maxValues.boostPerSecond, t);
    }

    public float GetOffroad(float t)
    {
        return Mathf.Lerp(minValues.offroad, maxValues.offroad, t);
    }
}
