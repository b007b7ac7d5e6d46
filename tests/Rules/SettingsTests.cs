using CalviLin;
using Prime31.MessageKit;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SettingsTests : Engine
	{
		[Fact]
		public void ChangesAreAnnouncedAndReadBackAfterARestart()
		{
			var settings = new GameObject("settings").AddComponent<Settings>();
			Assert.True(settings.SoundEnabled && settings.MusicEnabled);
			bool? sound = null;
			MessageKit<bool>.addObserver(MessageType.SoundEnabledCanged, on => sound = on);
			settings.ToggleSound();
			settings.ToggleMusic();
			settings.SelectedCharacter = 3;
			Assert.False(sound);

			Host.Reset();
			var read = new GameObject("settings").AddComponent<Settings>();
			Assert.False(read.SoundEnabled);
			Assert.False(read.MusicEnabled);
			Assert.Equal(3, read.SelectedCharacter);
		}
	}
}
