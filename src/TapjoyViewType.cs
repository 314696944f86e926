/*
 * Ad view kinds with explicit int values: offer wall 0, full-screen 1, video 2.
 */
using UnityEngine;

public enum TapjoyViewType : int {
	OFFERWALL = 0,
	FULL_SCREEN_AD = 1,
	VIDEO_AD = 2
}
