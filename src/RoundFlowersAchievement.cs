/*
 * Completes when this round's flowers reach numFlowers and returns 100; otherwise it returns 0,
 * with no partial progress.
 */
using UnityEngine;

public class RoundFlowersAchievement : Achievement
{
	[SerializeField]
	protected int numFlowers;

	public override float Check(ProfileManager.RoundReport roundReport)
	{
		if (roundReport.flowers < numFlowers)
		{
			return 0;
		}

		Completed = true;

		return 100;
	}
}
