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

        protected static string Do(string line) => Host.Execute(line);

        protected static string Screen() => Host.Screen();

        public void Dispose()
        {
            Assert.Empty(Engine.Exceptions);
            Directory.Delete(dataPath, true);
        }
    }
}
