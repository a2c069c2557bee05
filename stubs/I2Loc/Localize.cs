// Stand-in for I2 Localization: Localize, writes its term's translation into the Text / TMP text on its object.
namespace I2.Loc
{
    public class Localize : UnityEngine.MonoBehaviour
    {
        string mTerm = string.Empty;

        public string Term
        {
            get { return mTerm; }
            set { mTerm = value ?? string.Empty; OnLocalize(); }
        }

        void OnEnable()
        {
            OnLocalize();
        }

        public void OnLocalize()
        {
            if (string.IsNullOrEmpty(mTerm)) return;
            string translation = ScriptLocalization.Get(mTerm);
            var tmp = GetComponent<TMPro.TMP_Text>();
            if (tmp != null) { tmp.text = translation; return; }
            var text = GetComponent<UnityEngine.UI.Text>();
            if (text != null) text.text = translation;
        }
    }
}
