/// <summary>
/// Carries the downloaded rankings to scene_manager's SN_XMLRanking and the parsed names and scores
/// of the three tracks back.
/// </summary>
public class SN_RankingListMenuMessageArgs
{
	public string unparsedData;

	public string[] rankName1;
	public string[] rankScore1;

	public string[] rankName2;
	public string[] rankScore2;

	public string[] rankName3;
	public string[] rankScore3;
}
