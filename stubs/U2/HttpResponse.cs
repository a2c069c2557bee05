// Stand-in for the maker's U2 framework: HttpResponse, the outcome of one HTTP request task.
namespace U2
{
    public class HttpResponse
    {
        public bool bSuc;
        public long lResultCode;
        public byte[] aContent;
        public int nContentLen;
        public string szErrorStr;
        public string szReqTaskGuid;
    }
}
