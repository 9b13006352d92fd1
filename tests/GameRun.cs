using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A fresh install of the game started through the player, with its own saved game.</summary>
    public abstract class GameRun : IDisposable
    {
        protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "derby-test-" + Guid.NewGuid().ToString("N"));

        protected GameRun()
        {
            Host.Start(dataPath);
        }

        /// <summary>Starts the game again over the same saved game, as a second launch does.</summary>
        protected void Restart() => Host.Start(dataPath);

        /// <summary>Runs the player's command lines in turn.</summary>
        protected static void Do(params string[] lines) => Array.ForEach(lines, l => Host.Execute(l));

        protected static string Screen() => Host.Screen();

        public void Dispose()
        {
            Assert.Empty(Engine.Exceptions);
            Directory.Delete(dataPath, true);
        }
    }
}
