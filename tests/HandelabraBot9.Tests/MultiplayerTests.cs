using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.LoadBalancing;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.View;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace HandelabraBot9.Tests
{
    /// <summary>
    /// Other View code (e.g. GameSerializer's file names) reads MultiplayerManager.IsInRoom, so these tests
    /// run alone.
    /// </summary>
    [CollectionDefinition("Multiplayer", DisableParallelization = true)]
    public class MultiplayerCollection
    {
    }

    /// <summary>
    /// The View's multiplayer code (MultiplayerManager, Bot9Client, RemoteActivationHandler, RankingHelper)
    /// on the in-process Photon stand-in: the manager's client and a second Bot9Client meet in one room.
    /// </summary>
    [Collection("Multiplayer")]
    public class MultiplayerTests : IDisposable
    {
        private Bot9Client _opponent;

        public void Dispose()
        {
            _opponent?.Disconnect();
            MultiplayerManager.Instance.Client.Disconnect();
            MultiplayerManager.Instance.Client.Service();
        }

        /// <summary>
        /// The manager connects and searches the way MainMenuMultiplayerPanel has it do; finding no room
        /// it creates one, which the opponent then joins at random from the same lobby.
        /// </summary>
        private Bot9Client MeetInRoom(MultiplayerManager.MultiplayerMode mode, float opponentScore = 1500f)
        {
            Bot9Client client = MultiplayerManager.Instance.Client;
            MultiplayerManager.Instance.Connect(mode);
            client.Service();
            if (mode == MultiplayerManager.MultiplayerMode.Ranked)
            {
                MultiplayerManager.FindRankedMatch();
            }
            else
            {
                MultiplayerManager.FindCasualMatch();
            }
            client.Service();

            TypedLobby lobby = mode == MultiplayerManager.MultiplayerMode.Ranked ? Bot9Client.RankedLobby : Bot9Client.CasualLobby;
            var opponent = _opponent = new Bot9Client();
            opponent.LocalPlayer.SetCustomProperties(new Hashtable() { { Bot9Client.PlayerRankingKey, opponentScore } });
            opponent.ConnectToRegionMaster("US");
            opponent.Service();
            opponent.OpJoinLobby(lobby);
            opponent.OpJoinRandomRoom(null, 2, MatchmakingMode.FillRoom, lobby, null);
            opponent.Service();
            client.Service();
            return opponent;
        }

        private static PitchTokensActivation FirstPitchTokensActivation()
        {
            var game = new Game(new[] { "HurricanePatriss", "KidoHiro" },
                new[] { "EthanRoberto", "WhitneyWorldwise", "DanMartini", "MullyNomah", "AnvilMcIver", "KerryRumble" },
                new Dictionary<TeamType, string> { { TeamType.Home, "DiceDixon" }, { TeamType.Away, "DocMullins" } },
                PlayerType.Local, PlayerType.Remote, false, 3);
            var gameController = new GameController(game);
            gameController.StartGame(false);
            while (!gameController.CurrentActivations.OfType<PitchTokensActivation>().Any())
            {
                gameController.EnterNextState();
            }
            return gameController.CurrentActivations.OfType<PitchTokensActivation>().First();
        }

        /// <summary>
        /// Signed in the way MainMenuMultiplayerPanel has it, the manager connects as the signed-in user.
        /// </summary>
        [Fact]
        public void ConnectAfterSignInUsesSignedInUsersID()
        {
            SocialHelper.InitializeStuff();
            bool signedIn = false;
            SocialHelper.Authenticate((success, error) => signedIn = success && MultiplayerManager.HasSocialUserID);
            MultiplayerManager.Instance.Connect(MultiplayerManager.MultiplayerMode.Casual);
            Assert.True(signedIn);
            Assert.Equal(UnityEngine.Social.localUser.id, MultiplayerManager.GetPlayerServiceID(MultiplayerManager.Instance.Client.UserId));
        }

        [Fact]
        public void ClientsMeetExchangePropertiesAndActivationInfo()
        {
            Bot9Client opponent = MeetInRoom(MultiplayerManager.MultiplayerMode.Casual);
            Assert.True(MultiplayerManager.IsRoomMaster);
            Assert.Equal(MultiplayerManager.Instance.Client.CurrentRoom.Name, opponent.CurrentRoom.Name);
            Assert.Equal(2, opponent.CurrentRoom.PlayerCount);

            MultiplayerManager.SetRoomProperty(Bot9Client.RoomAreOptionsSet, true);
            opponent.LocalPlayer.SetCustomProperties(new Hashtable() { { Bot9Client.PlayerPitchingLineupKey, new[] { "HurricanePatriss", "KidoHiro" } } });
            opponent.Service();
            MultiplayerManager.Instance.Client.Service();
            Assert.Equal(true, opponent.CurrentRoom.CustomProperties[Bot9Client.RoomAreOptionsSet]);
            Assert.Equal(new[] { "HurricanePatriss", "KidoHiro" }, MultiplayerManager.OpponentPlayer.GetCustomProperty<string[]>(Bot9Client.PlayerPitchingLineupKey));

            // The manager's side chooses its pitch tokens and sends them; the opponent's client receives them.
            PitchTokensActivation chosen = FirstPitchTokensActivation();
            chosen.GiveInfo(Location.High, Direction.Away);
            Hashtable received = null;
            opponent.OnActivationInfoReceived += data => received = data;
            MultiplayerManager.Instance.RemoteActivationHandler.SendActivationInfo(chosen);
            opponent.Service();
            Assert.Equal("High", received["l"]);

            // Sent back, it reaches the manager's handler, which gives it to the same decision in a game
            // built the same way (as the two devices build theirs from the room's seed).
            opponent.OpRaiseEvent(Bot9Client.ActivationInfoEventCode, received, true, null);
            MultiplayerManager.Instance.Client.Service();
            PitchTokensActivation waiting = FirstPitchTokensActivation();
            Assert.Same(waiting, MultiplayerManager.Instance.RemoteActivationHandler.ApplyReceivedActivationInfo(new Activation[] { waiting }));
            Assert.Equal(Location.High, waiting.SelectedLocation);
            Assert.Equal(Direction.Away, waiting.SelectedDirection);
        }

        [Fact]
        public void RankedWinAgainstStrongerOpponentRaisesScoreByElo()
        {
            RankingHelper.CurrentScore = 1500f;
            Bot9Client opponent = MeetInRoom(MultiplayerManager.MultiplayerMode.Ranked, 1900f);
            Assert.True(MultiplayerManager.GetRoomProperty<bool>(Bot9Client.RoomIsRankedKey));

            RankingHelper.UpdateScoreFromCurrentGame(true);

            Assert.Equal(1500f + 20f * 10f / 11f, RankingHelper.CurrentScore, 2);
        }
    }
}
