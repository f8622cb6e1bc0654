using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : HostTest
{
	[Fact]
	public void GameStartsInTheMainMenuWithItsMusic()
	{
		Start();
		Assert.Equal(EGameState.MainMenu, Game.State);
		Assert.Contains("Free For All Label: Free For All", Host.Show());
		var music = Game.References.Music.Tracks;
		Assert.Equal(3, music.Count);
		Assert.All(music, t => Assert.True(t.Source.isPlaying));
	}
}
