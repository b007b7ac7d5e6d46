/*
 * Checks that toggling sound posts the new state as a bool message.
 */
using CalviLin;
using Prime31.MessageKit;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SettingsTests : Engine
	{
		[Fact]
		public void ASoundToggleIsAnnounced()
		{
			var settings = new GameObject("settings").AddComponent<Settings>();
			bool? sound = null;
			MessageKit<bool>.addObserver(MessageType.SoundEnabledChanged, on => sound = on);
			settings.ToggleSound();
			// The nullable stays null unless a message arrives; false means sound started enabled.
			Assert.False(sound);
		}
	}
}
