/// <summary>
/// Video kinds: none, incentive bonus and revival offer.
/// </summary>
public enum VideoType
{
	NONE,
	INCENTIVE_BONUS,
	REVIVAL_OFFER
}
