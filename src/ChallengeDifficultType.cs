/// <summary>
/// Challenge difficulty tiers numbered from zero: Easy 0, Normal 1, Hard 2.
/// </summary>
public enum ChallengeDifficultType
{
    Easy = 0,
    Normal,
    Hard,
}
