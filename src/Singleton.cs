// GENERATED SKELETON (game: non-generic Singleton (scene names, Instance)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class Singleton
{
    public static string initScene;
    public static Singleton Instance;
    public static string mainmenuScene;
    public static dynamic splashScene;
    public VallaNex.ActionHandler actionHandler;
}

public partial class Singleton<T>
{
    public static T Instance;
    public virtual void OnSingletonInit() { }
}
