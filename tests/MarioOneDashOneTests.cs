/*
 * Two xunit tests run against the stub engine. The first checks that loading installs an entity
 * hook that claims only the flagpole name, and that unloading clears the hook. The second plays
 * the ending and checks the final state.
 */
#:project ../src/MarioOneDashOne.csproj
#:package xunit.v3@3.2.2
using Celeste;
using Celeste.Mario.OneDashOne;
using Celeste.Mod;
using Microsoft.Xna.Framework;
using Xunit;

public class ModJobs {
    [Fact]
    public void LoadingAddsOnlyTheFlagpole() {
        var module = new MarioOneDashOneModule();
        module.Load();
        var level = new Level();
        Assert.False(Everest.Events.Level.OnLoadEntity(level, null, Vector2.Zero, new EntityData { Name = "spikes" }));
        Assert.True(Everest.Events.Level.OnLoadEntity(level, null, Vector2.Zero, new EntityData { Name = "marioFlagpoleTrigger" }));
        Assert.IsType<MarioFlagpoleTrigger>(Assert.Single(level));
        module.Unload();
        Assert.Null(Everest.Events.Level.OnLoadEntity);
    }

    [Fact]
    public void EnteringPlaysOneEnding() {
        var player = new Player { Position = new Vector2(1210, 0) };
        var trigger = new MarioFlagpoleTrigger(new EntityData { Position = new Vector2(200, 0) }, new Vector2(1000, 0));
        var level = new Level { player, trigger };
        trigger.OnEnter(player);
        // A second enter must not start another cutscene, so the level should hold just one.
        trigger.OnEnter(player);
        Assert.Single(level.OfType<CS_MarioFlagpole>());
        Assert.True(level.Completed);
        // A thousand frames of 1/60 second each leave the coroutines time to walk, wait and
        // finish.
        for (int frame = 0; frame < 1000; frame++) level.Update();
        Assert.Equal((1308f, 11, 1, "event:/music/lvl_mario_1-1/end", true),
            (player.Position.X, player.StateMachine.State, player.Dashes, Audio.CurrentMusic, level.SpotlightWipe));
    }
}
