// Stand-in for Unity Ads (not the service): Initialize records the game id, Show prints the
// placement that it shows.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static string gameId;

        public static void Initialize(string gameId)
        {
            Advertisement.gameId = gameId;
        }

        public static void Show(string placementId)
        {
            Debug.Log("Unity Ads " + gameId + " shows " + placementId);
        }
    }
}
