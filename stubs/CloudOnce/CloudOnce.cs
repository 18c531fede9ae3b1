// Stand-in for the CloudOnce leaderboard service: a plain stand-in, no game service. Initialize raises
// OnInitializeComplete; SubmitScore prints the score it is sent.
using System;

namespace CloudOnce
{
    public static class Cloud
    {
        public static event Action OnInitializeComplete;

        public static void Initialize(bool cloudSaveEnabled, bool autoSignIn) => OnInitializeComplete?.Invoke();
    }

    public class UnifiedLeaderboard
    {
        readonly string id;
        public UnifiedLeaderboard(string id) { this.id = id; }
        public void SubmitScore(long score) => Console.WriteLine($"leaderboard {id}: score {score}");
    }

    public static class Leaderboards
    {
        public static readonly UnifiedLeaderboard ThePadsHighScore = new UnifiedLeaderboard("ThePadsHighScore");
    }
}
