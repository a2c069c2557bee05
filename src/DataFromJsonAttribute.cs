// GENERATED SKELETON (game data-table attribute) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class DataFromJsonAttribute : System.Attribute
{
    public DataFromJsonAttribute(System.Type a0) { }
    public string assetPath;
    public string jsonPath;
}
