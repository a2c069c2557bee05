// GENERATED SKELETON (ZalreTra social [ns guessed]) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace ZalreTra
{
    public partial class SocialResponse
    {
        public SocialResponse() { }
        public ZalreTra.FriendCode friendCode;
        public string message;
        public int status;
        public int tagUserId;
    }
}

