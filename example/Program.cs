// The start: one match, AI against AI, in the console. It does the host's part the way the game
// screen (GameViewController.SetupGame and ProcessGameInteractions) does, and adds no rules.
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.AI;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Example
{
    public static class Match
    {
        /// <summary>
        /// Plays one match of the demo lineup with the base-path variant and returns its controller
        /// once the game is over. Each action is handed to print as the Engine describes it.
        /// </summary>
        public static GameController Play(int seed, PlayerType homeType, PlayerType awayType, Action<string> print)
        {
            var game = new Game(new[] { "HurricanePatriss", "KidoHiro" },
                new[] { "EthanRoberto", "WhitneyWorldwise", "DanMartini", "MullyNomah", "AnvilMcIver", "KerryRumble" },
                new Dictionary<TeamType, string> { { TeamType.Home, "DiceDixon" }, { TeamType.Away, "DocMullins" } },
                homeType, awayType, true, seed);
            return Play(game, false, print);
        }

        /// <summary>
        /// Plays a new or continued game to its end, each team by an AI player of its player type.
        /// </summary>
        public static GameController Play(Game game, bool continuingGame, Action<string> print)
        {
            int seed = game.RandomSeed ?? 0;
            var gameController = new GameController(game);
            var pending = new Queue<Activation>();
            gameController.OnDidPerformActionInvoker += action =>
                print(action is StateChangeAction ? $"-- {gameController.CurrentStateController.StateType}: {gameController.CurrentStateController}" : action.ToString());
            gameController.OnActivationInvoker += activation => pending.Enqueue(activation);

            var aiPlayers = new Dictionary<TeamType, AIPlayerController>
            {
                { TeamType.Away, AIPlayerControllerFactory.CreateInstance(game.AwayTeam.PlayerType, gameController, TeamType.Away, seed) },
                { TeamType.Home, AIPlayerControllerFactory.CreateInstance(game.HomeTeam.PlayerType, gameController, TeamType.Home, seed + 1) },
            };
            gameController.OnDeactivationInvoker += activation =>
            {
                if (activation.Team != null)
                {
                    aiPlayers[activation.Team.TeamType].HandleDeactivation(activation);
                }
            };
            foreach (var ai in aiPlayers.Values)
            {
                ai.OnUseActivation += (player, activation) => activation.Proceed();
            }

            gameController.StartGame(continuingGame);
            while (!gameController.IsGameOver)
            {
                if (pending.Count > 0)
                {
                    var activation = pending.Dequeue();
                    if (activation.Team != null && gameController.CurrentActivations.Contains(activation))
                    {
                        aiPlayers[activation.Team.TeamType].HandleActivation(activation);
                    }
                }
                else if (!gameController.CurrentActivations.Any())
                {
                    gameController.EnterNextState();
                }
                else
                {
                    foreach (var ai in aiPlayers.Values)
                    {
                        ai.MakeNextDecision();
                    }
                }
            }
            return gameController;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            int seed = args.Length > 0 ? int.Parse(args[0]) : 1;
            var homeType = args.Length > 1 ? Enum.Parse<PlayerType>(args[1]) : PlayerType.UpperDeckAI;
            var awayType = args.Length > 2 ? Enum.Parse<PlayerType>(args[2]) : PlayerType.SimpleAI;

            var gameController = Match.Play(seed, homeType, awayType, Console.WriteLine);
            var game = gameController.Game;
            Console.WriteLine();
            Console.WriteLine($"Result: {gameController.GameOverEndingResult}, winner {gameController.WinningTeam.TeamType}");
            Console.WriteLine($"Home {game.HomeScore}, Away {game.AwayScore}");
        }
    }
}
