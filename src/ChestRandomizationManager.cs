/*
 * Holds inspector-edited reward settings for each chest variant, plus two static helpers for a
 * packed bit list. CompressedInts packs a list of booleans into 32-bit ints, lowest bit first.
 * CheckChestChance reads one bit back by its overall index. Both use the same layout: bit n is
 * stored in int n / 32 at position n % 32.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using CodeStage.AntiCheat.ObscuredTypes;

public class ChestRandomizationManager : MonoBehaviour
{
    /// <summary>
    /// Reward ranges for one chest variant. Each field below holds its own instance, serialized so
    /// it can be set in the inspector.
    /// </summary>
    [Serializable]
    public class ChestDef
    {
        public float partChance;
        public int goldMin;
        public int goldMax;
        public int premiumMin;
        public int premiumMax;
    }

    public ChestDef woodenChest = new ChestDef();
    public ChestDef bronzeChest = new ChestDef();
    public ChestDef silverChest = new ChestDef();
    public ChestDef goldChest = new ChestDef();
    public ChestDef woodenChestBoosted = new ChestDef();
    public ChestDef bronzeChestBoosted = new ChestDef();
    public ChestDef silverChestBoosted = new ChestDef();
    public ChestDef goldChestBoosted = new ChestDef();
    public ChestDef bestWoodenChest = new ChestDef();
    public ChestDef bestBronzeChest = new ChestDef();
    public ChestDef bestSilverChest = new ChestDef();
    public ChestDef bestGoldChest = new ChestDef();
    public ChestDef bestWoodenChestBoosted = new ChestDef();
    public ChestDef bestBronzeChestBoosted = new ChestDef();
    public ChestDef bestSilverChestBoosted = new ChestDef();
    public ChestDef bestGoldChestBoosted = new ChestDef();

    public static bool CheckChestChance(int index, List<ObscuredInt> ints)
    {
        if (ints.Count == 0)
        {
            Debug.LogError("Chest chance list is empty");
            return false;
        }
        // The int index wraps modulo the list size, so an index past the packed range reads from
        // the start again. For example, with 2 ints, index 70 gives int (70/32)%2 = 0 and bit
        // 70%32 = 6.
        int intIndex = (index / 32) % ints.Count;
        int realIndex = index % 32;
        // The ObscuredInt is converted to a plain int before masking.
        int theInt = ints[intIndex];
        //binary check
        int result = theInt & (1 << realIndex);
        if (result != 0)
        {
            return true;
        }
        return false;
    }

    public static List<int> CompressedInts(List<bool> bits)
    {
        List<int> compressedInts = new List<int>();
        // Starts with one zero int, so an empty bit list still yields a single 0.
        compressedInts.Add(0);
        int bitIndex = 0;

        for (int i = 0; i < bits.Count; ++i)
        {
            if (bits[i])
            {
                // Setting bit 31 makes the int negative, which CheckChestChance still reads
                // correctly because it tests for non-zero rather than positive.
                compressedInts[compressedInts.Count - 1] = compressedInts[compressedInts.Count - 1] | (1 << bitIndex);
            }
            bitIndex++;
            // A new int is opened after every 32 bits, but not after the last bit. So 32 bits give
            // one int and 33 give two, and the reset keeps the modulo check aligned.
            if (bitIndex % 32 == 0 && i < bits.Count - 1)
            {
                bitIndex = 0;
                compressedInts.Add(0);
            }
        }

        return compressedInts;
    }
}
