// GENERATED SKELETON (AVPro Video (RenderHeads.Media.AVProVideo)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode
    {
        None
    }
}

