// GENERATED SKELETON (Google Play Games plugin for Unity (GooglePlayGames.BasicApi)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace GooglePlayGames.BasicApi
{
    public partial struct PlayGamesClientConfiguration
    {

        public partial class Builder
        {
            public Builder() { }
            public virtual GooglePlayGames.BasicApi.PlayGamesClientConfiguration Build() { return default; }
        }
    }
}

