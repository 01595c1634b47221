// Stand-in for the StartApp ad SDK, not the real thing: no network; it prints each thing it does.
using UnityEngine;

namespace StartApp {
	public static class StartAppWrapper {
		public enum BannerType { AUTOMATIC }
		public enum BannerPosition { BOTTOM }
		static bool loaded, showing;

		public static void addBanner(BannerType type, BannerPosition position) { Engine.Say("ad banner shown at " + position); }
		public static void removeBanner(BannerPosition position) { Engine.Say("ad banner hidden at " + position); }
		public static void loadAd() { loaded = true; Engine.Say("ad loaded"); }
		public static void showAd() {
			showing = loaded;
			loaded = false;
			Engine.Say(showing ? "ad shown" : "ad not shown: none loaded");
		}
		public static bool onBackPressed(string gameObjectName) {
			bool closed = showing;
			showing = false;
			Engine.Say(closed ? "ad closed by back" : "ad: back not handled");
			return closed;
		}
	}
}
