// Stand-in for the Prime31 Google Play Game Services plugin: sign-in always succeeds as one local player, and leaderboards are kept in memory and printed to the log.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class GPGManager
    {
        public static event Action<string> authenticationSucceededEvent;
        public static event Action<string> authenticationFailedEvent;

        internal static void RaiseAuthenticationSucceeded(string playerId)
        {
            if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerId);
        }

        internal static void RaiseAuthenticationFailed(string error)
        {
            if (authenticationFailedEvent != null) authenticationFailedEvent(error);
        }
    }

    public static class PlayGameServices
    {
        private const string LocalPlayer = "local-player";

        private static bool signedIn;

        // Per board, each player's best score, kept best first.
        private static readonly Dictionary<string, List<KeyValuePair<string, long>>> boards =
            new Dictionary<string, List<KeyValuePair<string, long>>>();

        /// <summary>Signs the local player in at once and raises authenticationSucceededEvent.</summary>
        public static void authenticate()
        {
            signedIn = true;
            Debug.Log("PlayGameServices: signed in as " + LocalPlayer);
            GPGManager.RaiseAuthenticationSucceeded(LocalPlayer);
        }

        /// <summary>Keeps the score if it beats the player's best on that board. Dropped when not signed in.</summary>
        public static void submitScore(string leaderboardId, long score, string scoreTag)
        {
            if (!signedIn)
            {
                Debug.Log("PlayGameServices: not signed in, score " + score + " for " + leaderboardId + " dropped");
                return;
            }
            List<KeyValuePair<string, long>> board;
            if (!boards.TryGetValue(leaderboardId, out board))
                boards[leaderboardId] = board = new List<KeyValuePair<string, long>>();
            int mine = board.FindIndex(e => e.Key == LocalPlayer);
            if (mine >= 0 && board[mine].Value >= score)
            {
                Debug.Log("PlayGameServices: score " + score + " for " + leaderboardId + " does not beat " + board[mine].Value);
                return;
            }
            if (mine >= 0) board.RemoveAt(mine);
            board.Add(new KeyValuePair<string, long>(LocalPlayer, score));
            board.Sort((a, b) => b.Value.CompareTo(a.Value));
            Debug.Log("PlayGameServices: score " + score + " submitted to " + leaderboardId);
        }

        /// <summary>Prints the board, one log line per rank.</summary>
        public static void showLeaderboard(string leaderboardId)
        {
            List<KeyValuePair<string, long>> board;
            if (!boards.TryGetValue(leaderboardId, out board) || board.Count == 0)
            {
                Debug.Log("Leaderboard " + leaderboardId + ": no scores");
                return;
            }
            for (int i = 0; i < board.Count; i++)
                Debug.Log("Leaderboard " + leaderboardId + ": " + (i + 1) + ". " + board[i].Key + " " + board[i].Value);
        }
    }
}
