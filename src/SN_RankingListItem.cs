using UnityEngine;

/// <summary>
/// One row of the online ranking list.
/// </summary>
public class SN_RankingListItem : MonoBehaviour {
	public UILabel rankNumLabel;
	public UILabel playerNameLabel;
	public UILabel playerScoreLabel;
}
