// GENERATED SKELETON (game race) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class Checkpoint : UnityEngine.MonoBehaviour
{

}
