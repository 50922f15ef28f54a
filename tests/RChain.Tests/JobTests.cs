using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One short test a job of shared/DESIGN.md, named after the job.
public class JobTests : GameTest
{
	[Fact]
	public void Job01_StartOpensMainMenuWithSongSpectrumAndTopScore() {
		Core.IO.writeData("score", "1234");
		Core.IO.writeData("scoreName", "ann");
		Core.IO.writeData("musicName", "song.mp3");
		StartGame();
		Step(30);
		Assert.Equal(new[] { "Quick Play", "How To Play", "Custom Track", "Options", "Credits", "Quit Game" }, Labels);
		Assert.True(AudioSystem.IsPlaying());
		Assert.Contains(Named("control")[0].GetComponent<LineRenderer>().positions, p => p.y > 0);
		Assert.Equal("Top Score:  ann - 1, 234 pts, \"song.mp3\"", Named("displayTopScore")[0].guiText.text);
	}
}
