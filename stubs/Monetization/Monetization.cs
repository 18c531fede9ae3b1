// Stand-in for Unity's ads service (UnityEngine.Monetization): a plain stand-in, no ad network. Placements are
// ready once initialized; Show prints the placement and reports Finished.
namespace UnityEngine.Monetization
{
    public enum ShowResult { Finished, Skipped, Failed }

    public delegate void ShowAdFinishCallback(ShowResult result);

    public class ShowAdCallbacks
    {
        public ShowAdFinishCallback finishCallback;
    }

    public class PlacementContent
    {
        public readonly string placementId;
        public PlacementContent(string placementId) { this.placementId = placementId; }
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        public ShowAdPlacementContent(string placementId) : base(placementId) { }

        public void Show(ShowAdCallbacks callbacks = null)
        {
            System.Console.WriteLine("ad shown: " + placementId);
            callbacks?.finishCallback?.Invoke(ShowResult.Finished);
        }
    }

    public static class Monetization
    {
        /// <summary>A test may clear it, to play on a device without ads.</summary>
        public static bool isSupported = true;
        static bool initialized;

        public static void Initialize(string gameId, bool testMode) => initialized = true;

        public static bool IsReady(string placementId) => initialized;

        public static PlacementContent GetPlacementContent(string placementId) =>
            initialized ? new ShowAdPlacementContent(placementId) : null;

        /// <summary>For tests: back to a device where nothing is initialized.</summary>
        public static void Reset() => initialized = false;
    }
}
