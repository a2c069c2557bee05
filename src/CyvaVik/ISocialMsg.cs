// GENERATED SKELETON (CyvaVik social message interface) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace CyvaVik
{
    public partial interface ISocialMsg
    {
        bool IsFilter(short a0, string a1, string a2);
        void Parse(byte[] a0, int a1);
    }
}

