// Action that destroys its target when it is reached.
using UnityEngine;

namespace VallaNex
{
    public class ActionDestroy : Action
    {
        public ActionDestroy(GameObject target)
        {
            m_target = target;
        }

        public override void Activate()
        {
            if (m_target != null)
                Object.Destroy(m_target);
        }
    }
}
