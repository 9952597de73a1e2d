/// <summary>
/// Store choices. Init assigns the first one to AdsManager.market.
/// </summary>
public enum Market{
	GooglePlay,
	Amazon
}
