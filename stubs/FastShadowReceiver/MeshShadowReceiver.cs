// GENERATED SKELETON (Fast Shadow Receiver (Nyahoon Games)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace FastShadowReceiver
{
    public partial class MeshShadowReceiver : FastShadowReceiver.ReceiverBase
    {
        public int uvHeightCount;
        public int uvID;
        public int uvWidthCount;
    }
}

