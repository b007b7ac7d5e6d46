/*
 * Completes when this round's height reaches height and returns 100; otherwise it returns 0, with
 * no partial progress.
 */
using UnityEngine;

public class RoundHeightAchievement : Achievement
{
	[SerializeField]
	protected int height;

	public override float Check(ProfileManager.RoundReport roundReport)
	{
		if (roundReport.height < height)
		{
			return 0;
		}

		Completed = true;

		return 100;
	}
}
