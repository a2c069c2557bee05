// GENERATED SKELETON (SimpleJson (facebook-csharp-sdk SimpleJson)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace SimpleJson
{
    public static partial class SimpleJson
    {
        public static T DeserializeObject<T>(string json) { return default; }
    }
}

