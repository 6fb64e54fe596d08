using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using garmenex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace garmenex.Tests
{
    /// <summary>
    /// Runs each test inside a started game of its own, all on one thread, since MonoGame does
    /// its GL work on the thread that made its first game.
    /// </summary>
    static class Play
    {
        public const float Frame = 1 / 60f;
        static readonly BlockingCollection<Action> tests = new BlockingCollection<Action>();

        static Play()
        {
            new Thread(() =>
            {
                foreach (Action test in tests.GetConsumingEnumerable())
                {
                    test();
                }
            }) { IsBackground = true }.Start();
        }

        public static void Run(Action<TheGame> test)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                tests.Add(() =>
                {
                    try
                    {
                        using (TheGame game = new TheGame())
                        {
                            game.RunOneFrame();
                            test(game);
                        }
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    // Disposing a game shuts OpenAL down but leaves it marked as started, so the
                    // next game would find no sound; this lets the next game start it again.
                    typeof(SoundEffect).GetField("_systemState", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        public static void Steps(TheGame game, int count, params Keys[] held)
        {
            game.keyboardState = new KeyboardState(held);
            for (int i = 0; i < count; i++)
            {
                game.UpdateLevel(Frame);
            }
        }

        /// <summary>
        /// An obstacle with only a box, for sight tests that need one building alone.
        /// </summary>
        public static GameObject Box(float left, float top, float right, float bottom)
        {
            return new GameObject { CollisionBoxLeftTop = new Vector2(left, top), CollisionBoxRightBottom = new Vector2(right, bottom) };
        }
    }
}
