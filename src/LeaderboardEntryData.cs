using System;

/// <summary>
/// One leaderboard line, as XML reads and writes it.
/// </summary>
public class LeaderboardEntryData : IComparable<LeaderboardEntryData>
{
	public int rank;
	public string name;
	public int earnings;
	public StarLevel starLevel;

	public LeaderboardEntryData(int rank, string name, int earnings, StarLevel starLevel)
	{
		this.rank = rank;
		this.name = name;
		this.earnings = earnings;
		this.starLevel = starLevel;
	}

	/// <summary>
	/// Ascending by earnings, and among equal earnings the higher rank number first, so that
	/// Sort then Reverse lists the highest earnings first and keeps ties in rank order.
	/// </summary>
	public int CompareTo(LeaderboardEntryData other)
	{
		if (earnings != other.earnings)
		{
			return earnings.CompareTo(other.earnings);
		}

		return other.rank.CompareTo(rank);
	}
}
