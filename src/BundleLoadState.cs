// Download state of one bundle file.
public enum BundleLoadState
{
    UnLoad,
    InLoad,
    ReLoad,
    Finished
}
