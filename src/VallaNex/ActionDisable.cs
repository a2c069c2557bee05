// Action that deactivates its target when it is reached.
using UnityEngine;

namespace VallaNex
{
    public class ActionDisable : Action
    {
        public ActionDisable(GameObject target)
        {
            m_target = target;
        }

        public override void Activate()
        {
            if (m_target != null)
                m_target.SetActive(false);
        }
    }
}
