// GENERATED SKELETON (game framework: MonoBehaviour singleton) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class SingletonMono<T> : UnityEngine.MonoBehaviour
{
    public static T Instance;
    public virtual void OnSingletonInit() { }
}
