// Stand-in for UnityEngine.UI: a text input; text changes fire onValueChanged, SubmitText ends the edit.
using UnityEngine.Events;
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        public class SubmitEvent : UnityEvent<string> { }

        private string m_Text = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (m_Text == v) return;
                m_Text = v;
                onValueChanged.Invoke(v);
            }
        }

        // Stand-in only: what typing TEXT and pressing enter does (the Player's `type` command).
        public void SubmitText(string text)
        {
            this.text = text;
            onEndEdit.Invoke(m_Text);
        }
    }
}
