// GENERATED SKELETON (U2 SDK (in-house) [guess: used in a file importing U2]) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace U2
{
    public static partial class JsonUtils
    {
        public static dynamic jsonDecode(string a0) { return default; }
    }
}

