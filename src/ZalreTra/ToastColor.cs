// Colours of the short social toast messages.
namespace ZalreTra
{
    public enum ToastColor
    {
        Write,
        Green,
        Red
    }
}
