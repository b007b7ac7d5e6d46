using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Prime31.MessageKit;
using UnityEngine;

/// <summary>
/// Sign-in to the Play Games platform. The platform, with saved games, becomes Social.Active in
/// Awake, before any cloud save uses it; Start signs in without asking. Every sign-in result and
/// sign-out is posted as LoggedInChanged.
/// </summary>
public class SocialController : MonoBehaviour
{
	private void Awake()
	{
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();
	}

	private void Start()
	{
		LogIn(null);
	}

	public bool LoggedIn => Social.localUser.authenticated;

	/// <summary>
	/// Signs in; the result is posted, then passed to callback, which may be null.
	/// </summary>
	public void LogIn(Action<bool> callback)
	{
		Social.localUser.Authenticate(delegate(bool success)
		{
			MessageKit<bool>.post(MessageType.LoggedInChanged, success);
			if (callback != null)
			{
				callback(success);
			}
		});
	}

	public void LogOut()
	{
		PlayGamesPlatform.Instance.SignOut();
		MessageKit<bool>.post(MessageType.LoggedInChanged, false);
	}
}
