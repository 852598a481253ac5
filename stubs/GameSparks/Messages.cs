// Stand-in for the GameSparks pushed messages: the backend pushes GlobalRankChangedMessage when a session lifts the player's global rank.
using System;

namespace GameSparks.Api.Messages
{
    public class GlobalRankChangedMessage
    {
        public static Action<GlobalRankChangedMessage> Listener;

        public int OldRank { get; private set; }
        public int NewRank { get; private set; }

        internal GlobalRankChangedMessage(int oldRank, int newRank)
        {
            OldRank = oldRank;
            NewRank = newRank;
        }
    }
}
