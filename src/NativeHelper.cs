// Device facts from the platform layer; here the runtime reports the machine's memory.
public class NativeHelper
{
    // Total memory in MB.
    public long TotalMemory
    {
        get { return System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024L * 1024L); }
    }
}
