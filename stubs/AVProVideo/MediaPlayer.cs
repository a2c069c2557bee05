// GENERATED SKELETON (AVPro Video (RenderHeads.Media.AVProVideo)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace RenderHeads.Media.AVProVideo
{
    public partial class MediaPlayer : UnityEngine.MonoBehaviour
    {
        public dynamic Control;
        public dynamic Info;
        public bool m_Loop;
        public string m_VideoPath;
        public dynamic PlatformOptionsAndroid;
    }
}

