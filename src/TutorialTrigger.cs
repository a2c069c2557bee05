/*
 * Trigger volume that, when the local player's car enters, forwards its tutorial item to the
 * in-fight tutorial manager as either a start or a finish event, chosen by action.
 */
using UnityEngine;

    public class TutorialTrigger : MonoBehaviour
    {
        //说明
        public TutorialItem tutorialItem;
        //trigger 用途(使用方法)
        public EnumTutorialAction action;

        public void OnTriggerEnter(Collider other)
        {
            // The car controller is looked up on the collider's parent object.
            ArcadeCarController ar = other.gameObject.transform.parent.GetComponent<ArcadeCarController>();
            //local player
            if (ar != null && ar.IsLocal() && TutorialManagerInFight.Instance != null)
            {
                if (action == EnumTutorialAction.Active)
                    TutorialManagerInFight.Instance.ReceiveStartTutorialEvent(tutorialItem);
                else if (action == EnumTutorialAction.Finish)
                    TutorialManagerInFight.Instance.ReceiveFinishTutorialEvent(tutorialItem);
            }
        }
    }
