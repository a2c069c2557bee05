// GENERATED SKELETON (game threading) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class FakeThread : UnityEngine.MonoBehaviour
{
    public static FakeThread Instance;
    public List<Action> actions;
}
