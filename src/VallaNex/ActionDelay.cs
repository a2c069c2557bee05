// Action that only waits for its duration.
namespace VallaNex
{
    public class ActionDelay : Action
    {
        public ActionDelay(float duration)
        {
            m_duration = duration;
        }
    }
}
