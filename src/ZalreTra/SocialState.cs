/*
 * Defines social status codes, their localized descriptions and the idle test.
 */
using I2.Loc;
namespace ZalreTra
{
    public class SocialState
    {
        public const int InLobby = 1001;
        public const int OffLine = 0;
        public const int InGame = 2000;
        public const int InPair = 4000;
        public const int InLogin = 6000;
        public const int InRoom = 8000;
        public static string GetStateDesc(int state)
        {
            string text = string.Format("PLAYER_STATUS_{0}", state);
            string text2 = ScriptLocalization.Get(text);
            // A lookup that returns its own key is treated as missing, and the generic default
            // text is used instead.
            if (text == text2)
            {
                return ScriptLocalization.Get("PLAYER_STATUS_DEFAULT");
            }
            return text2;
        }
        public static bool IsIdle(int state)
        {
            // Odd codes count as idle: InLobby 1001 is idle, while 0, 2000, 4000, 6000 and 8000
            // are not.
            return state % 2 != 0;
        }
    }
}
