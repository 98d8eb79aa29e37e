/*
 * Registers a level-loading hook that turns map entities named marioFlagpoleTrigger into a
 * trigger. When the player enters that trigger, it adds a flagpole cutscene unless one is already
 * in the scene. The cutscene marks the area complete, stops the music, waits for the player to
 * land and turns them around. It then plays the end track, walks them to the entrance X, waits two
 * seconds and ends. Ending the cutscene completes the area with a spotlight wipe. Load and Unload
 * attach and detach the same handler.
 */
using System;
using System.Collections;
using System.Linq;
using FMOD.Studio;
using Celeste.Mod;
using Microsoft.Xna.Framework;
using Monocle;

namespace Celeste.Mario.OneDashOne {
    public class MarioOneDashOneModule : EverestModule {
        public static MarioOneDashOneModule Instance;

        public MarioOneDashOneModule() {
            Instance = this;
        }

        public override Type SettingsType => null;

        public override void Load() {
            Everest.Events.Level.OnLoadEntity += OnLoadEntity;
        }

        public override void Unload() {
            Everest.Events.Level.OnLoadEntity -= OnLoadEntity;
        }

        private bool OnLoadEntity(Level level, LevelData levelData, Vector2 offset, EntityData entityData) {
            // Returning true tells Everest the entity was handled here; any other name returns
            // false and is left to the default loader.
            if (entityData.Name == "marioFlagpoleTrigger") {
                level.Add(new MarioFlagpoleTrigger(entityData, offset));
                return true;
            }
            return false;
        }
    }

    public class CS_MarioFlagpole : CutsceneEntity {
        private Player player;
        private float entrance;

        public CS_MarioFlagpole(Player player, float entrance) : base(false, true) {
            this.player = player;
            this.entrance = entrance;
        }

        public override void OnBegin(Level level) {
            level.RegisterAreaComplete();
            Add(new Coroutine(Cutscene(level)));
        }

        private IEnumerator Cutscene(Level level) {
            Audio.Stop(Audio.CurrentMusicEventInstance);
            player.StateMachine.State = 11;
            player.Dashes = 1;
            player.Facing = Facings.Right;
            player.ForceCameraUpdate = true;
            // Wait for player land
            while (!player.OnGround()) {
                // Yielding null waits one frame before checking the ground again.
                yield return null;
            }
            yield return 0.1f;
            player.Facing = Facings.Left;
            yield return 0.3f;

            Audio.SetMusic("event:/music/lvl_mario_1-1/end");

            // The walk is yielded, so the two-second pause only starts once the player reaches the
            // entrance.
            yield return player.DummyWalkTo(entrance);

            yield return 2f;

            // EndCutscene leads to OnEnd, which completes the area.
            EndCutscene(level);
        }

        public override void OnEnd(Level level) {
            level.CompleteArea(spotlightWipe: true, skipScreenWipe: false);
        }
    }

    public class MarioFlagpoleTrigger : Trigger {
        private float entrance;

        public MarioFlagpoleTrigger(EntityData data, Vector2 offset) : base(data, offset) {
            // Without an entrance value, the target is 108 units right of the trigger in level
            // space. For example, a trigger at X 200 with an offset of 40 gives 348.
            entrance = data.Float("entrance", (data.Position + offset).X + 108);
        }

        public override void OnEnter(Player player) {
            // Avoid multiple instances
            if (Scene.Any(entity => entity is CS_MarioFlagpole)) return;
            Scene.Add(new CS_MarioFlagpole(player, entrance));
        }
    }
}
