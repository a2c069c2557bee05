// GENERATED SKELETON (game car) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class CarSoundsShared : UnityEngine.MonoBehaviour
{

}
