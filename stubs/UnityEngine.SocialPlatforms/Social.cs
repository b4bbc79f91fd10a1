// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms, .GameCenter): written from this
// project's callers, not the real code. Not a game service: the local user signs in at once and the best score
// per leaderboard id is kept in memory until EngineLoop.Reset.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        long value { get; }
    }

    public interface ILeaderboard
    {
        string id { set; }
        IScore localUserScore { get; }
        void SetUserFilter(string[] userIDs);
        void LoadScores(Action<bool> callback);
    }

    internal class LocalUser : ILocalUser
    {
        public string id => "local";
        public bool authenticated { get; set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback?.Invoke(true);
        }
    }

    internal class Score : IScore
    {
        public long value { get; set; }
    }

    internal class Leaderboard : ILeaderboard
    {
        public string id { get; set; }
        public IScore localUserScore { get; private set; }

        public void SetUserFilter(string[] userIDs)
        {
        }

        // Only the local user has scores here.
        public void LoadScores(Action<bool> callback)
        {
            var user = Social.localUser;
            if (!user.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            localUserScore = Social.BestScore(id);
            callback?.Invoke(true);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        // Nothing here: src only imports this namespace.
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static readonly LocalUser user = new LocalUser();
        static readonly Dictionary<string, long> best = new Dictionary<string, long>();

        static Social()
        {
            EngineLoop.OnReset += () =>
            {
                user.authenticated = false;
                best.Clear();
            };
        }

        public static ILocalUser localUser => user;

        public static ILeaderboard CreateLeaderboard()
        {
            return new Leaderboard();
        }

        // Keeps the best score per leaderboard id; fails while the local user is not signed in.
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            if (!best.TryGetValue(board, out long old) || score > old) best[board] = score;
            callback?.Invoke(true);
        }

        internal static IScore BestScore(string board)
        {
            if (!best.TryGetValue(board, out long value)) return null;
            return new Score { value = value };
        }
    }
}
