using EngineHost;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void BootAndPlay()
        {
            Scenes.Start();
            Scenes.Backend();
            Scenes.FacebookUser(6);
            Scenes.Play(0, 0);
            Assert.Equal(4, GameObject.FindGameObjectsWithTag("Block").Length);
            Host.Tap(new Vector3(320, 100, 0));
            Host.RunSeconds(2f);
            Assert.Single(GameObject.FindGameObjectsWithTag("Ball"));
            Scenes.NoErrors();
        }
    }
}
