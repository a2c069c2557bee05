// GENERATED SKELETON (U2 SDK (in-house)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace U2
{
    public enum EHttpType
    {
        PostDate_GET,
        PostDate_POST
    }
}

