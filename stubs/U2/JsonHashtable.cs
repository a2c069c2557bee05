// GENERATED SKELETON (U2 SDK (in-house) [guess: used in a file importing U2]) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace U2
{
    public partial class JsonHashtable : System.Collections.Hashtable
    {
        public List<System.Collections.Hashtable> ValueList;
    }
}

