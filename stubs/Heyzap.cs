// Stand-in for the Heyzap ad SDK: it shows no ad. Each call writes one line, so a run shows where ads
// would appear.
using System;

namespace Heyzap {
	public class HZBannerShowOptions {
		public string Position;
	}

	public static class HZBannerAd {
		public static void ShowWithOptions (HZBannerShowOptions options) => Console.WriteLine ("[ads] banner shown at " + options.Position);
		public static void Hide () => Console.WriteLine ("[ads] banner hidden");
	}

	public static class HZInterstitialAd {
		public static void Show () => Console.WriteLine ("[ads] interstitial shown");
	}

	public static class HZVideoAd {
		public static void Fetch () => Console.WriteLine ("[ads] video fetched");
	}
}
