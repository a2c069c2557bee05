// GENERATED SKELETON (DOTween (DG.Tweening)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace DG.Tweening
{
    public delegate void TweenCallback();
}

