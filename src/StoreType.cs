/// <summary>
/// The store a build is made for; PreloadAds picks its ad IDs by it.
/// </summary>
public enum StoreType {
	ChinaStore,
	GooglePlay,
	iOS
}
