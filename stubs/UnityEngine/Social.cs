// Stand-in for UnityEngine.SocialPlatforms: the local user signs in, and one leaderboard is kept
// in memory: ReportScore adds a score, LoadScores gives them ranked, LoadUsers their profiles.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
        DateTime date { get; }
        int rank { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class User : ILocalUser
        {
            public string userName { get; set; }
            public string id { get; set; }
            /// <summary>
            /// Sign-in always succeeds in this stub, with the callback run before Authenticate
            /// returns, whereas a real social platform answers later and can report failure.
            /// </summary>
            public void Authenticate(Action<bool> callback) => callback(true);
        }

        class Score : IScore
        {
            public string userID { get; set; }
            public long value { get; set; }
            public DateTime date { get; set; }
            public int rank { get; set; }
            public string board;
        }

        static readonly User local = new User { userName = "Player", id = "local" };
        static readonly List<Score> scores = new List<Score>();

        public static ILocalUser localUser => local;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scores.Add(new Score { userID = local.id, value = score, date = DateTime.Now, board = board });
            callback?.Invoke(true);
        }

        public static void LoadScores(string board, Action<IScore[]> callback)
        {
            var ranked = scores.Where(s => s.board == board).OrderByDescending(s => s.value).ToArray();
            for (int i = 0; i < ranked.Length; i++) ranked[i].rank = i + 1;
            callback(ranked);
        }

        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) =>
            callback(userIDs.Select(id => (IUserProfile)new User { id = id, userName = id == local.id ? local.userName : id }).ToArray());
    }
}
