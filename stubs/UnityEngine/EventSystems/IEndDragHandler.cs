// GENERATED SKELETON (UnityEngine.UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.EventSystems
{
    public partial interface IEndDragHandler : UnityEngine.EventSystems.IEventSystemHandler
    {

    }
}

