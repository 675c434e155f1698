// Stand-in for Google Play Games (namespace GooglePlayGames): PlayGamesPlatform.Activate() only prints
// "[sign-in] Play Games activated"; the sign-in itself goes through UnityEngine.Social (see the core stand-in).
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static void Activate()
        {
            Console.WriteLine("[sign-in] Play Games activated");
        }
    }
}
