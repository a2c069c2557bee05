// GENERATED SKELETON (Fast Shadow Receiver (Nyahoon Games)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace FastShadowReceiver
{
    public partial class ReceiverBase : UnityEngine.MonoBehaviour
    {
        public virtual void UpdateManual() { }
    }
}

