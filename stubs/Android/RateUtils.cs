// Stand-in for the native class com.aar.rate.RateUtils: opening the store's rating page is recorded.
using UnityEngine;

namespace com.aar.rate
{
    public static class RateUtils
    {
        public static void ShowRate() => Host.Record("ShowRate");
    }
}
