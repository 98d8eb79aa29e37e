// Stand-in for the game's engine, mod loader and audio.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FMOD.Studio;
using Microsoft.Xna.Framework;
using Monocle;

namespace FMOD.Studio {
    public class EventInstance { }
}

namespace Monocle {
    public class Coroutine {
        private Stack<IEnumerator> routines = new();
        private float wait;

        public Coroutine(IEnumerator routine) => routines.Push(routine);

        public void Update() {
            // Each update counts a fixed 1/60 second, whereas Monocle's Coroutine uses
            // Engine.DeltaTime.
            if ((wait -= 1f / 60) > 0) return;
            while (routines.TryPeek(out IEnumerator routine)) {
                if (!routine.MoveNext()) routines.Pop();
                else if (routine.Current is IEnumerator inner) routines.Push(inner);
                else {
                    if (routine.Current is float seconds) wait = seconds;
                    return;
                }
            }
        }
    }

    public class StateMachine {
        public int State;
    }

    public class Entity {
        public Vector2 Position;
        public Scene Scene;
        public List<Coroutine> Coroutines = new();

        public void Add(Coroutine coroutine) => Coroutines.Add(coroutine);

        public virtual void Added(Scene scene) { }
    }

    public class Scene : Collection<Entity> {
        protected override void InsertItem(int index, Entity entity) {
            base.InsertItem(index, entity);
            entity.Scene = this;
            entity.Added(this);
        }

        public void Update() {
            foreach (Entity entity in new List<Entity>(this)) entity.Coroutines.ForEach(coroutine => coroutine.Update());
        }
    }
}

namespace Celeste {
    public enum Facings { Right, Left }

    public class EntityData {
        public string Name;
        public Vector2 Position;
        public Dictionary<string, float> Values = new();

        public float Float(string key, float defaultValue) => Values.GetValueOrDefault(key, defaultValue);
    }

    public class LevelData { }

    public class Level : Scene {
        public bool Completed;
        public bool? SpotlightWipe;

        public void RegisterAreaComplete() => Completed = true;

        /// <summary>
        /// Only records the wipe flag, while the game's Level.CompleteArea also starts a wipe and
        /// leaves the level.
        /// </summary>
        public void CompleteArea(bool spotlightWipe, bool skipScreenWipe) => SpotlightWipe = spotlightWipe;
    }

    public class Player : Entity {
        public StateMachine StateMachine = new();
        public int Dashes;
        public Facings Facing;
        public bool ForceCameraUpdate;

        // The floor is at y 0.
        public bool OnGround() => Position.Y >= 0;

        public IEnumerator DummyWalkTo(float x) {
            while (Position.X != x) {
                Position.X += Math.Clamp(x - Position.X, -1, 1);
                yield return null;
            }
        }
    }

    public class Trigger : Entity {
        public Trigger(EntityData data, Vector2 offset) => Position = data.Position + offset;

        public virtual void OnEnter(Player player) { }
    }

    public abstract class CutsceneEntity : Entity {
        public CutsceneEntity(bool fadeIn, bool endsArea) { }

        public override void Added(Scene scene) => OnBegin((Level)scene);

        public abstract void OnBegin(Level level);

        public abstract void OnEnd(Level level);

        public void EndCutscene(Level level) => OnEnd(level);
    }

    public static class Audio {
        public static EventInstance CurrentMusicEventInstance;
        public static string CurrentMusic;

        /// <summary>
        /// Ignores the instance and only clears CurrentMusic, while Celeste's Audio.Stop stops the
        /// given event.
        /// </summary>
        public static void Stop(EventInstance instance) => CurrentMusic = null;

        /// <summary>
        /// Only stores the path, while Celeste's Audio.SetMusic also starts the FMOD event.
        /// </summary>
        public static void SetMusic(string path) => CurrentMusic = path;
    }
}

namespace Celeste.Mod {
    public abstract class EverestModule {
        public abstract Type SettingsType { get; }

        public abstract void Load();

        public abstract void Unload();
    }

    public static class Everest {
        public static class Events {
            public static class Level {
                public static Func<Celeste.Level, LevelData, Vector2, EntityData, bool> OnLoadEntity;
            }
        }
    }
}
