// Action that activates its target when it is reached.
using UnityEngine;

namespace VallaNex
{
    public class ActionEnable : Action
    {
        public ActionEnable(GameObject target)
        {
            m_target = target;
        }

        public override void Activate()
        {
            if (m_target != null)
                m_target.SetActive(true);
        }
    }
}
