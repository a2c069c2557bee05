// GENERATED SKELETON (Facebook SDK for Unity (Facebook.Unity)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET
    }
}

