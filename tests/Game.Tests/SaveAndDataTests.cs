// Issue 2: progress saved and read back, and the game-data rules on the shipped GameInfo.json.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SaveAndDataTests
	{
		[Fact]
		public void ProgressSurvivesARestartAndAFirstStartGrantsTheStartingItems()
		{
			// GameHost.Start hands back the save directory it used, and passing that same string
			// to Start again later restarts on the same saved progress.
			string save = GameHost.Start(seconds: 0.5f);
			Assert.True(GameStats.GetBoughtCharacter(0));
			Assert.False(GameStats.GetBoughtCharacter(1));
			// A first start is expected to own stage 0 of locations 0 and 1 but not of location 2,
			// and level 3 of location 1, stage 0 must already be open.
			Assert.True(GameStats.GetBoughtStage(0, 0) && GameStats.GetBoughtStage(1, 0));
			Assert.False(GameStats.GetBoughtStage(2, 0));
			Assert.True(GameStats.GetAvailableLevel(3, 1, 0));
			Assert.False(GameStats.GetAvailableLevel(0, 0, 1));
			GameStats.SetRespect(1234);
			GameStats.SetStarForLevel(0, 1, 2, 3);
			// Respect and the star count are written before Quit so the second start proves they
			// were saved rather than held in memory.
			GameHost.Quit();

			GameHost.Start(save);
			Assert.Equal(1234, GameStats.GetRespect());
			// Stars set with SetStarForLevel(0, 1, 2, 3) come back through the parser's per-stage
			// reading of location 0, stage 1.
			Assert.Equal(3, GameInfoParser.instance.GetStarFromStage(0, 1));
		}

		[Fact]
		public void GameDataRulesReadTheShippedGameInfo()
		{
			GameHost.Start();
			GameInfoParser game = GameInfoParser.instance;
			Assert.Equal(27, game.GetMaxStarFromLocation(0));
			GameStats.SetStarForLevel(0, 0, 0, 3);
			GameStats.SetStarForLevel(0, 0, 1, 1);
			// Stars add up per location: 3 on level 0 plus 1 on level 1 gives 4 out of the 27
			// possible.
			Assert.Equal(4, game.GetStarFromLocation(0));
			Assert.Equal(9, game.GetMaxStarFromStage(0, 0));

			Assert.Equal(1500, game.GetCharacterPrice(1));
			GameStats.SetRespect(1600);
			// With 1600 respect the 1500 price of character 1 is met, while character 2 is still
			// refused.
			Assert.True(game.CanBoughtCharacter(1));
			Assert.False(game.CanBoughtCharacter(2));
			Assert.True(game.CanBoughtSkin(Characters.Character1, Skins.Skin2));

			Assert.Equal(150, game.GetModeRespect(0, 0, 0, 3));
			Assert.Equal(180, game.GetModeRespect(0, 0, 1, 3));
			Assert.Equal(120, game.GainExperience(2));
			Assert.Equal(450, game.TotalExperience(2));
			Assert.Equal(1, game.NextNotBoughtCharacter());
		}

		[Fact]
		public void RulesRefuseWhatIsOwnedOrUnaffordableAndClampTheirInput()
		{
			GameHost.Start();
			GameInfoParser game = GameInfoParser.instance;
			// A negative amount is stored as 0, and with 0 respect the no-argument
			// CanBoughtCharacter is refused.
			GameStats.SetRespect(-5);
			Assert.Equal(0, GameStats.GetRespect());
			Assert.False(game.CanBoughtCharacter());

			GameStats.SetRespect(100000);
			// Even with 100000 respect, character 0 (owned from the first start) and character 1
			// (just marked bought) are refused, so the next unowned one becomes 2.
			Assert.False(game.CanBoughtCharacter(0));
			GameStats.SetBoughtCharacter(1, true);
			Assert.False(game.CanBoughtCharacter(1));
			Assert.Equal(2, game.NextNotBoughtCharacter());
			// A star count of 9 is out of range, and the respect it yields here is 25.
			Assert.Equal(25, game.GetModeRespect(0, 0, 0, 9));
			// Index 10 is past the locations, and it must give the same name as index 3.
			Assert.Equal(game.GetLocationName(3), game.GetLocationName(10));
			Assert.Equal(3, game.StarForWinFromTime(60, 60));
			// A time of 60 against a limit of 60 still earns 3 stars, while a time of 1 earns
			// none.
			Assert.Equal(0, game.StarForWinFromTime(1, 60));
		}
	}
}
