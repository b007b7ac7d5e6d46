/*
 * Counts games played with the character at index characterId. Below numGames it returns the
 * ratio, e.g. 2 of 5 gives 0.4; otherwise it sets Completed and returns 100.
 */
using CalviLin;
using UnityEngine;

public class PlayedAsCharacterAchievement : Achievement
{
	[SerializeField]
	protected int characterId;
	[SerializeField]
	protected int numGames;

	public override float Check(ProfileManager.RoundReport roundReport)
	{
        if (Game.Profile.GamesPlayedWithCharacter[characterId] < numGames)
		{
            return (float)Game.Profile.GamesPlayedWithCharacter[characterId] / this.numGames;
        }

		Completed = true;

		return 100;
	}
}
