// GENERATED SKELETON (U2 SDK (in-house)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace U2
{
    public partial class HttpResponse
    {
        public HttpResponse() { }
        public byte[] aContent;
        public bool bSuc;
        public dynamic lResultCode;
        public int nContentLen;
        public string szErrorStr;
        public dynamic szReqTaskGuid;
    }
}

