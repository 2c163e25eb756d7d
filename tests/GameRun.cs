using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Dancing;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Dancing.Tests
{
    /// <summary>
    /// Starts the game as Program.Main does and plays a script inside its own loop, frame by
    /// frame. A script yields a number of frames to wait, a condition to wait for (at most 30
    /// seconds), or a nested script; buttons are pressed through the controller stand-in.
    /// </summary>
    class GameRun : GameComponent
    {
        readonly Stack<IEnumerator> scripts = new Stack<IEnumerator>();
        int waitFrames;
        Func<bool> waitFor;
        int waitedFrames;
        Exception failure;
        public bool Finished;

        public static string Storage;

        GameRun(Game game, IEnumerable script) : base(game)
        {
            scripts.Push(script.GetEnumerator());
        }

        /// <summary>
        /// A console with no profile signed in, fresh storage, in trial or full version.
        /// </summary>
        public static void NewConsole(bool trial = true)
        {
            typeof(SignedInGamer).GetField("signedOut", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Array.Clear(Gamer.SignedInGamers.Gamers(), 0, 4);
            ((IList)typeof(NetworkSession).GetField("open", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            Guide.SimulateTrialMode = trial;
            SaveLoadComponent.hostPlayer = null;
            SaveLoadComponent.gameMode = GameMode.Lives;
            Storage = StorageDevice.Root = Path.Combine(Path.GetTempPath(), "dancing-tests", Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Runs the game until it exits or the script ends; rethrows what the script threw.
        /// </summary>
        /// <remarks>
        /// The games are kept, not disposed: MonoGame's OpenGL contexts are finalized on another
        /// thread and crash once SDL has quit, which only a second game in one process meets.
        /// </remarks>
        public static GameRun Play(Func<DancingGame, IEnumerable> script)
        {
            DancingGame game = new DancingGame();
            games.Add(game);
            GameRun run = new GameRun(game, script(game));
            game.Components.Add(run);
            game.Run();
            if (run.failure != null)
                throw new Exception("Script failed", run.failure);
            return run;
        }

        static readonly List<Game> games = new List<Game>();

        public override void Update(GameTime gameTime)
        {
            try
            {
                Step();
            }
            catch (Exception e)
            {
                failure = e;
                Game.Exit();
            }
        }

        void Step()
        {
            waitedFrames++;
            if (waitFrames > 0 && --waitFrames > 0)
                return;
            if (waitFor != null)
            {
                if (!waitFor())
                {
                    if (waitedFrames > 1800)
                        throw new TimeoutException("Waited too long at " + scripts.Peek());
                    return;
                }
                waitFor = null;
            }
            while (scripts.Count > 0)
            {
                if (!scripts.Peek().MoveNext())
                {
                    scripts.Pop();
                    continue;
                }
                object current = scripts.Peek().Current;
                waitedFrames = 0;
                if (current is int)
                    waitFrames = (int)current;
                else if (current is Func<bool>)
                    waitFor = (Func<bool>)current;
                else if (current is IEnumerable)
                {
                    scripts.Push(((IEnumerable)current).GetEnumerator());
                    continue;
                }
                else
                    waitFrames = 1;
                return;
            }
            Finished = true;
            Game.Exit();
        }

        #region Script helpers

        public static IEnumerable Press(Buttons button, PlayerIndex player = PlayerIndex.One)
        {
            Controllers.SetButton(player, button, true);
            yield return 3;
            Controllers.SetButton(player, button, false);
            yield return 3;
        }

        public static Func<bool> Until(Func<bool> condition)
        {
            return condition;
        }

        public static T Top<T>(Game game) where T : GameScreen
        {
            return Screens(game).OfType<T>().LastOrDefault();
        }

        public static GameScreen[] Screens(Game game)
        {
            return game.Components.OfType<ScreenManager>().Single().GetScreens();
        }

        /// <summary>
        /// Waits until a screen of the type is on and has the focus.
        /// </summary>
        public static Func<bool> Shown<T>(Game game) where T : GameScreen
        {
            return () => Top<T>(game) != null && Top<T>(game).IsActive && Top<T>(game).ScreenState == ScreenState.Active;
        }

        /// <summary>
        /// From the start: skips the logo, signs player One in at the intro and picks the storage
        /// device, as a person does with A.
        /// </summary>
        public static IEnumerable ToMainMenu(Game game)
        {
            yield return 5;
            yield return Press(Buttons.A);
            yield return Until(() => Top<IntroScreen>(game) != null);
            yield return Press(Buttons.A);
            yield return Press(Buttons.A);
            if (SaveLoadComponent.newUser && !Guide.IsTrialMode)
            {
                yield return Until(() => Guide.IsVisible);
                yield return Press(Buttons.B);
            }
            yield return Shown<MainMenuScreen>(game);
        }

        /// <summary>
        /// From the main menu into the lobby of a mode, with player One signed in and joined with
        /// a colour.
        /// </summary>
        public static IEnumerable ToLobby(Game game, GameMode mode)
        {
            yield return ToMainMenu(game);
            yield return Press(Buttons.A);
            yield return Shown<GameModeScreen>(game);
            if (mode == GameMode.NoLives)
                yield return Press(Buttons.DPadRight);
            yield return Press(Buttons.A);
            yield return Shown<GamePlayScreen>(game);
            yield return Press(Buttons.A);
            yield return Press(Buttons.A);
        }

        public static GamePlayScreen Screen(Game game)
        {
            return Top<GamePlayScreen>(game);
        }

        /// <summary>
        /// A dancer of the game being played: 0 to 3 the players, 4 the lead.
        /// </summary>
        public static PlayerCharacter Dancer(Game game, int index)
        {
            return Field<PlayerCharacter[]>(Screen(game), "Players")[index];
        }

        public static T Field<T>(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (field != null)
                    return (T)field.GetValue(target);
            }
            throw new MissingFieldException(name);
        }

        #endregion
    }

    static class GamerCollectionAccess
    {
        public static SignedInGamer[] Gamers(this SignedInGamerCollection collection)
        {
            return (SignedInGamer[])typeof(SignedInGamerCollection).GetField("gamers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(collection);
        }
    }
}
