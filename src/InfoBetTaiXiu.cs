/// <summary>
/// Holds one player's bet totals for Zen and Gold, and flags for which side was bet in each. All of
/// them start at zero or false.
/// </summary>
public class InfoBetTaiXiu
{
	public InfoBetTaiXiu()
	{
		sumBetZen = 0;
		sumBetGold = 0;
		isBetGoldTai = false;
		isBetGoldXiu = false;
		isBetZenTai = false;
		isBetZenXiu = false;
	}

	public long sumBetZen { get; set; }

	public long sumBetGold { get; set; }

	public bool isBetZenTai { get; set; }

	public bool isBetZenXiu { get; set; }

	public bool isBetGoldXiu { get; set; }

	public bool isBetGoldTai { get; set; }
}
