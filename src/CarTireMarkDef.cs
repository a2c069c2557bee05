// GENERATED SKELETON (game data (assigned to DecorateBase in CarDecorateController.cs:325)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class CarTireMarkDef : DecorateBase
{

}
