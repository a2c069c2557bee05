// GENERATED SKELETON (LZMA SDK (SevenZip)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace SevenZip
{
    public partial interface ICodeProgress
    {

    }
}

