// GENERATED SKELETON (Clipper (Angus Johnson) - ClipperLib; src has ClipperLib/ClipperException.cs only) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace ClipperLib
{
    public partial struct IntPoint
    {
        public long X;
        public long Y;
    }
}

